/*
 * Message payload for a channel, with the tagged user ids packed into one string rather than a
 * list. VisitConversationMessageRequest adds a patient name and a visit id to the inherited
 * fields.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class ConversationMessageRequest
    {
        public string ChannelId { get; set; }
        public string Type { get; set; }
        public string Src { get; set; }
        public string Message { get; set; }
        public string guid { get; set; }
        public string TaggedUserIds { get; set; }
    }

    public class VisitConversationMessageRequest : ConversationMessageRequest
    {
        public string PatientName { get; set; }
        public string VisitId { get; set; }
    }

}
