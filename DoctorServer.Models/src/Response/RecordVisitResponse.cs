/*
 * [Serializable] record entry for a visit. It holds ids for the visit, a DPForm and the creating
 * doctor, a non-nullable CreatedDate, and name, source and description text.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class RecordVisitResponse
    {
        public string Id { get; set; }
        public string VisitId { get; set; }
        public string DPFormId { get; set; }

        /// <summary>
        /// Người tạo
        /// </summary>
        public string DoctorId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Name { get; set; }
        public string Source { get; set; }

        public string Des { get; set; }
    }
}
