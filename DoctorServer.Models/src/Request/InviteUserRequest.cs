/*
 * Invitation for one user to a group, identified by user id and email, with a display name, a
 * message and an invite link.
 */
using System;
namespace DoctorServer.Models.Request
{
    [Serializable]
    public class InviteUserRequest
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public string Message { get; set; }
        public string InviteLink { get; set; }
    }
}
