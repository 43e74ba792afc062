/*
 * Identifies one document of a visit by VisitId and pdfId. Required rejects either value when it
 * is null or blank.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class DeleteVisitPdfRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "Id tài liệu không được để trống!")]
        public string pdfId { get; set; }
    }
}
