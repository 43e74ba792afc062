using System;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    /// <summary>
    /// Links a doctor to a visit within a group, with a sharing type, state and expiry.
    /// </summary>
    public class DoctorVisit : MongoObject
    {
        public ObjectId DoctorId { get; set; }
        public ObjectId VisitId { get; set; }
        public ObjectId GroupId { get; set; }
        public DoctorVisitType Type { get; set; }
        public DoctorVisitState State { get; set; }

        /// <summary>
        /// ExpireDate can be null, so readers must handle a missing date.
        /// </summary>
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        ///  Thoi gian hieu luc     -1 : vo han
        /// </summary>
        public int ExpireTime { get; set; }

        public string LinkShare { get; set; }

        /// <summary>
        /// Hoat dong
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// muc chia se cua case
        /// </summary>
        public int ShareLevel { get; set; } = 0;
    }
}
