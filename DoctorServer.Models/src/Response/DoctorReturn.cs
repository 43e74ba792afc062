/*
 * Plain data for a doctor: id, full name and a list of permission ints.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class DoctorReturn
    {
        public string Id { get; set; }
        public string FullName { get; set; }
        public List<int> DoctorPermissions { get; set; }
    }
}
