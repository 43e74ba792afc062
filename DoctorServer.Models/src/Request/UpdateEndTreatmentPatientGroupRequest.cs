/*
 * Marks a patient's treatment as ended or not, with an integer end type and an optional end date.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateEndTreatmentPatientGroupRequest
    {
        public string patientId { get; set; }
        public bool isEnd { get; set; }
        public int typeEnd { get; set; }
        public DateTime? dateEnd { get; set; }
    }
}
