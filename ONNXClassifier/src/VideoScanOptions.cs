namespace ONNXClassifier;

public class VideoScanOptions
{
    /// <summary>Default - one frame every N seconds of video. Constant-time cost in video length.</summary>
    public VideoSamplingMode SamplingMode { get; set; }

    /// <summary>
    /// In seconds; a value of 0 would give fps=1/0 in the filter.
    /// </summary>
    public double IntervalSeconds { get; set; } = 4;

    /// <summary>
    /// Values below 1 are treated as 1 wherever this is used.
    /// </summary>
    public int NthFrame { get; set; } = 60;

    public double SceneChangeThreshold { get; set; } = 0.4;

    public bool RefineAroundDetections { get; set; } = true;

    public double RefineWindowSeconds { get; set; } = 6;

    public double RefineIntervalSeconds { get; set; } = 0.5;

    /// <summary>
    /// Sets both the channel capacity and the number of frames analysed at once; values below 1
    /// become 1.
    /// </summary>
    public int MaxConcurrentFrameAnalysis { get; set; } = 2;

    /// <summary>
    /// Longest edge of extracted frames, in pixels.
    /// Set to null to extract at the video's native resolution.
    /// </summary>
    public int? MaxFrameDimension { get; set; } = 640;

    /// <summary>
    /// Passed to ffmpeg as q:v, where lower means better quality.
    /// </summary>
    public int JpegQuality { get; set; } = 4;

    /// <summary>Hard cap on how long a whole-file analysis may run before being cancelled.</summary>
    public TimeSpan ProcessTimeout { get; set; } = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Stop scanning a video once the first frame is flagged. Enable when safety is a binary
    /// "any hit = unsafe" judgment.
    /// </summary>
    public bool StopOnFirstDetection { get; set; }
}
