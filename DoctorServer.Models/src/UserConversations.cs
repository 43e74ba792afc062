using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// Trao đổi với ai?
    /// </summary>
    public class UserConversations : MongoObject
    {
        /// <summary>
        /// One user's entry in one conversation.
        /// </summary>
        public ObjectId UserId { get; set; }
        public ObjectId ConversationId { get; set; }
        /// <summary>
        /// Số tin nhắn chưa đọc
        /// </summary>
        public int UnReadMessage { get; set; }
    }
}
