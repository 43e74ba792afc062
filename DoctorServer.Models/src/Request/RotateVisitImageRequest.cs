/*
 * Request to rotate an image on a visit. VisitId, ImageId and Direction are all required, and
 * Direction is a free string with no allowed values enforced here.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class RotateVisitImageRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }

        [Required(ErrorMessage = "ImageId không được để trống!")]
        public string ImageId { get; set; }

        [Required(ErrorMessage = "Direction không được để trống!")]
        public string Direction { get; set; }
    }
}
