/*
 * Request naming a user within a group, where GroupId and UserId are required. OrtherId and the
 * DoctorPermissions list of int codes are optional.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    /// <summary>
    /// The attribute still applies to the class despite the blank line after it.
    /// </summary>
    [Serializable]
    
    public class ChangeRoleMemberRequest
    {
        [Required(ErrorMessage = "GroupId không được để trống!")]
        public string GroupId { get; set; }
        [Required(ErrorMessage = "UserId không được để trống!")]
        public string UserId { get; set; }
        
        public string OrtherId { get; set; }

        public List<int> DoctorPermissions { get; set; }
    }
}
