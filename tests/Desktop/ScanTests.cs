#if NET48
using ReaLTaiizor.Defender;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace ImageClassifier.Tests.Desktop;

public class ScanTests
{
    static ScanTests()
    {
        // The results-folder button starts explorer.exe: the stand-in in stubs/bin.
        var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "bin"));
        Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }

    /// <summary>A noisy 128x128 image of the colour, some KB in size.</summary>
    private static void WriteImage(string path, byte r, byte g, byte b)
    {
        var random = new Random(7);
        using var image = new Image<Rgb24>(128, 128);
        for (var y = 0; y < 128; y++)
            for (var x = 0; x < 128; x++)
            {
                var n = random.Next(-20, 21);
                image[x, y] = new Rgb24((byte)Math.Clamp(r + n, 0, 255), (byte)Math.Clamp(g + n, 0, 255), (byte)Math.Clamp(b + n, 0, 255));
            }
        image.Save(path);
    }

    private static bool ScanRunning(Defender form) => Ui.Get<CancellationTokenSource>(form, "_cts") != null;

    [Fact]
    public void Scan_CopiesTheFlaggedImageWithItsCsvRow_AndLeavesTheClearOne()
    {
        var folder = TestMedia.NewFolder();
        var results = TestMedia.NewFolder();
        WriteImage(Path.Combine(folder, "red.png"), 220, 40, 40);
        WriteImage(Path.Combine(folder, "grey.jpg"), 128, 128, 128);
        Ui.WriteSettings(isInitialInstall: false, selectedFolder: folder, resultsFolder: results);

        Ui.Run(() =>
        {
            using var form = new Defender();
            form.Show();
            Ui.Click(Ui.Get<Control>(form, "btnStartFullScan"));
            Ui.PumpUntil(() => !ScanRunning(form));
            Ui.PumpUntil(() => Ui.Get<RichTextBox>(form, "txtTextBoxLogger").Text.Contains("Processing complete."));
            // With auto-open gallery off the scan ends by opening the results folder (explorer.exe), then shows the gallery button.
            Ui.PumpUntil(() => Ui.Get<Enums.CurrentStep>(form, "currentStep") == Enums.CurrentStep.ScanCompleted, seconds: 10);
            Assert.True(Ui.Get<Control>(form, "btnImageGallery").Visible);
        });

        var scanFolder = Assert.Single(Directory.GetDirectories(results));
        Assert.StartsWith("results_", Path.GetFileName(scanFolder));
        Assert.True(File.Exists(Path.Combine(scanFolder, "red.png")));
        Assert.False(File.Exists(Path.Combine(scanFolder, "grey.jpg")));
        var row = Assert.Single(File.ReadAllLines(Path.Combine(scanFolder, Path.GetFileName(scanFolder) + ".csv")));
        var columns = row.TrimStart('\uFEFF').Split(',');
        Assert.Equal([Path.Combine(folder, "red.png"), "red.png"], columns.Take(2));
        Assert.StartsWith("red (", columns[2]);
    }

    [Fact]
    public void Scan_ClickedAgainMidway_StopsAndSaysSo()
    {
        var folder = TestMedia.NewFolder();
        for (var i = 0; i < 150; i++)
            WriteImage(Path.Combine(folder, $"grey_{i:D3}.png"), 128, 128, 128);
        Ui.WriteSettings(isInitialInstall: false, selectedFolder: folder, resultsFolder: TestMedia.NewFolder());

        Ui.Run(() =>
        {
            using var form = new Defender();
            form.Show();
            var scanButton = Ui.Get<Control>(form, "btnStartFullScan");
            Ui.Click(scanButton);
            Ui.PumpUntil(() => Ui.Get<int>(form, "_processedCount") > 0);
            Ui.Click(scanButton);
            Ui.PumpUntil(() => !ScanRunning(form));
            Ui.PumpUntil(() => Ui.Get<RichTextBox>(form, "txtTextBoxLogger").Text.Contains("[CANCELLED] Processing was stopped."));
            Assert.True(Ui.Get<int>(form, "_processedCount") < 150);
            Assert.Equal("Step 3 - Start Full Scan", Ui.Get<Control>(form, "lblStartFullScan").Text);
        });
    }

    [Fact]
    public void Rules_UniqueNames_FrameTimestamps_ResultsFolderExclusion_AndMinimumSize()
    {
        var folder = TestMedia.NewFolder();
        var results = Path.Combine(folder, "results");
        Directory.CreateDirectory(results);
        WriteImage(Path.Combine(results, "old.png"), 220, 40, 40);
        WriteImage(Path.Combine(folder, "photo.png"), 128, 128, 128);
        File.WriteAllBytes(Path.Combine(folder, "tiny.png"), new byte[512]);
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "not an image");
        Ui.WriteSettings(isInitialInstall: false, selectedFolder: folder, resultsFolder: results, minimumFileSizeKb: 1);

        Ui.Run(() =>
        {
            using var form = new Defender();
            string Unique(string name) => (string)typeof(Defender).GetMethod("GetUniqueDestinationPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.Invoke(null, [folder, name]);
            string Stamp(TimeSpan time) => (string)typeof(Defender).GetMethod("SanitizeTimestampForFilename", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.Invoke(null, [time]);
            List<string> Find(string root) => (List<string>)Ui.Call(form, "GetFilesByExtensions", root, new[] { ".png" }, SearchOption.AllDirectories, CancellationToken.None);

            Assert.Equal(Path.Combine(folder, "new.png"), Unique("new.png"));
            Assert.Equal(Path.Combine(folder, "photo_1.png"), Unique("photo.png"));
            File.WriteAllText(Path.Combine(folder, "photo_1.png"), "taken");
            Assert.Equal(Path.Combine(folder, "photo_2.png"), Unique("photo.png"));
            Assert.Equal("07-42", Stamp(new TimeSpan(0, 7, 42)));
            Assert.Equal("01-02-03", Stamp(new TimeSpan(1, 2, 3)));

            // The results folder is never scanned, and files at or under the minimum size are skipped.
            Assert.Equal([Path.Combine(folder, "photo.png")], Find(folder));
            Assert.Empty(Find(results));
        });
    }
}
#endif
