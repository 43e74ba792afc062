/*
 * Pairs one group id with a list of role ids in a single request.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class GroupRoleRequest
    {
        public string groupId { get; set; }
        public List<string> roleIds { get; set; }
    }
}
