namespace ONNXClassifier
{
    /// <summary>
    /// Video frame result with details from streamed analysis.
    /// </summary>
    public class StreamedVideoFrameResult : VideoFrameResult
    {
        /// <summary>
        /// The index of the processed frame.
        /// </summary>
        public int FrameIndex { get; set; }

        /// <summary>
        /// Whether the frame's timestamp is exact.
        /// </summary>
        public bool TimestampIsExact { get; set; }
    }
}
