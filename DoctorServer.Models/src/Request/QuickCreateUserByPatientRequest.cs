/*
 * Carries the id of the patient from whom a user is quickly created.
 */
namespace DoctorServer.Models.Request
{
    public class QuickCreateUserByPatientRequest
    {
        public string PatientId { get; set; }
    }
}
