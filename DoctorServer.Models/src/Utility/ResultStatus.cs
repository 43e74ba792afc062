/*
 * Approving is 0, with Approved at 90 and Cancel at 99.
 */
namespace DoctorServer.Models.Utility
{
    public enum ResultStatus
    {
        Approving = 0,
        Approved = 90,
        Cancel = 99


    }
}
