/*
 * Carries the form, schedule, patient and group ids needed to create a visit schedule.
 */
namespace DoctorServer.Models.Request
{
    public class CreateVisitScheduleRequest
    {
        public string FormId { get; set; }
        public string ScheduleId { get; set; }
        public string PatientId { get; set; }
        public string GroupId { get; set; }
    }
}
