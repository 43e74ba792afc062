/*
 * Filters prescriptions by patient, medication, creator, group, status and a From–To range, and
 * pages the results with Page and PageSize. From and To are not nullable, so omitted dates stay
 * DateTime.MinValue.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class FilterPrescriptionRequest
    {
        public string patientName { get; set; }
        public string medicationName { get; set; }
        public string creatorId { get; set; }
        public string groupId { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int status { get; set; }

    }
}
