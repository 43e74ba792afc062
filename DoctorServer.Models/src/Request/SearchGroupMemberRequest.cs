/*
 * Request body for searching the members of a group, where only groupId carries validation.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class SearchGroupMemberRequest
    {
        /// <summary>
        /// Required rejects both null and empty strings here.
        /// </summary>
        [Required(ErrorMessage = "Mã nhóm không được để trống!")]
        public string groupId { get; set; }

        public string keyword { get; set; }

        public int status { get; set; }
    }
}
