/*
 * Carries message content, its type as a free string, and the visit id.
 */
namespace DoctorServer.Models.Request
{
    public class ChatMessageRequest
    {
        public string content { get; set; }
        public string type { get; set; }
        public string visitId { get; set; }
    }
}
