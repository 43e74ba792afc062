/*
 * Describes one Covid-19 patient intake record. It holds contact and address details, the living
 * situation, devices and apps, test and vaccination history, care-team assignments, the review
 * outcome and a nested FirstRecordCovid19Response. Most yes-or-no answers are bool? and most dates
 * are DateTime?, so null marks an answer not given, as distinct from false or a real date.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Response
{
    public class ReceivingPatientCovid19Response
    {
        public string Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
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
        /// <summary>
        /// UtmSource and utm_source further down are separate properties. Each is serialized under
        /// its own name, and neither is copied to the other here.
        /// </summary>
        public string UtmSource { get; set; }
        public string MyDiseases { get; set; }
        public bool? LearnAboutCovid { get; set; }
        public DateTime? DateOfDiagnosis { get; set; }
        /// <summary>
        /// Nullable ints, null when no test result was supplied; their codes are not defined here.
        /// </summary>
        public int? QuickTestCovidNew { get; set; }
        public int? PCRTestCovidNew { get; set; }
        public DateTime? DateOfTestCovid { get; set; }
        /// <summary>
        /// Vaccinated is a single string, while ListVaccinated holds a list; the two are set
        /// independently.
        /// </summary>
        public string Vaccinated { get; set; }
        public List<string> ListVaccinated { get; set; }
        /// <summary>
        /// Status and DateCreated are not nullable, so when never assigned they read as 0 and
        /// DateTime.MinValue.
        /// </summary>
        public int Status { get; set; }
        public string SubPackage { get; set; }
        public DateTime? DateOfDisease { get; set; }
        public DateTime? DateOfContactF1 { get; set; }
        public string RequestDesc { get; set; }
        public DateTime DateCreated { get; set; }
        public bool? IsF1 { get; set; }
        public DateTime? DateMeetF1 { get; set; }
        public string Prescription { get; set; }
        public string DoctorInCareDoct { get; set; }
        public string NursingInCare { get; set; }
        public string Volunteer { get; set; }
        public string VolunteerName { get; set; }
        public string PharmacistInCare { get; set; }
        public string PsychologistInCare { get; set; }
        public string CoordinatorInCare { get; set; }
        public bool? IsForYou { get; set; }
        /// <summary>
        /// Has no initializer, unlike PatientResponse where Sex starts as Sex.Undefined, so it
        /// holds the enum's zero value until set.
        /// </summary>
        public Sex Sex { get; set; }
        public string AppOther { get; set; }
        public bool? HaveAllergies { get; set; }
        public bool? HaveCovidNumber { get; set; }
        public string CovidNumber { get; set; }
        public string ReasonDenied { get; set; }
        public DateTime? DateOfVaccinatedNew { get; set; }
        public float? Height { get; set; }
        public float? Weight { get; set; }
        public string utm_source { get; set; }
        /// <summary>
        /// Each place level has both a name and an id, filled independently.
        /// </summary>
        public string WardName { get; set; }
        public string DistrictName { get; set; }
        public string ProvinceName { get; set; }
        public string WardId { get; set; }
        public string DistrictId { get; set; }
        public string ProvinceId { get; set; }
        public int? ReceiveType { get; set; }
        public bool Verified { get; set; }
        public FirstRecordCovid19Response FirstRecordCovid19 { get; set; }
    }
}
