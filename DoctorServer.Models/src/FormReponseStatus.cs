/*
 * Outcome of a form response check; 0 is not a member.
 */
namespace DoctorServer.Models
{
    public enum FormReponseStatus
    {
        Valid = 1,
        ERROR = 2,
        NAN = 3
    }
}
