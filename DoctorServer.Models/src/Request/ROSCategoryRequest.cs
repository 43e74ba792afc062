/*
 * Request body for creating or editing an ROS category. Data-annotation validation rejects a null,
 * empty or whitespace name or rosid, while the other fields are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class ROSCategoryRequest
    {
        public string id { get; set; }

        [Required(ErrorMessage = "Tên danh mục ros không được để trống!")]
        public string name { get; set; }
        public string des { get; set; }
        public string ros { get; set; }

        [Required(ErrorMessage = "RosId không được để trống!")]
        public string rosid { get; set; }
        public string parentId { get; set; }
        /// <summary>
        /// Nullable, so an omitted Order stays null rather than becoming zero.
        /// </summary>
        public int? Order { get; set; }
    }
}
