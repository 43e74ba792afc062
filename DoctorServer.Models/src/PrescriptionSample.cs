/*
 * Reusable prescription template owned by a group and a creator. Its lines are
 * MedicationPrescriptionSampleDetail entries, which hold medication data but none of the status,
 * priority or authoring fields of a real prescription line.
 */
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    public class PrescriptionSample : MongoObject
    {
        public string Title { get; set; }
        public ObjectId GroupId { get; set; }
        public ObjectId CreatorId { get; set; }
        public string CreatorName { get; set; }
        public string DoctorComment { get; set; }
        public List<MedicationPrescriptionSampleDetail> MedicationRequests { get; set; }
        /// <summary>
        /// 1 for a usable template, -1 once removed.
        /// </summary>
        public int Status { get; set; }
        public int PrescriptionType { get; set; }
        public int PrintType { get; set; }
        public string MedicationGroup { get; set; }
    }

}
