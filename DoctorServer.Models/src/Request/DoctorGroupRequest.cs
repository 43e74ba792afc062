/*
 * Names a user by user name and email, together with the id of the group involved.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class DoctorGroupRequest
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string GroupId { get; set; }
    }
}
