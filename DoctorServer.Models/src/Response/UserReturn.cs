/*
 * Describes a user with an invitation id, profile fields, role and invitation flags, and a list of
 * doctor permissions.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class UserReturn
    {
        public string InvitationId { get; set; }
        public string UserId { get; set; }
        public string FullName { get; set; }
        public string UserName { get; set; }
        public string email { get; set; }
        public string ImageUrl { get; set; }

        public bool isAdmin { get; set; }
        public bool isOwner { get; set; }
        public bool isMember { get; set; }
        public bool isInvited { get; set; }
        /// <summary>
        /// Permissions are kept as plain ints, not as an enum.
        /// </summary>
        public List<int> DoctorPermissions { get; set; }
    }
}
