/*
 * Carries a free-text note for the patient named by patientId.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateMedicalHistoryRequest
    {
        public string note { get; set; }
        public string patientId { get; set; }

    }
}
