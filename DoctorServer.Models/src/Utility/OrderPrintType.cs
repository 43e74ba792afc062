/*
 * How orders are split when printed, numbered 1 to 3.
 */
namespace DoctorServer.Models.Utility
{
    public enum OrderPrintType
    {
        Combine = 1,
        SplitByOrderType = 2,
        SplitByPlace = 3
    }
}
