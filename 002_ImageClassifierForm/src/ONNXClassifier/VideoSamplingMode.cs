namespace ONNXClassifier
{
    /// <summary>
    /// These are options for choosing which video frames to process.
    /// </summary>
    public enum VideoSamplingMode
    {
        IntervalSeconds,
        EveryNthFrame,
        KeyFramesOnly,
        SceneChange
    }
}
