/*
 * Pending is 1, so Rejected, Cancelled and Completed take 2, 3 and 4.
 */
namespace DoctorServer.Models
{
    public enum MedicalOrderStatus
    {
        Pending = 1,
        Rejected,
        Cancelled,
        Completed
    }
}
