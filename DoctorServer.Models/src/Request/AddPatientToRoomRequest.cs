/*
 * Pairs a patient id with a room id; neither string is validated.
 */
namespace DoctorServer.Models.Request
{
    public class AddPatientToRoomRequest
    {
        public string PatientId { get; set; }
        public string RoomId { get; set; }
    }
}
