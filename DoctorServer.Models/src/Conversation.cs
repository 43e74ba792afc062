/*
 * Stored chat message in a channel, with the sender's id, name and avatar, the message and a
 * separate MessageSearch string, a guid, a type, a source, a delivery status and a creation time.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class Conversation : MongoObject
    {
        public ObjectId SenderId { get; set; }
        public string SenderName { get; set; }
        public string SenderAvatar { get; set; }
        public ObjectId ChannelId { get; set; }
        public String Message { get; set; }
        public String MessageSearch { get; set; }
        public string guid { get; set; }
        public string Type { get; set; }
        public string Src { get; set; }
        public MessageStatus Status { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    /// <summary>
    /// Sent is 0, so a Conversation whose Status is never set reads as Sent; Delivered and Read
    /// follow as 1 and 2.
    /// </summary>
    public enum MessageStatus
    {
        [BsonRepresentation(BsonType.Int32)]
        Sent = 0,
        [BsonRepresentation(BsonType.Int32)]
        Delivered = 1,
        [BsonRepresentation(BsonType.Int32)]
        Read = 2
    }
}
