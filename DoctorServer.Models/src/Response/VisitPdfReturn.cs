using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;

namespace DoctorServer.Models.Response
{
    /// <summary>
    /// PDF attached to a visit; same shape as VisitImageReturn with PdfURL and IsKeyDocument.
    /// </summary>
    public class VisitPdfReturn
    {
        public string Id { get; set; } // Id của tai liệu PDF trả về Mongo
        public string CreatorId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string PdfURL { get; set; }
        public string Title { get; set; }
        public string ModifierId { get; set; }
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// An int here, with the display form in PrivacyPolicyText.
        /// </summary>
        public int PrivacyPolicy { get; set; }
        public string PrivacyPolicyText { get; set; }
        public bool Disabled { get; set; }
        public string ExternalLink { get; set; }  // Link khi tải tài liệu PDF từ hệ thống Ngoại
        public string Comment { get; set; } // Kết luận
        public bool IsKeyDocument { get; set; }
    }
}
