using ONNXClassifier;

namespace ImageClassifier.Tests.Library;

public class FfmpegTests
{
#if NET48
    [Fact]
    public async Task Provisioner_EnsureAvailableAsync_IsTrueWithoutAPrompt_WhenTheBinariesRun()
    {
        var messages = new List<string>();

        Assert.True(await FfmpegProvisioner.EnsureAvailableAsync(TestMedia.FfmpegFolder, new Progress<string>(messages.Add)));
        Assert.Empty(messages);
    }
#else
    [Fact]
    public async Task DependencyChecker_NeedsBothBinariesPresentAndRunnable()
    {
        var empty = TestMedia.NewFolder();
        var broken = TestMedia.NewFolder();
        File.WriteAllText(Path.Combine(broken, FfmpegDependencyChecker.FfmpegExeName), "not a program");
        File.WriteAllText(Path.Combine(broken, FfmpegDependencyChecker.FfprobeExeName), "not a program");

        Assert.True(await FfmpegDependencyChecker.VerifyBinariesRunAsync(TestMedia.FfmpegFolder));
        Assert.False(FfmpegDependencyChecker.AreBinariesPresent(empty));
        Assert.False(await FfmpegDependencyChecker.VerifyBinariesRunAsync(empty));
        Assert.True(FfmpegDependencyChecker.AreBinariesPresent(broken));
        Assert.False(await FfmpegDependencyChecker.VerifyBinariesRunAsync(broken));
    }

    [Fact]
    public async Task IsValidMovieFile_AcceptsAVideo_AndRefusesText()
    {
        var text = Path.Combine(TestMedia.NewFolder(), "notes.mp4");
        File.WriteAllText(text, "just some words");

        Assert.True(await VideoAnalyzerHelper.IsValidMovieFile(TestMedia.Video));
        Assert.False(await VideoAnalyzerHelper.IsValidMovieFile(text));
    }

    [Fact]
    public void VideoFileTypes_IsSupported_MatchesKnownExtensionsIgnoringCase()
    {
        Assert.True(VideoFileTypes.IsSupported(@"c:\clips\holiday.MP4"));
        Assert.True(VideoFileTypes.IsSupported("/clips/a.webm"));
        Assert.False(VideoFileTypes.IsSupported("/clips/a.jpg"));
    }
#endif
}
