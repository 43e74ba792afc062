/*
 * Carries the patient details a doctor enters to register a receiving patient: identity, contact,
 * body measures, diseases, vaccination and testing dates, and address. Every value-type field is
 * nullable, so an omitted date or measurement stays null instead of taking a default.
 */
using DoctorServer.Models.Request;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class ReceivingPatientCovid19ForDoctorRequest
    {
        public string FullName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string EmergencyPhone { get; set; }
        public float? Height { get; set; }
        public float? Weight { get; set; }
        public string MyDiseases { get; set; }
        public string Vaccinated { get; set; }
        public List<string> ListVaccinated { get; set; }
        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfTestCovid { get; set; }
        public List<string> TrieuChungNang { get; set; }
        public string GroupId { get; set; }
        /// <summary>
        /// Each address level comes both as a display name and as an id; they are separate fields,
        /// and nothing here keeps them in step.
        /// </summary>
        public string WardName { get; set; }
        public string DistrictName { get; set; }
        public string ProvinceName { get; set; }
        public string WardId { get; set; }
        public string DistrictId { get; set; }
        public string ProvinceId { get; set; }
    }
}
