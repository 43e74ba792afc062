/*
 * Two marital states from 1; an unset 0 matches neither.
 */
namespace DoctorServer.Models
{
    public enum MaritalStatus
    {
        Married = 1,
        NotMarried = 2
    }
}
