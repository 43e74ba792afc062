/*
 * Attaches a written report to a visit, with VisitId and Report required and Title and Id
 * optional. PrivacyPolicy is a non-nullable int, so it reads as 0 when omitted.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class AddVisitDocumentRequest
    {
        public string Id { get; set; }
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "PrivacyPolicy không được để trống!")]
        public int PrivacyPolicy { get; set; }
        [Required(ErrorMessage = "Nội dung không được để trống!")]
        public string Report { get; set; }
        public string Title { get; set; }
    }
}
