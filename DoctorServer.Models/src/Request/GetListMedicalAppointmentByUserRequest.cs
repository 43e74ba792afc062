/*
 * Lists one user's medical appointments, paged with skip and take.
 */
namespace DoctorServer.Models.Request
{
    public class GetListMedicalAppointmentByUserRequest
    {
        public string userId { get; set; }
        public int skip { get; set; }
        public int take { get; set; }
    }
}
