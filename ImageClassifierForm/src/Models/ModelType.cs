namespace Models.Enum
{
    /// <summary>
    /// The model an edition runs. The free edition runs the internal model; the Enterprise edition
    /// is the paid one that may serve the REST API.
    /// </summary>
    public enum ModelType
    {
        Free,
        RetailRegNet101,
        Enterprise,
        MobileNet,
        NudenetInternalModel = Free,
        paid = Enterprise
    }
}
