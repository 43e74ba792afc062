/*
 * Whether a doctor's visit is active or expired; 0 matches neither.
 */
namespace DoctorServer.Models
{
    public enum DoctorVisitState
    {
        active = 1,
        expire = 2
    }
}
