/*
 * A group the member belongs to, with group id, name and joined date.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class GroupMemberItem
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public DateTime JoinedDate { get; set; }
    }
}
