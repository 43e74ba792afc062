/*
 * Describes webhook history entries by group, trigger, event name, URL and an optional status
 * code. Status is nullable, so a caller can leave it out.
 */
namespace DoctorServer.Models.Request
{
    public class GroupWebhookHistoryRequest
    {
        public string GroupId { get; set; }
        public string TriggerId { get; set; }
        public string EventName { get; set; }
        public string Url { get; set; }
        public int? Status { get; set; }
        
    }
}
