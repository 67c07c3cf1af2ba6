#if !NET48
using ONNXClassifier;

namespace ImageClassifier.Tests.Library;

public class ImageAnalyzerTests
{
    [Fact]
    public async Task AnalyzeAsync_FlagsARedImage_ClearsAGreyOne_AndCountsTheWork()
    {
        using var analyzer = TestMedia.NewAnalyzer();

        var red = await analyzer.AnalyzeAsync(TestMedia.Png(255, 0, 0));
        var grey = await analyzer.AnalyzeAsync(TestMedia.ForwardOnly(TestMedia.Png(128, 128, 128)));
        // A CPU pool holds one session, even when two are asked for at the start.
        using var pooled = new ImageAnalyzer(TestMedia.YoloModel, TestMedia.LabelsFile, TestMedia.Labels(), enableGPU: false, minSessions: 2);

        Assert.True(red.Success);
        Assert.Equal(("red", 100, 64, 64, "PNG"), (red.TopPrediction, red.Confidence, red.Width, red.Height, red.Format));
        Assert.Equal("Safe/Clear", grey.TopPrediction);
        Assert.Equal(100, grey.Confidence);
        var stats = analyzer.GetStats();
        Assert.Equal((1, 2L, 2L, 0L), (stats.TotalSessions, stats.TotalQueued, stats.TotalProcessed, stats.InFlight));
        Assert.Equal(1, pooled.GetStats().TotalSessions);
    }

    [Fact]
    public async Task AnalyzeAsync_ReportsALabelOnlyWhenEnabledAndAtItsThreshold()
    {
        // (200, 50, 50) scores red at 59 percent.
        var image = TestMedia.Png(200, 50, 50);

        using (var atThreshold = TestMedia.NewAnalyzer(TestMedia.Labels(redThreshold: 59)))
        {
            var result = await atThreshold.AnalyzeAsync(image);
            Assert.Equal(("red", 59), (result.TopPrediction, result.Confidence));
        }
        using (var overThreshold = TestMedia.NewAnalyzer(TestMedia.Labels(redThreshold: 60)))
            Assert.Equal("Safe/Clear", (await overThreshold.AnalyzeAsync(image)).TopPrediction);
        using (var disabled = TestMedia.NewAnalyzer(TestMedia.Labels(redEnabled: false)))
            Assert.Equal("Safe/Clear", (await disabled.AnalyzeAsync(TestMedia.Png(255, 0, 0))).TopPrediction);
    }

    [Fact]
    public async Task AnalyzeAsync_RefusesEmptyData_AndUseAfterDispose()
    {
        var analyzer = TestMedia.NewAnalyzer();
        await Assert.ThrowsAsync<ArgumentException>(() => analyzer.AnalyzeAsync(Array.Empty<byte>()));

        await analyzer.DisposeAsync();

        await Assert.ThrowsAsync<ObjectDisposedException>(() => analyzer.AnalyzeAsync(TestMedia.Png(255, 0, 0)));
        Assert.Throws<ObjectDisposedException>(() => analyzer.GetStats());
    }

    [Fact]
    public async Task SiteSafe_AnalyzeAsync_ReadsTheDetrLogits()
    {
        using var analyzer = new ImageAnalyzerSiteSafe(Path.Combine(TestMedia.Models, "detr.onnx"), TestMedia.LabelsFile, TestMedia.Labels(), enableGPU: false);

        var red = await analyzer.AnalyzeAsync(TestMedia.ForwardOnly(TestMedia.Png(255, 0, 0)));
        var grey = await analyzer.AnalyzeAsync(TestMedia.Png(128, 128, 128));

        Assert.Equal(("red", 100), (red.TopPrediction, red.Confidence));
        Assert.Equal(("Safe/Clear", 100), (grey.TopPrediction, grey.Confidence));
        Assert.Equal(2L, analyzer.GetStats().TotalProcessed);
    }
}
#endif
