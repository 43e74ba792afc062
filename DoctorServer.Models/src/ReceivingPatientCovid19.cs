/*
 * Intake record for a patient received into care. It holds identity and contact data, the home and
 * device situation, answers on disease, tests and vaccination, and ObjectId references to the care
 * team. Links to group, user, family member and patient are nullable ObjectIds, while the
 * care-team references are not. Date fields with the Local kind option are read back in local
 * time; the others are read back as UTC, the driver's default.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    public class ReceivingPatientCovid19 : MongoObject
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string FullNameUnsign { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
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
        public bool HasDiseases { get; set; }
        public bool? LearnAboutCovid { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DateOfDiagnosis { get; set; }
        /// <summary>
        /// The nullable bools can only record yes, no or nothing. The int fields below add a
        /// separate value for not tested, as listed in their comments.
        /// </summary>
        public Boolean? TestCovid { get; set; } // Co duong tinh voi Covid ko tra Y/N
        public Boolean? QuickTestCovid { get; set; } // Co duong tinh voi Covid ko tra Y/N
        public Boolean? PCRTestCovid { get; set; } // Co duong tinh voi Covid ko tra Y/N
        public int? QuickTestCovidNew { get; set; } // 0: khong duong tinh, 1: duong tinh, 2: khong kiem tra 
        public int? PCRTestCovidNew { get; set; } // 0: khong duong tinh, 1: duong tinh, 2: khong kiem tra
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DateOfTestCovid { get; set; }
        /// <summary>
        /// Both fields are stored, and nothing in this class derives one from the other.
        /// </summary>
        public string Vaccinated { get; set; } // Chỉ chọn một trong 4 cẩu trả lời --> sử dụng để filter
        public List<string> ListVaccinated { get; set; } // Cho phép chọn nhiều cẩu
        public string SubPackage { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DateOfDisease { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DateOfContactF1 { get; set; }
        public string RequestDesc { get; set; }
        public string Prescription { get; set; }
        /// <summary>
        /// The care-team references are non-nullable ObjectIds, so an unassigned role cannot be
        /// stored as null.
        /// </summary>
        public ObjectId DoctorInCareDoct { get; set; }
        public ObjectId NursingInCare { get; set; }
        public ObjectId Volunteer { get; set; }
        public string VolunteerName { get; set; }
        public ObjectId PharmacistInCare { get; set; }
        public ObjectId PsychologistInCare { get; set; }
        public ObjectId CoordinatorInCare { get; set; }
        public bool? IsF1 { get; set; }
        public bool? IsForYou { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DateMeetF1 { get; set; }
        /// <summary>
        /// Staus is an int status code; this class does not define its values.
        /// </summary>
        public int Staus { get; set; }
        public ObjectId ModifiedBy { get; set; }
        public string ModifiedByUserName { get; set; }

        public Utility.Sex Sex { get; set; }
        public string AppOther { get; set; }
        public bool? HaveAllergies { get; set; }
        public bool? HaveCovidNumber { get; set; }
        public string CovidNumber { get; set; }
        public string ReasonDenied { get; set; }

        /// <summary>
        /// Nullable, unlike the care-team ids, so a record can exist without a group, user, family
        /// member or patient link.
        /// </summary>
        public ObjectId? GroupId { get; set; }
        public ObjectId? UserId { get; set; }
        public ObjectId? FamilyMemberId { get; set; }
        public string RelationShip { get; set; }
        public string OwnerName { get; set; }
        /// <summary>
        /// A separate property from UtmSource that maps to its own element, so the two can hold
        /// different values.
        /// </summary>
        public string utm_source { get; set; }
        /// <summary>
        /// DateOfVaccinatedNew, ReceivedDate, DeniedDate and BeginDateTreatment have no Local kind
        /// option, so unlike DateOfBirth they come back as UTC.
        /// </summary>
        public DateTime? DateOfVaccinatedNew { get; set; }        
        public float? Height { get; set; }        
        public float? Weight { get; set; }        
        public ObjectId? PatientId { get; set; }        
        /// <summary>
        /// A plain bool here, whereas Patient.IsTest is nullable.
        /// </summary>
        public bool IsTest { get; set; }
        public DateTime? ReceivedDate { get; set; }
        public DateTime? DeniedDate { get; set; }
        public string WardName { get; set; }
        public string DistrictName { get; set; }
        public string ProvinceName { get; set; }
        public string WardId { get; set; }
        public string DistrictId { get; set; }
        public string ProvinceId { get; set; }
        public int? ReceiveType { get; set; }// 0 - Duoc nhan voi tu cach hoan tat ho so, 1 - duoc them vao voi tu cach nguoi chua
        public bool Verified { get; set; } // Đã xác thực
        public DateTime? BeginDateTreatment { get; set; } // Ngày bắt đầu điều trị


    }
}
