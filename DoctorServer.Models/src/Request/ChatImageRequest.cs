/*
 * Pairs an image URL with a visit id; neither is validated.
 */
namespace DoctorServer.Models.Request
{
    public class ChatImageRequest
    {
        public string url { get; set; }
        public string visitId { get; set; }
    }
}
