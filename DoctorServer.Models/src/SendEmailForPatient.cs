using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DoctorServer.Models
{
    /// <summary>
    /// One outgoing notice to a patient for a visit, with send count and last send time.
    /// </summary>
    public class SendEmailForPatient : MongoObject
    {
        public ObjectId PatientId { get; set; }
        public ObjectId VisitId { get; set; }
        /// <summary>
        /// true: send mail
        /// false: send phone
        /// </summary>
        public bool IsEmail { get; set; }

        /// <summary>
        /// Holds an e-mail address when IsEmail is true and a phone number otherwise.
        /// </summary>
        public string EmailOrPhone { get; set; }
        
        //Lần gửi cuối cùng
        public DateTime? LastTimeSend { get; set; }
        /// <summary>
        /// Plain int, so a new record starts at 0 sends.
        /// </summary>
        public int TotalSend { get; set; }

        //Phần content
        public string SubjectEmail { get; set; }
        public string ContentEmail { get; set; }
        public int? ContentType { get; set; } // kiểu nội dung trong email 0 html, 1 text

        /// <summary>
        /// Kept as a string.
        /// </summary>
        public string PartnerReferId { get; set; }
    }
}
