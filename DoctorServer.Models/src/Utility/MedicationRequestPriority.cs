/*
 * Urgency rises from routine at 0 to stat at 3.
 */
namespace DoctorServer.Models.Utility
{
    public enum MedicationRequestPriority
    {
        routine = 0,
        urgent = 1,
        asap = 2,
        stat = 3      
    }
}
