/*
 * Holds the request id, message id and message returned after a send.
 */
namespace DoctorServer.Models.Response
{
    public class SendZaloResponse
    {
        public string request_id { get; set; }
        public string message_id { get; set;}
        public string message { get; set;}
    }
}
