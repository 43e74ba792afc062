/*
 * Same shape as the image edit request but for a visit document. VisitId, PdfId and Policy carry
 * Required attributes, and Comment and IsKeyDocument are optional. There is no Title field.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class EditVisitPdfRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "PdfId không được để trống!")]
        public string PdfId { get; set; }
        [Required(ErrorMessage = "Policy không được để trống!")]
        public int Policy { get; set; }
        public string Comment { get; set; }
        public bool IsKeyDocument { get; set; }
    }
}
