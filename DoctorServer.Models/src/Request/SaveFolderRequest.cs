/*
 * Carries the id, name and parent id for saving a folder.
 */
namespace DoctorServer.Models.Request {
    public class SaveFolderRequest {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ParentId { get; set; }
    }
}
