#if NET48
using System.Reflection;
using Helpers;
using ImageClassifierForm;
using ReaLTaiizor.Defender;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using ThresholdEditor;

namespace ImageClassifier.Tests.Desktop;

public class DialogTests
{
    private static string WriteImage(string folder, string name)
    {
        var path = Path.Combine(folder, name);
        using var image = new Image<Rgb24>(16, 16, new Rgb24(200, 30, 30));
        image.Save(path);
        return path;
    }

    private static List<Control> Cards(ImageViewer viewer) => Ui.Get<FlowLayoutPanel>(viewer, "flowImages").Controls.Cast<Control>().ToList();

    [Fact]
    public void Gallery_ReadsTheCsvRows_AndPagesByTen()
    {
        var folder = TestMedia.NewFolder();
        var rows = new List<string> { "filepath,filename,description", "only,two", $"{Path.Combine(folder, "missing.png")},missing.png,red (80%)" };
        rows.AddRange(Enumerable.Range(1, 10).Select(i => $"{WriteImage(folder, $"hit{i:D2}.png")},hit{i:D2}.png,red ({60 + i}%)"));
        rows.Add($"{WriteImage(folder, "hit11.webp")},hit11.webp,red (71%)");
        rows.Add($"{WriteImage(folder, "frame.png")},frame.png - TimeStamp: 00:04,red (79%),/videos/clip.mp4");
        var csv = Path.Combine(folder, "results.csv");
        File.WriteAllLines(csv, rows);

        Ui.Run(() =>
        {
            using var viewer = new ImageViewer(csv);
            var page = Ui.Get<Label>(viewer, "lblPage");
            Assert.Equal("Page 1 of 2", page.Text);
            Assert.Equal(10, Cards(viewer).Count);
            Assert.Equal(["hit01.png", "red (61%)"], Cards(viewer)[0].Controls.OfType<Label>().Select(l => l.Text));
            var firstPage = Cards(viewer);

            Ui.Click(Ui.Get<Control>(viewer, "btnNext"));
            Assert.Equal("Page 2 of 2", page.Text);
            Assert.All(firstPage, card => Assert.True(card.IsDisposed));
            Assert.Equal(2, Cards(viewer).Count);
            Assert.NotNull(Cards(viewer)[0].Controls.OfType<PictureBox>().Single().Image);
            Assert.True(Cards(viewer)[1].Controls.OfType<Label>().Any(l => l.Text == "Video: /videos/clip.mp4"));

            Ui.Click(Ui.Get<Control>(viewer, "btnPrevious"));
            Assert.Equal("Page 1 of 2", page.Text);
        });

        File.WriteAllLines(csv, ["filepath,filename,description", $"{Path.Combine(folder, "gone.png")},gone.png,red (80%)"]);
        Ui.Run(() =>
        {
            using var empty = new ImageViewer(csv);
            Assert.Equal("No images to display", Ui.Get<Label>(empty, "lblPage").Text);
        });
    }

    [Fact]
    public void Gallery_DeleteAfterConfirming_RemovesTheFileAndItsCard()
    {
        var folder = TestMedia.NewFolder();
        var keep = WriteImage(folder, "keep.png");
        var delete = WriteImage(folder, "delete.png");
        var csv = Path.Combine(folder, "results.csv");
        File.WriteAllLines(csv, [$"{delete},delete.png,red (70%)", $"{keep},keep.png,red (90%)"]);

        Ui.Run(() =>
        {
            using var viewer = new ImageViewer(csv);
            viewer.Show();
            var picture = Cards(viewer)[0].Controls.OfType<PictureBox>().Single();
            Ui.Call(viewer, "pictureBox_MouseDown", picture, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Ui.Call(viewer, "deleteImageToolStripMenuItem_Click", viewer, EventArgs.Empty);

            Assert.True(Ui.Messages.Any(m => m.Contains("Are you sure you want to delete this image?")));
            Assert.False(File.Exists(delete));
            Assert.True(File.Exists(keep));
            Assert.Equal("keep.png", Assert.Single(Cards(viewer)).Controls.OfType<Label>().First().Text);
        });
    }

    [Fact]
    public void SettingsDialog_SavesThresholdsEnabledFlagsAndTheSaveFileFolderPath()
    {
        Ui.WriteSettings(isInitialInstall: false, resultsFolder: "/tmp/old-results");

        Ui.Run(() =>
        {
            using var dialog = new ThresholdForm();
            dialog.Show();
            var controls = dialog.Controls.OfType<TableLayoutPanel>().Single().Controls;
            ((NumericUpDown)controls["threshold_red"]).Value = 85;
            ((CheckBox)controls["enabled_green"]).Checked = false;
            Assert.Equal("/tmp/old-results", controls["saveFileFolderPath"].Text);
            controls["saveFileFolderPath"].Text = "/tmp/new-results";
            Ui.Click(dialog.Controls["btnSave"]);
        });

        var settings = SettingsHelper.PopulateApplicationSettings(string.Empty).applicationSettings;
        Assert.Equal("/tmp/new-results", settings.FolderPaths[0].SaveFileFolderPath);
        var labels = settings.ClassificationLabels;
        Assert.Equal((85m, true), (labels[0].AcceptableThreshold, labels[0].IsEnabled));
        Assert.Equal((50m, false), (labels[1].AcceptableThreshold, labels[1].IsEnabled));
    }

    [Fact]
    public void About_ShowsTheFreeKey_AndTheLicenceStandInRefusesActivation()
    {
        Ui.WriteSettings(isInitialInstall: false);

        Ui.Run(() =>
        {
            using var about = new About();
            about.Show();
            Assert.Equal("FREE", Ui.Get<ReaLTaiizor.Controls.CyberTextBox>(about, "txtLicenceKey").textBox.Text);

            Ui.Click(Ui.Get<Control>(about, "btnSaveLicence"));

            Assert.True(Ui.Messages.Any(m => m.StartsWith("Licence activation.")));
            Assert.Equal("Invalid licence key.", Ui.Messages.Last());
        });
    }

    [Fact]
    public void ApiSwitch_WithoutAPaidLicence_ShowsTheEnterpriseNotice_AndTurnsOff()
    {
        Ui.WriteSettings(isInitialInstall: false, resultsFolder: TestMedia.NewFolder());

        Ui.Run(() =>
        {
            using var form = new Defender();
            form.Show();
            var apiSwitch = Ui.Get<CheckBox>(form, "swtchAPIActivationToggle");
            apiSwitch.Checked = true;
            Ui.PumpUntil(() => !apiSwitch.Checked);

            Assert.True(Ui.Messages.Any(m => m.Contains("REST API integration is an Enterprise Feature.")));
            Assert.False(apiSwitch.Enabled);
            Assert.False(Ui.Get<PictureBox>(form, "imgAPIRunning").Visible);
            Assert.False(Ui.Get<bool>(form, "_serverRunning"));
        });
    }
}
#endif
