/*
 * Lists a group's medical appointments, filtered by patient name, code or phone, and paged with
 * skip and take.
 */
namespace DoctorServer.Models.Request
{
    public class GetListMedicalAppointmentByGroupRequest
    {
        public string groupId { get; set; }
        public string patientName { get; set; }
        public string patientCode { get; set; }
        public string patientPhone { get; set; }
        public int skip { get; set; }
        public int take { get; set; }
    }
}
