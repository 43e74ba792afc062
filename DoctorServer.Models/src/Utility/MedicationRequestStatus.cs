/*
 * Medication request states numbered 0 to 7; an unset value reads as active.
 */
namespace DoctorServer.Models.Utility
{
    public enum MedicationRequestStatus
    {
        active = 0,
        onHold = 1,
        cancelled = 2,
        completed = 3,
        enteredInError = 4,
        stopped = 5,
        draft = 6,
        unknown = 7
    }
}
