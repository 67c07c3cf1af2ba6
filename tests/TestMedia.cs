/*
 * Builds the fixtures the tests share: model, label and ffmpeg paths under the test output folder,
 * one-colour PNGs, a stream that can't seek, a three-label list, fresh temp folders and a
 * generated clip. The static constructor hands the ffmpeg folder to VideoAnalyzer before any of
 * these members is used. The clip is encoded once, on the first read of Video, and every later
 * read returns the same path.
 */
using System.Diagnostics;
using Models;
using ONNXClassifier;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace ImageClassifier.Tests;

/// <summary>The stand-in models, and images and videos made for the tests.</summary>
internal static class TestMedia
{
    public static readonly string Models = Path.Combine(AppContext.BaseDirectory, "models");
    public static readonly string YoloModel = Path.Combine(Models, "yolo.onnx");
    public static readonly string LabelsFile = Path.Combine(Models, "Labels.txt");
    public static readonly string FfmpegFolder = Path.Combine(AppContext.BaseDirectory, "lib", "ffmpeg");

    /// <summary>
    /// Lazy's default thread-safe mode runs MakeVideo at most once, even when several tests read
    /// Video at the same time. A failed build is cached and rethrown to later readers.
    /// </summary>
    private static readonly Lazy<string> video = new(MakeVideo);

    /// <summary>Ten noisy seconds at 10 fps: grey, red from 4 s to 6 s, grey again.</summary>
    public static string Video => video.Value;

    static TestMedia() => VideoAnalyzer.ConfigureFfmpegBinaries(FfmpegFolder);

    public static byte[] Png(byte r, byte g, byte b)
    {
        // Every pixel gets the same colour, so the score depends on the colour alone.
        using var image = new Image<Rgb24>(64, 64, new Rgb24(r, g, b));
        using var stream = new MemoryStream();
        image.SaveAsPng(stream);
        return stream.ToArray();
    }

    /// <summary>A stream that can't seek, as a request body can't.</summary>
    public static Stream ForwardOnly(byte[] data) => new ForwardOnlyStream(data);

    private sealed class ForwardOnlyStream(byte[] data) : MemoryStream(data)
    {
        public override bool CanSeek => false;
    }

    /// <summary>
    /// Only red's threshold and enabled flag can change; green and blue stay enabled at 50.
    /// </summary>
    public static List<ClassificationLabel> Labels(decimal redThreshold = 50, bool redEnabled = true) =>
    [
        new() { ModelLabelName = "red", AcceptableThreshold = redThreshold, IsEnabled = redEnabled },
        new() { ModelLabelName = "green", AcceptableThreshold = 50, IsEnabled = true },
        new() { ModelLabelName = "blue", AcceptableThreshold = 50, IsEnabled = true },
    ];

    public static ImageAnalyzer NewAnalyzer(List<ClassificationLabel> labels = null) =>
        new(YoloModel, LabelsFile, labels ?? Labels(), enableGPU: false);

    public static string NewFolder()
    {
        // The "N" format gives a name with no dashes, so parallel tests never share a folder.
        // Nothing here deletes it.
        var folder = Path.Combine(Path.GetTempPath(), "classifier_tests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    private static string MakeVideo()
    {
        // 4 s grey, then 2 s red, then 4 s grey at 10 fps gives 100 frames, with red in frames 40
        // to 59.
        var path = Path.Combine(NewFolder(), "clip.mp4");
        // Noisy frames are large enough that ffmpeg waits on the pipe for the streaming analyzer.
        var args = "-y -v error -f lavfi -i color=c=gray:s=320x320:r=10:d=4 -f lavfi -i color=c=red:s=320x320:r=10:d=2 " +
                   "-f lavfi -i color=c=gray:s=320x320:r=10:d=4 -filter_complex \"[0][1][2]concat=n=3:v=1:a=0,noise=alls=60:allf=t\" " +
                   $"-c:v libx264 -preset ultrafast -pix_fmt yuv420p \"{path}\"";
        using var ffmpeg = Process.Start(new ProcessStartInfo(Path.Combine(FfmpegFolder, "ffmpeg"), args) { UseShellExecute = false });
        ffmpeg.WaitForExit();
        // A failed encode fails the test that reads Video, so no path to a missing file is handed
        // out.
        Assert.Equal(0, ffmpeg.ExitCode);
        return path;
    }
}
