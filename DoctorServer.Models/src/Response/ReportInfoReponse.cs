/*
 * Report count shapes. ReportInfoReponse has no members, and ReportCurrentInfoReponse holds
 * current totals of patients and of staff by role. ReportContinuousInfoReponse holds patient
 * counts for one date, and ReportSosRangeInfo holds four sos counters.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class ReportInfoReponse
    {
    }

    public class ReportCurrentInfoReponse
    {
        public int totalPatient { get; set; }
        public int totalBeingTreatedPatient { get; set; }
        public int totalEndOfTreatmentPatient { get; set; }
        public int totalCoordinator { get; set; }
        public int totalDoctor { get; set; }
        public int totalNurse { get; set; }
        public int totalPharmacist { get; set; }
        public int totalPsychiatrist { get; set; }

    }

    public class ReportContinuousInfoReponse
    {
        /// <summary>
        /// date is not nullable, and every count is an int that reads 0 when unset.
        /// </summary>
        public DateTime date { get; set; }
        public int beingTreatedPatient { get; set; }
        public int newPatient { get; set; }
        public int waitingPatient { get; set; }
        public int endOfTreatmentPatient0 { get; set; }
        public int endOfTreatmentPatient1 { get; set; }
        public int endOfTreatmentPatient2 { get; set; }
    }

    public class ReportSosRangeInfo
    {
        /// <summary>
        /// Four independent int counters, 0 by default.
        /// </summary>
        public int sos1 { get; set; }
        public int sos2 { get; set; }
        public int sos3 { get; set; }
        public int sos4 { get; set; }
    }
}
