using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;

namespace DoctorServer.Models.Response
{
    /// <summary>
    /// Visit image as returned in visit details.
    /// </summary>
    public class VisitImageReturn
    {
        public string Id { get; set; } // Id của hình ảnh trả về Mongo
        public string CreatorId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ImageURL { get; set; }
        public string Title { get; set; }
        public string ModifierId { get; set; }
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// An int here, with the display form in PrivacyPolicyText.
        /// </summary>
        public int PrivacyPolicy { get; set; }
        public string PrivacyPolicyText { get; set; }
        public bool Disabled { get; set; }
        public string ExternalLink { get; set; }  // Link khi tải hình ảnh từ hệ thống Ngoại
        public string Comment { get; set; } // Kết luận
        /// <summary>
        /// True for images chosen as key images.
        /// </summary>
        public bool IsKeyImage { get; set; }
    }
}
