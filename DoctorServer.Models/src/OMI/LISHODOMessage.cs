/*
 * Inbound payload whose data string is [Required], so a null, empty or whitespace-only value fails
 * model validation.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.OMI
{
    public class LISHODOMessage
    {
        [Required]
        public string data { get; set; }
        public string groupId { get; set; }
        public string PartnerCode { get; set; }
    }
}
