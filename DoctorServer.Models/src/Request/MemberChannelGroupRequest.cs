/*
 * Two validated payloads for chat channel membership: one adds a list of users to a channel, and
 * the other removes a single user from it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class MemberChannelGroupRequest
    {
        /// <summary>
        /// Required rejects a null list but not an empty one, so a request with zero user ids still
        /// passes validation.
        /// </summary>
        [Required(ErrorMessage = "Bạn chưa chọn thành viên")]
        public List<string> UserIds { get; set; }
        [Required(ErrorMessage = "Bạn chưa chọn nhóm chat")]
        public string ChannelId { get; set; }
    }
    public class RemoveMemberChannelGroupRequest
    {
        [Required(ErrorMessage = "Bạn chưa chọn thành viên")]
        public string UserId { get; set; }
        [Required(ErrorMessage = "Bạn chưa chọn nhóm chat")]
        public string ChannelId { get; set; }
    }
}
