namespace Models.Enum
{
    /// <summary>The kind of a log message, which decides how and whether it is shown.</summary>
    public enum LogType
    {
        Info,
        Debug,
        Warning,
        Error,
        Success,
        Detection
    }

    /// <summary>The ONNX Runtime execution provider an analyzer's sessions run on.</summary>
    public enum ExecutionProvider
    {
        Cpu,
        Cuda,
        DirectMl
    }
}
