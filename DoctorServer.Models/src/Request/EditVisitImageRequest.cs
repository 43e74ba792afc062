/*
 * Updates the metadata of one visit image. VisitId, ImageId and Policy carry Required attributes.
 * Title and Comment are optional and may be null, and IsKeyImage defaults to false.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class EditVisitImageRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "ImageId không được để trống!")]
        public string ImageId { get; set; }
        [Required(ErrorMessage = "Policy không được để trống!")]
        public int Policy { get; set; }
        public string Title { get; set; }
        public string Comment { get; set; }
        public bool IsKeyImage { get; set; }
    }
}
