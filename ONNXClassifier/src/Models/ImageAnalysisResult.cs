using Models.Enum;

namespace Models
{
    /// <summary>
    /// The outcome of one image analysis: the top prediction, every label that passed, and where
    /// the image came from.
    /// </summary>
    public class ImageAnalysisResult
    {
        public bool Success { get; set; }
        public string? ErrorMessage { get; set; }
        public string? Format { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string TopPrediction { get; set; } = string.Empty;
        public int Confidence { get; set; }
        public List<Prediction> Results { get; set; } = [];
        public ExecutionProvider Provider { get; set; }
        public string? ImageFileName { get; set; }
        public string? UniqueIdentifier { get; set; }
        public string? VideoFrameTimeSpan { get; set; }
    }

    /// <summary>One label found in an image, with its confidence in whole percent.</summary>
    public class Prediction
    {
        public string Label { get; set; } = string.Empty;
        public int Confidence { get; set; }
    }

    /// <summary>A snapshot of an analyzer's session pool and its work counters.</summary>
    public class PoolStats
    {
        public int TotalSessions { get; set; }
        public int AvailableSessions { get; set; }
        public long TotalQueued { get; set; }
        public long TotalProcessed { get; set; }
        public long InFlight { get; set; }
    }

    /// <summary>A model label with its acceptable threshold (in percent) and whether it is reported.</summary>
    public class ClassificationLabel
    {
        public string ModelLabelName { get; set; } = string.Empty;
        public decimal AcceptableThreshold { get; set; }
        public bool IsEnabled { get; set; }
    }
}

namespace Models.Classes
{
}
