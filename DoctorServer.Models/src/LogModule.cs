/*
 * Area a log entry belongs to; an unset 0 matches none.
 */
namespace DoctorServer.Models
{
    public enum LogModule
    {
        Group = 1,
        Visit = 2,
        Patient = 3
    }
}
