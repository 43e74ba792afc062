/*
 * A stored MongoObject record that ties a treatment process, a clinical info form and a patient
 * together by their ids.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System;

namespace DoctorServer.Models
{
    public class TreatmentProcessReminderHistory:MongoObject
    {
        public ObjectId TreatmentProcessId { get; set; }
        public ObjectId ClinicalInfoFormId { get; set; }
        public ObjectId PatientId { get; set; }
        /// <summary>
        /// This is not nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateSendNotify { get; set; }
    }

}
