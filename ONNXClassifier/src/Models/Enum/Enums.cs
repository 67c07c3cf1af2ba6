namespace Models.Enum
{
    /// <summary>
    /// The kind of a log message, which decides how and whether it is shown: Positive is a
    /// standard message, Critical a verbose one (shown only with verbose logging) and Negative an
    /// error, also written to the crash log. The analyzers' Info, Debug and Error are those three.
    /// </summary>
    public enum LogType
    {
        Positive,
        Negative,
        Critical,
        Information,
        Video,
        Success,
        Warning,
        Detection,
        Info = Positive,
        Error = Negative,
        Debug = Critical
    }

    /// <summary>The ONNX Runtime execution provider an analyzer's sessions run on.</summary>
    public enum ExecutionProvider
    {
        Cpu,
        Cuda,
        DirectMl
    }
}
