/*
 * Carries a patient id, a time and a form name, all as plain strings.
 */
namespace DoctorServer.Models.Request
{
    public class SendReminderRequest
    {
        public string patientId { get; set; }
        public string time { get; set; }
        public string formName { get; set; }
    }
}
