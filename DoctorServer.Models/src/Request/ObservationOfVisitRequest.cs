/*
 * Serializable lookup of observations for a visit and a patient, narrowed to one integer category.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class ObservationOfVisitRequest
    {
        public string VisitId { get; set; }

        public string PatientId { get; set; }

        public int ObservationCategory { get; set; }
    }

}
