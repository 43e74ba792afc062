/*
 * Saves a record tied to a patient, group and user rather than to a visit. It reuses
 * ObservationData from RecordSaveRequest for both current and recent values.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class RecordPPSaveRequest
    {
        public string patientId { get; set; }
        public string groupId { get; set; }
        public string userId { get; set; }
        public string formId { get; set; }
        public string formName { get; set; }
        public string source { get; set; }
        public List<ObservationData> observationDatas { get; set; }
        public List<ObservationData> observationRecentDatas { get; set; }
    }
}
