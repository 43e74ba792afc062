using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    /// <summary>
    /// A webhook endpoint configured for a group. A message is posted to Url for each event in
    /// Events whose EventActive is true. SecretKey is generated with the prefix "gwh_".
    /// </summary>
    public class GroupWebhook : MongoObject
    {
        public ObjectId GroupId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string SecretKey { get; set; }
        public List<WebhookEventConfig> Events { get; set; }
        public ObjectId CreatorId { get; set; }
        public ObjectId ModifiedId { get; set; }
    }
}
