/*
 * Links a patient to a treatment process and gives the process name, its activation date and its
 * log entries.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class TreatmentProcessPatientResponse
    {
        public string Id { get; set; }
        public string PatientId { get; set; }
        public string TreatmentProcessId { get; set; }
        public string TreatmentProcessName { get; set; }
        public DateTime ActiveDate { get; set; }
        public List<ProcessLog> Logs { get; set; }
        public int NDate { get; set; } // Số ngày đã gán quy trình
    }
}
