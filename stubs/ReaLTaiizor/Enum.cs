// Stand-in for ReaLTaiizor's style enums.
namespace ReaLTaiizor.Enum.Cyber
{
    public enum StateStyle
    {
        Custom,
        Style_1,
        Style_2
    }
}
