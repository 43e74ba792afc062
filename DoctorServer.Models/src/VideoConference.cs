using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    /// <summary>
    /// Video meeting tied to a visit and a group.
    /// </summary>
    public class VideoConference : MongoObject
    {
        // Ten phong hop
        public string Name { get; set; }
        // ten phong rut gon
        public string NameAlias { get; set; }
        // Mat khau phong hop
        public string Password { get; set; }

        public ObjectId VisitId { get; set; }
        // Nguoi khoi tao
        public ObjectId CreatorId { get; set; }
        // Danh sách mời
        public List<ObjectId> Participants { get; set; }
        /// <summary>
        /// StartDate and EndDate have no Kind option, so they read back as UTC.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool ReminderSet { get; set; }
        /// <summary>
        /// Read together with ReminderSet. For example, 15 means fifteen minutes before StartDate.
        /// </summary>
        public int ReminderMinutesBeforeStart { get; set; }
        public bool IsReminded { get; set; }
        /// <summary>
        /// Nullable; null when no patient account takes part.
        /// </summary>
        public ObjectId? PatientUserId { get; set; }
        /// <summary>
        /// Mã nhóm khám bệnh(Facilitator)
        /// </summary>
        public ObjectId GroupId { get; set; }
        /// <summary>
        /// True: Đang start, False: Đã dừng lại
        /// </summary>
        public bool IsStarted { get; set; }
    }
}
