/*
 * Names the stages of a workflow, from program start to a completed scan.
 */
namespace Enums
{
    #nullable disable
    public enum CurrentStep
    {
        ProgramStarted,
        ConfigureConfidenceKeywords,
        SelectFolder,
        SelectSubfolder,
        StartScan,
        ScanCompleted
    }
}
