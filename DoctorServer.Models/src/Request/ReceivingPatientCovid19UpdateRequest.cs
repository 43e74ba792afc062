/*
 * Request body for updating an existing receiving patient identified by Id. It repeats the
 * registration fields and adds status, sub-package, care dates, prescription and the staff
 * assigned to care, each as its own string field. Most value fields are nullable, so a partial
 * update can leave them null.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class ReceivingPatientCovid19UpdateRequest
    {
        /// <summary>
        /// Id of the record being updated; the other fields carry its new values.
        /// </summary>
        public string Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// FullNameUnsign travels alongside FullName, and nothing in this class derives one from
        /// the other.
        /// </summary>
        public string FullNameUnsign { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Address { get; set; }
        public string AddressType { get; set; }
        public string WithWhom { get; set; }
        public bool? PrivateRoom { get; set; }
        public string Phone { get; set; }
        public string EmergencyPhone { get; set; }
        public string HealthMeasuringDevice { get; set; }
        public string Allergic { get; set; }
        public string InternetType { get; set; }
        public string DeviceType { get; set; }
        public string AppName { get; set; }
        public bool? IsNewCustommer { get; set; }
        public string UtmSource { get; set; }
        public string MyDiseases { get; set; }
        public bool? LearnAboutCovid { get; set; }
        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfTestCovid { get; set; }
        public int? QuickTestCovidNew { get; set; }
        public int? PCRTestCovidNew { get; set; }
        public string Vaccinated { get; set; }
        public List<string> ListVaccinated { get; set; }
        /// <summary>
        /// ReceivingStatus is a non-nullable enum, so an omitted status binds to its zero member
        /// rather than null.
        /// </summary>
        public ReceivingStatus Status { get; set; }
        public string SubPackage { get; set; }
        public DateTime? DateOfDisease { get; set; }
        public DateTime? DateOfContactF1 { get; set; }
        public string RequestDesc { get; set; }
        public bool? IsF1 { get; set; }
        public DateTime? DateMeetF1 { get; set; }
        public string Prescription { get; set; }
        public string DoctorInCareDoct { get; set; }
        public string NursingInCare { get; set; }
        /// <summary>
        /// Volunteer and VolunteerName are independent strings; the class does not tie one to the
        /// other.
        /// </summary>
        public string Volunteer { get; set; }
        public string VolunteerName { get; set; }
        public string PharmacistInCare { get; set; }
        public string PsychologistInCare { get; set; }
        public string CoordinatorInCare { get; set; }
        public bool? IsForYou { get; set; }
        /// <summary>
        /// Sex is a non-nullable enum here too, so leaving it out yields the zero member.
        /// </summary>
        public Sex Sex { get; set; }
        public string AppOther { get; set; }
        public bool? HaveAllergies { get; set; }
        public bool? HaveCovidNumber { get; set; }
        public string CovidNumber { get; set; }
        public string GroupId { get; set; }
        public DateTime? DateOfVaccinatedNew { get; set; }
        public float? Height { get; set; }
        public float? Weight { get; set; }
        public string WardName { get; set; }
        public string DistrictName { get; set; }
        public string ProvinceName { get; set; }
        public string WardId { get; set; }
        public string DistrictId { get; set; }
        public string ProvinceId { get; set; }
        /// <summary>
        /// ReceiveType is nullable here but a plain int in the registration request, so an update
        /// can omit it and leave it null.
        /// </summary>
        public int? ReceiveType { get; set; }
        /// <summary>
        /// Verified stays a plain bool, so an update that omits it binds false.
        /// </summary>
        public bool Verified { get; set; }
        /// <summary>
        /// BeginDateTreatment appears only in the update request, not in registration.
        /// </summary>
        public DateTime? BeginDateTreatment { get; set; }
    }
}
