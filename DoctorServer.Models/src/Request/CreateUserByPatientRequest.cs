/*
 * Links a patient and visit to one contact value; IsEmail says whether EmailOrPhone is an email or
 * a phone number.
 */
namespace DoctorServer.Models.Request
{
    public class CreateUserByPatientRequest
    {
        public string PatientId { get; set; }
        public bool IsEmail { get; set; }
        public string EmailOrPhone { get; set; }
        public string VisitId { get; set; }

    }
}
