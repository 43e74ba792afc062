/*
 * A page of conversation messages, with long counts for the total and for new messages.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class GetMessageChatByVisitResponse
    {
        public List<ConversationMessageResponse> data { get; set; }

        public long total { get; set; }

        public long newMessage { get; set; }
    }
}
