/*
 * Requests the chat messages of one channel, paged by skip and take from an optional fromDate. The
 * base class requires sortBy, and the ByType subclass adds a required type on top of it.
 * GetMessageChatByChannelAndDateRequest repeats only the channel, paging and date fields, so it
 * carries no sort order, no lastMessage and no Required rule.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class GetMessageChatByChannelRequest
    {
        public string channelId { get; set; }
        public int skip { get; set; }
        public int take { get; set; }
        public DateTime? fromDate { get; set; }
        /// <summary>
        /// Tin nhắn cuối
        /// </summary>
        public string lastMessage { get; set; }
        /// <summary>
        /// ASC | DESC
        /// </summary>
        [Required(ErrorMessage = "sortBy is required")]
        public string sortBy { get; set; }
    }

    public class GetMessageChatByChannelByTypeRequest : GetMessageChatByChannelRequest
    {
        /// <summary>
        /// GEN | PUB
        /// </summary>
        [Required(ErrorMessage = "type is required")]
        public string type { get; set; }
    }

    public class GetMessageChatByChannelAndDateRequest
    {
        public string channelId { get; set; }
        public int skip { get; set; }
        public int take { get; set; }
        public DateTime? fromDate { get; set; }
    }

}
