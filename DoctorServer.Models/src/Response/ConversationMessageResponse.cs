/*
 * Plain data for one conversation message: the sender's avatar, name and id, the message type,
 * source, text, guid and date, all set through property setters.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class ConversationMessageResponse
    {
        public string Id { get; set; }

        public string userAvatar { get; set; }

        public string userName { get; set; }

        public string userId { get; set; }

        public string type { get; set; }

        public string src { get; set; }

        public string message { get; set; }

        public string guid { get; set; }

        public DateTime date { get; set; }
    }
}
