/*
 * Links a patient to a treatment process within a group, using string ids, the process name and a
 * non-nullable ActiveDate.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class TreatmentProcessPatientRequest
    {
        public string Id { get; set; }
        public string PatientId { get; set; }
        public string TreatmentProcessId { get; set; }
        public string TreatmentProcessName { get; set; }
        public string GroupId { get; set; }
        public DateTime ActiveDate { get; set; }
    }
}
