/*
 * One export row for a registration record. Most fields are nullable, so null marks an answer that
 * was not given, while IsTest and STT are plain values that default to false and 0. Dates stay as
 * DateTime? rather than strings, unlike the other export rows.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class ExportRegCovidPatient
    {
        public int STT { get; set; } = 0;
        public string FullName { get; set; }
        public string Email { get; set; }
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
        public bool? TestCovid { get; set; }
        /// <summary>
        /// QuickTestCovid and PCRTestCovid are bool?, while QuickTestCovidNew and PCRTestCovidNew
        /// are separate int? properties. Nothing here derives one pair from the other.
        /// </summary>
        public bool? QuickTestCovid { get; set; }
        public bool? PCRTestCovid { get; set; }
        public int? QuickTestCovidNew { get; set; }
        public int? PCRTestCovidNew { get; set; }
        public DateTime? DateOfTestCovid { get; set; }
        public string Vaccinated { get; set; }
        public string SubPackage { get; set; }
        public DateTime? DateOfDisease { get; set; }
        public DateTime? DateOfContactF1 { get; set; }
        public string RequestDesc { get; set; }
        public string Prescription { get; set; }
        public bool? IsF1 { get; set; }
        public bool? IsForYou { get; set; }
        public DateTime? DateMeetF1 { get; set; }
        public string ModifiedByUserName { get; set; }
        public string Sex { get; set; }
        public string AppOther { get; set; }
        public bool? HaveAllergies { get; set; }
        public bool? HaveCovidNumber { get; set; }
        public string CovidNumber { get; set; }
        public string ReasonDenied { get; set; }
        /// <summary>
        /// utm_source is a property apart from UtmSource above, and each one is set and serialized
        /// on its own.
        /// </summary>
        public string utm_source { get; set; }
        public DateTime? DateOfVaccinatedNew { get; set; }
        /// <summary>
        /// Height and Weight are float?, so an unmeasured value stays null instead of 0.
        /// </summary>
        public float? Height { get; set; }
        public float? Weight { get; set; }
        /// <summary>
        /// IsTest is non-nullable, so an unset value exports as false.
        /// </summary>
        public bool IsTest { get; set; }
        public DateTime? ReceivedDate{ get; set; }
        public DateTime? DeniedDate { get; set; }
    }
}
