/*
 * Account details for registering a login for a patient. It has no validation attributes, so any
 * field may arrive null.
 */
namespace DoctorServer.Models.Request
{
    public class RegisterAccountForPatientRequest
    {
        public string FullName { get; set; }
        public string Phone { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string RePassword { get; set; }
    }
}
