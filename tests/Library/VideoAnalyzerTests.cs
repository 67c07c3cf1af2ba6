#if !NET48
using System.Collections.Concurrent;
using System.Diagnostics;
using ONNXClassifier;

namespace ImageClassifier.Tests.Library;

public class VideoAnalyzerTests
{
    [Fact]
    public async Task AnalyzeVideoAsync_FlagsTheRedStretch_RefinesAroundIt_AndHandsOnTheFrame()
    {
        using var images = TestMedia.NewAnalyzer();
        var analyzer = new VideoAnalyzer(images);
        var found = new ConcurrentBag<(bool FrameOnDisk, string Label, string Video)>();
        analyzer.HandleFoundFileAsync += (file, result, _, video) => found.Add((File.Exists(file), result.TopPrediction, video));

        var result = await analyzer.AnalyzeVideoAsync(TestMedia.Video, new VideoScanOptions { IntervalSeconds = 1 });

        Assert.True(result.Success, result.ErrorMessage);
        Assert.True(result.Flagged);
        Assert.Equal("red", result.TopHit.AnalysisResult.TopPrediction);
        Assert.InRange(result.TopHit.Timestamp.TotalSeconds, 3.5, 6.5);
        Assert.True(result.FramesAnalyzed > 10, "the refinement pass adds frames around the hits");
        Assert.NotEmpty(found);
        Assert.All(found, hit => Assert.Equal((true, "red", TestMedia.Video), hit));
    }

    [Fact]
    public async Task AnalyzeVideoAsync_TimesFramesByTheFrameRate_OrSpreadsSceneChangesOverTheVideo()
    {
        using var images = TestMedia.NewAnalyzer();
        var options = new VideoScanOptions { SamplingMode = VideoSamplingMode.EveryNthFrame, NthFrame = 10, RefineAroundDetections = false };

        var result = await new VideoAnalyzer(images).AnalyzeVideoAsync(TestMedia.Video, options);
        var scenes = await new VideoAnalyzer(images).AnalyzeVideoAsync(TestMedia.Video,
            new VideoScanOptions { SamplingMode = VideoSamplingMode.SceneChange, SceneChangeThreshold = 0.1, RefineAroundDetections = false });

        Assert.Equal(10, result.FramesAnalyzed);
        Assert.Equal([4.0, 5.0], result.FrameResults.Where(f => f.AnalysisResult.TopPrediction == "red").Select(f => f.Timestamp.TotalSeconds));
        Assert.True(scenes.FramesAnalyzed > 1);
        Assert.Equal(scenes.Duration.TotalSeconds, scenes.FrameResults[^1].Timestamp.TotalSeconds, 2);
    }

    [Fact]
    public async Task AnalyzeVideoAsync_StopsOnFirstDetection_OnCancelling_AndFailsOnAMissingFile()
    {
        using var images = TestMedia.NewAnalyzer();
        var analyzer = new VideoAnalyzer(images);

        var stopped = await analyzer.AnalyzeVideoAsync(TestMedia.Video,
            new VideoScanOptions { IntervalSeconds = 1, StopOnFirstDetection = true, MaxConcurrentFrameAnalysis = 1 });
        var missing = await analyzer.AnalyzeVideoAsync(Path.Combine(TestMedia.NewFolder(), "none.mp4"));

        // A source that sends nothing keeps ffmpeg extracting until the caller cancels.
        var stalled = Path.Combine(TestMedia.NewFolder(), "stalled.mp4");
        Process.Start("mkfifo", stalled)!.WaitForExit();
        using var cancel = new CancellationTokenSource();
        var probed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        analyzer.LogOnnxMessage += (message, _, _) => { if (message.Contains("ffprobe")) probed.TrySetResult(true); };
        _ = Task.Run(async () =>
        {
            using (File.OpenWrite(stalled)) { } // ffprobe reads an empty stream and gives up
            await probed.Task;
            using var ffmpegInput = File.OpenWrite(stalled);
            cancel.CancelAfter(500);
            await Task.Delay(TimeSpan.FromSeconds(20));
        });
        var options = new VideoScanOptions { ProcessTimeout = TimeSpan.FromSeconds(15) };

        Assert.True(stopped.Flagged);
        Assert.InRange(stopped.FramesAnalyzed, 1, 6);
        Assert.False(missing.Success);
        Assert.Equal("File not found.", missing.ErrorMessage);
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => analyzer.AnalyzeVideoAsync(stalled, options, cancel.Token));
    }

    [Fact]
    public async Task Streaming_AnalyzeVideoAsync_FlagsTheRedStretch_AndHandsOnTheFrame()
    {
        using var images = TestMedia.NewAnalyzer();
        var analyzer = new StreamingVideoAnalyzer(images);
        var found = new ConcurrentBag<(bool FrameOnDisk, string Time, string Video)>();
        analyzer.HandleFoundFileAsync += (file, result, _, video) => found.Add((File.Exists(file), result.VideoFrameTimeSpan, video));

        // The call's own options turn off the stop on the first flagged frame.
        var result = await analyzer.AnalyzeVideoAsync(TestMedia.Video, new VideoScanOptions { IntervalSeconds = 1, StopOnFirstDetection = false });

        Assert.True(result.Success, result.ErrorMessage);
        Assert.InRange(result.FramesAnalyzed, 7, 10);
        Assert.Equal(TimeSpan.FromSeconds(4), result.TopHit.Timestamp);
        Assert.NotNull(result.TopHit.FrameImageBytes);
        Assert.Equal([(true, "00:04", TestMedia.Video), (true, "00:05", TestMedia.Video)], found.OrderBy(f => f.Time));
    }

    [Fact]
    public async Task Streaming_AnalyzeVideoAsync_StopsOnFirstDetection_AndFailsOnAMissingFile()
    {
        using var images = TestMedia.NewAnalyzer();
        var analyzer = new StreamingVideoAnalyzer(images, new VideoScanOptions { IntervalSeconds = 1, MaxConcurrentFrameAnalysis = 1 });

        var stopped = await analyzer.AnalyzeVideoAsync(TestMedia.Video);
        var missing = await analyzer.AnalyzeVideoAsync(Path.Combine(TestMedia.NewFolder(), "none.mp4"));

        Assert.True(stopped.Success, stopped.ErrorMessage);
        Assert.True(stopped.Flagged);
        Assert.InRange(stopped.FramesAnalyzed, 1, 7);
        Assert.False(missing.Success);
    }
}
#endif
