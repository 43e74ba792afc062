/*
 * Links an image URL to a visit by the visit's id, both as plain strings.
 */
namespace DoctorServer.Models.Request
{
    public class MasterNoteImageRequest
    {
        public string url { get; set; }
        public string visitId { get; set; }
    }
}
