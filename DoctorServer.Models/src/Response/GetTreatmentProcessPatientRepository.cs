/*
 * Links a patient record to a treatment process by id and name, with an active date and an int
 * NDate.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class GetTreatmentProcessPatientRepository
    {
        public string Id { get; set; }

        public string TreatmentProcessId { get; set; }

        public string TreatmentProcessName { get; set; }

        public DateTime ActiveDate { get; set; }

        public int NDate { get; set; }
    }
}
