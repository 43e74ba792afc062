/*
 * Notification about a patient, tied to group, visit and patient ids. The fields before the
 * new-fields marker hold actor, target, old and new values and a status; the fields after it hold
 * the module and the received and viewed flags.
 */
using DoctorServer.Models.Request;
using System;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class PatientNotification : MongoObject
    {
        public ObjectId GroupId { get; set; }
        public ObjectId VisitId { get; set; }
        public ObjectId PatientId { get; set; }
        // OLD
        public ObjectId ActorId { get; set; }
        public ObjectId ToPatientId { get; set; }
        /// <summary>
        /// OldValue and NewValue are typed object, so they accept a value of any type.
        /// </summary>
        public object OldValue { get; set; }
        public object NewValue { get; set; }
        public PatientNotifAction Action { get; set; }
        public int Status { get; set; }//0: Đã gửi - 1: Đã đọc - 2: Đã thanh toán
        public string DisplayLog { get; set; }
        public string ImageLog { get; set; }
        // new fields
        public LogModule Module { get; set; }
        public Boolean Received { get; set; }
        public Boolean Viewed { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ViewedDate { get; set; }
    }
}
