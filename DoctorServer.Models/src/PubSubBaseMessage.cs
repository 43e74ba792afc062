/*
 * Message envelope with a numeric id, an event name, and string references to a group and other
 * entities.
 */
namespace DoctorServer.Models
{
    public class PubSubBaseMessage
    {
        /// <summary>
        /// Leaves every property at its default, for serializers and object initializers.
        /// </summary>
        public PubSubBaseMessage()
        {
        }

        /// <summary>
        /// Assigns each parameter to its matching property. The parameter Other goes to Orther, and
        /// ortherReferenceId goes to OrtherReferenceId.
        /// </summary>
        public PubSubBaseMessage(int MessageID, string EventName, string GroupId, string ReferenceId, string Other, string ortherReferenceId)
        {
            this.MessageID = MessageID;
            this.EventName = EventName;
            this.GroupId = GroupId;
            this.ReferenceId = ReferenceId;
            this.OrtherReferenceId = ortherReferenceId;
            this.Orther = Other;
        }

        public int MessageID { get; set; }
        public string EventName { get; set; }
        public string GroupId { get; set; }
        public string ReferenceId { get; set; }
        public string OrtherReferenceId { get; set; }
        public string Orther { get; set; }
    }
}
