using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// One call made to a webhook Url for a trigger, with what was sent and received. HTTPCode is
    /// 200 for a successful call and 500 when the call failed.
    /// </summary>
    public class GroupWebhookHistory : MongoObject
    {
        public ObjectId TriggerId { get; set; }
        public string EventName { get; set; }
        public ObjectId GroupId { get; set; }
        public string Url { get; set; }
        public string SecretKey { get; set; }
        public string RequestData { get; set; }
        public string ResponseData { get; set; }
        public int HTTPCode { get; set; }
    }
}
