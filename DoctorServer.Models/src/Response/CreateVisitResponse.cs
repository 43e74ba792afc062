/*
 * Returns the result of creating a visit: the visit and patient ids, linked clinical visit and
 * extra items, a nullable service price that is null when unset, and a test sample id.
 */
using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class CreateVisitResponse
    {
        public string Id { get; set; }

        public string PatientId { get; set; }

        public string PatientName { get; set; }

        public List<BaseResponse> ClinicalVisits { get; set; }

        public List<BaseResponse> VisitExtras { get; set; }

        public decimal? ServicePrice { get; set; }

        public string TestSampleId { get; set; }
    }
}
