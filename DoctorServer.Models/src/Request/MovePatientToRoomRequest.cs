/*
 * Moves a patient from its current room to a destination room, all given by id.
 */
namespace DoctorServer.Models.Request
{
    public class MovePatientToRoomRequest
    {
        public string PatientId { get; set; }
        public string CurrentRoomId { get; set; }
        public string DestinationRoomId { get; set; }
    }
}
