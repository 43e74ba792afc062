/*
 * News category data with an optional id, a required name and a required parent id.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class NewsCategoryRequest
    {
        public string id { get; set; }

        [Required(ErrorMessage = "name is required")]
        public string name { get; set; }

        /// <summary>
        /// StringLength(24) caps parentId at 24 characters, and Required rejects null, empty or
        /// whitespace values.
        /// </summary>
        [StringLength(24)]
        [Required(ErrorMessage = "parentId is required")]
        public string parentId { get; set; }
    }
}
