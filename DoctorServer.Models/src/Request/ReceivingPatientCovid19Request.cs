/*
 * Request body for a patient registering for Covid-19 reception. It covers identity, contact,
 * living arrangement, devices, health history, testing, vaccination, IsF1 and DateMeetF1, and
 * address. Nullable booleans and dates let the form leave a question unanswered, which stays
 * distinct from false or a default date.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class ReceivingPatientCovid19Request
    {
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
        /// UtmSource and utm_source bind as two separate properties; a client may fill either, and
        /// this class does not merge them.
        /// </summary>
        public string UtmSource { get; set; }
        public float? Height { get; set; }
        public float? Weight { get; set; }
        public string MyDiseases { get; set; }
        public bool? LearnAboutCovid { get; set; }
        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfTestCovid { get; set; }
        public string Vaccinated { get; set; }
        public List<string> ListVaccinated { get; set; }
        public DateTime? DateOfVaccinatedNew { get; set; }
        public int? QuickTestCovidNew { get; set; }
        public int? PCRTestCovidNew { get; set; }
        public bool? IsF1 { get; set; }
        public DateTime? DateMeetF1 { get; set; }
        public bool? IsForYou { get; set; }
        /// <summary>
        /// Sex is a non-nullable enum, so an omitted value takes the enum's zero member.
        /// </summary>
        public Sex Sex { get; set; }
        public string AppOther { get; set; }
        public bool? HaveAllergies { get; set; }
        public bool? HaveCovidNumber { get; set; }
        public string CovidNumber { get; set; }
        /// <summary>
        /// GroupId, FamilyMemberId and UserId are plain strings; no format is checked here.
        /// </summary>
        public string GroupId { get; set; }
        public string FamilyMemberId { get; set; }
        public string utm_source { get; set; }
        public string UserId { get; set; }
        public string WardName { get; set; }
        public string DistrictName { get; set; }
        public string ProvinceName { get; set; }
        /// <summary>
        /// Address levels arrive both as names and as ids, kept in separate fields.
        /// </summary>
        public string WardId { get; set; }
        public string DistrictId { get; set; }
        public string ProvinceId { get; set; }
        /// <summary>
        /// ReceiveType and Verified are not nullable, unlike most fields above, so an absent value
        /// arrives as 0 and false rather than null.
        /// </summary>
        public int ReceiveType { get; set; }
        public bool Verified { get; set; }
    }
}
