using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;

namespace DoctorServer.Models.Response
{
    /// <summary>
    /// A document attached to a visit.
    /// </summary>
    public class VisitDocumentReturn
    {
        public string Id { get; set; } // Id của tài liệu trả về Mongo
        public string CreatorId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Report { get; set; }

        public string ModifierId { get; set; }
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// An int here, with the display form in PrivacyPolicyText. VisitImageResponse uses the
        /// PrivacyPolicy enum instead.
        /// </summary>
        public int PrivacyPolicy { get; set; }
        public string PrivacyPolicyText { get; set; }
        public bool Disabled { get; set; }
        public string ExternalLink { get; set; }  // Link video youtube ngoai
        public string Title { get; set; } // Tiêu đề video
    }
}
