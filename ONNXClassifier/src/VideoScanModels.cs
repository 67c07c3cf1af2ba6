/*
 * Records filled by AnalyzeVideoAsync: one VideoFrameResult per analyzed frame, collected into a
 * VideoAnalysisResult ordered by timestamp, with TopHit as the most confident flagged frame.
 */
using Models;

namespace ONNXClassifier;

/// <summary>Result of analyzing one extracted video frame.</summary>
public class VideoFrameResult
{
    /// <summary>
    /// Stays TimeSpan.Zero when the sampling mode yields no exact time.
    /// </summary>
    public TimeSpan Timestamp { get; set; }
    public ImageAnalysisResult AnalysisResult { get; set; } = null!;
    /// <summary>
    /// Set only for flagged frames; null otherwise.
    /// </summary>
    public byte[]? FrameImageBytes { get; set; }
}


/// <summary>Overall video analysis result.</summary>
public class VideoAnalysisResult
{
    public bool Success { get; set; }
    public string? ErrorMessage { get; set; }
    public bool Flagged { get; set; }
    public VideoFrameResult? TopHit { get; set; }
    public int FramesAnalyzed { get; set; }
    public TimeSpan ProcessingTime { get; set; }
    public TimeSpan Duration { get; set; }
    public List<VideoFrameResult> FrameResults { get; set; } = new();
    public string FilePath { get; set; } = string.Empty;
}
