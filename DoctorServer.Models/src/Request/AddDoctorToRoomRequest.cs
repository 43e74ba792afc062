/*
 * Pairs a user id with a room id; neither string is validated.
 */
namespace DoctorServer.Models.Request
{
    public class AddDoctorToRoomRequest
    {
        public string UserId { get; set; }
        public string RoomId { get; set; }
    }
}
