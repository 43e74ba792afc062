/*
 * Updates a visit's core details: its date, doctor, diagnosis and symptom dates, care-team members
 * held as strings, and a covid group flag. Only VisitId is required.
 */
using System;
using Microsoft.AspNetCore.Http;
using DoctorServer.Models.Utility;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class VisitInfoCoreRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        public DateTime VisitDate { get; set; }
        public string DoctorId { get; set; }
        /// <summary>
        /// DateOfDiagnosis and DateOfSymptom are nullable, while VisitDate is not and binds to
        /// default(DateTime) when it is omitted.
        /// </summary>
        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfSymptom { get; set; }
        public string DoctorInCareDoct { get; set; }
        public string NursingInCare { get; set; }
        public string Pharmacist { get; set; }
        public string Psychiatrist { get; set; }
        public string Coordinator { get; set; }
        public bool IsCovidGroup { get; set; }
        public string Volunteer { get; set; }
    }
}
