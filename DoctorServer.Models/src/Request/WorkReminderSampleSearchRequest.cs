/*
 * Searches by Title and GroupId strings, paged by Page and PageSize, which both default to 0.
 */
namespace DoctorServer.Models.Request
{
    public class WorkReminderSampleSearchRequest
    {
        public string Title { get; set; }
        public string GroupId { get; set; }

        public int PageSize { get; set; }

        public int Page { get; set; }
    }
}
