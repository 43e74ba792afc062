/*
 * Carries the id, name and group of a patient room to update.
 */
namespace DoctorServer.Models.Request {
    public class RoomPatientUpdateRequest {
        public string Id { get; set; }
        public string Name { get; set; }
        public string GroupId { get; set; }
    }
}
