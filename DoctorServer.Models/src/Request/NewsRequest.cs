/*
 * News article payload. Title, content, urlName and description must be present and non-blank to
 * pass model validation, while thumbnail and the category ids are optional.
 */
using DoctorServer.Models.Response;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class NewsRequest
    {
        public string id { get; set; }

        [Required(ErrorMessage = "title is required")]
        public string title { get; set; }

        [Required(ErrorMessage = "content is required")]
        public string content { get; set; }

        [Required(ErrorMessage = "urlName is required")]
        public string urlName { get; set; }

        [Required(ErrorMessage = "description is required")]
        public string description { get; set; }
        public string thumbnail { get; set; }
        /// <summary>
        /// Category ids the article is filed under; this may be null, since nothing requires it.
        /// </summary>
        public List<string> listCategory { get; set; }
    }
}
