/*
 * Identifies one image of one visit to delete. Required rejects a VisitId or ImageId that is null,
 * empty or only whitespace.
 */
using MongoDB.Bson;
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class DeleteVisitImageRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "ImageId không được để trống!")]
        public string ImageId { get; set; }
    }
}
