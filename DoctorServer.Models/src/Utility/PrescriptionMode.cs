/*
 * working is 0, so an unset prescription mode reads as working.
 */
namespace DoctorServer.Models.Utility
{
    public enum PrescriptionMode
    {
        working = 0,
        snapshot = 1,
        changes = 2
    }
}
