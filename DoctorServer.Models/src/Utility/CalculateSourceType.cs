/*
 * Where a calculated value takes its input, numbered 1 to 3.
 */
namespace DoctorServer.Models.Utility
{
    public enum CalculateSourceType
    {
        COMMON_INFO = 1,
        OT = 2,
        OBSERVAION_MOST_RECENT = 3
    }
}
