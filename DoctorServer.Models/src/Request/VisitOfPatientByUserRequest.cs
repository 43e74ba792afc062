/*
 * Pages through one patient's visits using Take and Skip counts.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class VisitOfPatientByUserRequest
    {
        public string PatientId { get; set; }
        public int Take { get; set; }
        public int Skip { get; set; }
    }
}
