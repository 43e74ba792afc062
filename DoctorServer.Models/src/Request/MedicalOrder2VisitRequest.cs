/*
 * Attaches a medical order to a visit, with a name, a description, an executor id and an optional
 * execution date.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class MedicalOrder2VisitRequest
    {
        public string MedicalOrderId { get; set; }
        public string VisitId { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string ExecutorId { get; set; }
        public DateTime? ExecuteDate { get; set; }
    }
}
