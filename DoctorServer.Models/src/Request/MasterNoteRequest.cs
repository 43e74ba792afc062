/*
 * Holds note content for a visit, along with the note's own Id.
 */
namespace DoctorServer.Models.Request
{
    public class MasterNoteRequest
    {
        public string Id { get; set; }
        public string VisitId { get; set; }
        public string Content { get; set; }
    }
}
