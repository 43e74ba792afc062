using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// One received webhook queue message: which event fired in which group, for which object.
    /// Each call made for it is kept as a GroupWebhookHistory with this Id as TriggerId.
    /// </summary>
    public class GroupWebhookTrigger : MongoObject
    {
        public string EventName { get; set; }
        /// <summary>
        /// MessageID of the queue message (PubSubBaseMessage).
        /// </summary>
        public int WebhookMessageID { get; set; }
        public ObjectId GroupId { get; set; }
        public ObjectId ReferenceId { get; set; }
        /// <summary>
        /// A second reference kept as a plain string, e.g. an id from another system.
        /// </summary>
        public string OtherReferenceId { get; set; }
    }
}
