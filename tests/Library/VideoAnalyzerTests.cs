#if !NET48
using System.Collections.Concurrent;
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
    public async Task AnalyzeVideoAsync_EveryNthFrame_TimesFramesByTheFrameRate()
    {
        using var images = TestMedia.NewAnalyzer();
        var options = new VideoScanOptions { SamplingMode = VideoSamplingMode.EveryNthFrame, NthFrame = 10, RefineAroundDetections = false };

        var result = await new VideoAnalyzer(images).AnalyzeVideoAsync(TestMedia.Video, options);

        Assert.Equal(10, result.FramesAnalyzed);
        Assert.Equal([4.0, 5.0], result.FrameResults.Where(f => f.AnalysisResult.TopPrediction == "red").Select(f => f.Timestamp.TotalSeconds));
    }

    [Fact]
    public async Task AnalyzeVideoAsync_StopsOnFirstDetection_AndFailsOnAMissingFile()
    {
        using var images = TestMedia.NewAnalyzer();
        var analyzer = new VideoAnalyzer(images);

        var stopped = await analyzer.AnalyzeVideoAsync(TestMedia.Video,
            new VideoScanOptions { IntervalSeconds = 1, StopOnFirstDetection = true, MaxConcurrentFrameAnalysis = 1 });
        var missing = await analyzer.AnalyzeVideoAsync(Path.Combine(TestMedia.NewFolder(), "none.mp4"));

        Assert.True(stopped.Flagged);
        Assert.InRange(stopped.FramesAnalyzed, 1, 6);
        Assert.False(missing.Success);
        Assert.Equal("File not found.", missing.ErrorMessage);
    }

    [Fact]
    public async Task Streaming_AnalyzeVideoAsync_FlagsTheRedStretch_AndHandsOnTheFrame()
    {
        using var images = TestMedia.NewAnalyzer();
        var analyzer = new StreamingVideoAnalyzer(images, stopOnFirstDetection: false);
        var found = new ConcurrentBag<(bool FrameOnDisk, string Time, string Video)>();
        analyzer.HandleFoundFileAsync += (file, result, _, video) => found.Add((File.Exists(file), result.VideoFrameTimeSpan, video));

        var result = await analyzer.AnalyzeVideoAsync(TestMedia.Video, new VideoScanOptions { IntervalSeconds = 1 });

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
        var analyzer = new StreamingVideoAnalyzer(images);

        var stopped = await analyzer.AnalyzeVideoAsync(TestMedia.Video, new VideoScanOptions { IntervalSeconds = 1, MaxConcurrentFrameAnalysis = 1 });
        var missing = await analyzer.AnalyzeVideoAsync(Path.Combine(TestMedia.NewFolder(), "none.mp4"));

        Assert.True(stopped.Success, stopped.ErrorMessage);
        Assert.True(stopped.Flagged);
        Assert.InRange(stopped.FramesAnalyzed, 1, 7);
        Assert.False(missing.Success);
    }
}
#endif
