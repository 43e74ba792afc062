using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    /// <summary>
    /// Links one patient to one treatment plan, within a group.
    /// </summary>
    public class TreatmentProcessPatient:MongoObject
    {
        public ObjectId PatientId { get; set; }
        /// <summary>
        /// The plan name is copied beside this id; set both together.
        /// </summary>
        public ObjectId TreatmentProcessId { get; set; }
        public string TreatmentProcessName { get; set; }
        public ObjectId CreatorId { get; set; }
        public string CreatorName { get; set; }
        //Mã nhóm b.nhâ thuoc ve
        public ObjectId GroupId { get; set; }
        //điều trị xong chưa. Sẽ có bệnh nhân điều trị xong nhưng chưa xong đợt điều trị
        public bool? IsEndTreatmented { get; set; }
        //Ngày áp dụng cho đợt điều trị
        public DateTime ActiveDate { get; set; }
        //Logs
        public List<ProcessLog> Logs { get; set; }
        /// <summary>
        /// Lists here, while ClinicalInfoForm holds a single id of each kind.
        /// </summary>
        public List<ObjectId> ClinicalFormWeb { get; set; }
        public List<ObjectId> ClinicalFormMobile { get; set; }



    }
    /// <summary>
    /// One change entry; ReferId points to the changed item.
    /// </summary>
    public class ProcessLog
    {
        public ObjectId ReferId { get; set; }
        /// <summary>
        /// Reads back as UTC.
        /// </summary>
        public DateTime DateModified { get; set; }
        public string ModifiedBy { get; set; }
        public string Content { get; set; }
    }
}
