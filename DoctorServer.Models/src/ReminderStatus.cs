/*
 * Reminder states from New at 0, so an unset status reads as New.
 */
namespace DoctorServer.Models
{
    public enum ReminderStatus
    {
        New = 0,
        Doing = 1,
        Done = 2,
        Cancelled = 3
    }
}
