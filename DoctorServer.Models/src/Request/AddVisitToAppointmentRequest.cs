/*
 * Pairs a visit id with an appointment id; neither string is validated.
 */
namespace DoctorServer.Models.Request
{
    public class AddVisitToAppointmentRequest
    {
        public string VisitId { get; set; }
        public string AppointmentId { get; set; }
    }
}
