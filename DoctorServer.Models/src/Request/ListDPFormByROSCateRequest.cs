/*
 * Request to list forms under a required ROS category id. It can be narrowed by an optional type
 * and a group, and pages with skip and take, which both default to 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class ListDPFormByROSCateRequest
    {
        [Required(ErrorMessage = "ROSCategoryId không được để trống")]
        public string id { get; set; }
        public int? type { get; set; }
        public string groupid { get; set; }

        public int skip { get; set; }

        public int take { get; set; }
    }
}
