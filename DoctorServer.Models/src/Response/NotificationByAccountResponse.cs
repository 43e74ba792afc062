using System;

namespace DoctorServer.Models.Response
{
    public class NotificationByAccountResponse
    {
        public string Id { get; set; }
            
            /// <summary>
            /// Notification Modul info
            /// </summary>
        public string ReferenceInfo { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Thông báo
        /// </summary>
        public string ContentHtml { get; set; }
        /// <summary>
        /// Gợi ý
        /// </summary>
        public string ActionHtml { get; set; }
        /// <summary>
        /// Đường dẫn
        /// </summary>
        public string Link { get; set; }
        /// <summary>
        /// Đã xem hay chưa
        /// </summary>
        public bool Viewed { get; set; }

            /// <summary>
            /// DateLog is a DateTime, while CreatedDate below is a preformatted string. Nothing
            /// here derives one from the other.
            /// </summary>
            public System.DateTime DateLog { get; set; }
            public int Type { get; set; }
    
            public string CreatedDate { get; set; }

            /// <summary>
            /// This is an int rather than a bool, so clients receive a number.
            /// </summary>
            public int HasButton { get; set; }
        public string Avatar { get; set; }
    }
}
