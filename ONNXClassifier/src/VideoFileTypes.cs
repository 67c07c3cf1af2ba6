namespace ONNXClassifier;

public static class VideoFileTypes
{
    /// <summary>
    /// Case-insensitive, so ".MP4" matches. Entries include the leading dot, as Path.GetExtension
    /// returns it.
    /// </summary>
    public static readonly HashSet<string> SupportedExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".mp4", ".m4v", ".mov", ".avi", ".mkv", ".wmv", ".flv", ".webm",
        ".mpg", ".mpeg", ".3gp", ".3g2", ".ts", ".m2ts", ".vob", ".ogv",
    };

    /// <summary>
    /// Used only to decide whether to log; it does not block unsupported files.
    /// </summary>
    public static bool IsSupported(string filePath) => SupportedExtensions.Contains(Path.GetExtension(filePath));
}

/// <summary>
/// How frames are picked out of a video. <see cref="IntervalSeconds"/> (fps=1/N) is the default.
/// </summary>
public enum VideoSamplingMode
{
    /// <summary>One frame every <see cref="VideoScanOptions.IntervalSeconds"/> seconds. Constant-time cost in video length.</summary>
    IntervalSeconds,

    /// <summary>
    /// Every <see cref="VideoScanOptions.NthFrame"/>th frame, independent of any assumed frame rate.
    /// </summary>
    EveryNthFrame,

    /// <summary>
    /// Only keyframes (I-frames) - the cheapest-to-decode frames, but only as many as the encode
    /// produced, so can miss content between GOPs.
    /// </summary>
    KeyFramesOnly,

    /// <summary>
    /// ffmpeg's own scene-change score - good at surfacing genuine cut changes, with
    /// <see cref="VideoScanOptions.SceneChangeThreshold"/> as the threshold.
    /// </summary>
    SceneChange,
}
