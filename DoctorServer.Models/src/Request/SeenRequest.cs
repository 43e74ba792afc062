/*
 * Marks a chat channel as seen. SeenRequest needs only channelId, while SeenPPRequest also
 * requires userId. Required rejects null or blank values.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class SeenRequest
    {
        [Required(ErrorMessage = "channelId is required")]
        public string channelId { get; set; }
    }

    public class SeenPPRequest
    {
        [Required(ErrorMessage = "channelId is required")]
        public string channelId { get; set; }
        [Required(ErrorMessage = "userId is required")]
        public string userId { get; set; }
    }

}
