/*
 * Request body carrying a patient id, a new password and a repeat entry of that password.
 */
namespace DoctorServer.Models
{
    public class ActiveAndSetPassForPatientRequest
    {
        public string PatientId { get; set; }

        public string Password { get; set; }

        public string RePassword { get; set; }
    }
}
