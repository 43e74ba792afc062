/*
 * Patient record mapped to MongoDB. It keeps name parts next to a stored FullName and
 * FullNameUnsign, plus demographic, address and insurance fields, ObjectId links to doctors and
 * groups, and nested history and extended-info objects. Sex and ActiveStatus use initialised
 * backing fields, so a new Patient reports Undefined before anything is assigned. FileInfo,
 * MedicalHistory, VaccineHistory and ExtentedInfo are plain embedded classes with no Id property;
 * MedicalHistory and VaccineHistory share one shape of update date, note and updating user.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DoctorServer.Models
{
    public class Patient : MongoObject
    {
        public ObjectId UserId { get; set; }
        [Description("Họ")]
        public string FirstName { get; set; }
        [Description("Tên đệm")]
        public string MiddleName { get; set; }
        [Description("Tên")]
        public string LastName { get; set; }
        [Description("Họ và tên")]
        public string FullName { get; set; }
        [Description("Họ và tên ko dấu: để tìm kiếm")]
        public string FullNameUnsign { get; set; }
        /// <summary>
        /// Initialised to Sex.Undefined, so a Patient built in code, or read from a document that
        /// lacks this element, reports Undefined.
        /// </summary>
        private DoctorServer.Models.Utility.Sex _sex = DoctorServer.Models.Utility.Sex.Undefined;
        [Description("Giới tính")]
        public DoctorServer.Models.Utility.Sex Sex
        {
            get { return _sex; }
            set { _sex = value; }
        }
        /// <summary>
        /// The driver stores this value as UTC and converts it to the server's local time when
        /// reading, so the same document can show different clock values on servers in different
        /// time zones.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DOB { get; set; }
        /// <summary>
        /// Kept next to DOB as text; nothing in this class keeps the two in step, so either can be
        /// set without the other.
        /// </summary>
        public string DOBString { get; set; }
        [Description("Mã")]
        public string Code { get; set; }
        //Mã referral khi import người bệnh từ bên ngoài.
        public string ReferenceCode { get; set; }
        public string HisCode { get; set; }
        [Description("Số ĐT")]
        public string PhoneNo { get; set; }
        [Description("Email")]
        public string Email { get; set; }
        [Description("CMND")]
        public string IdNumber { get; set; }
        [Description("Địa chỉ chi tiết")]
        public string Address { get; set; }
        public string Avatar { get; set; }
        public string WardName { get; set; }
        public string DistrictName { get; set; }
        public string ProvinceName { get; set; }
        [Description("Tỉnh thành")]
        public string ProvinceId { get; set; }
        public string DistrictId { get; set; }
        public string WardId { get; set; }
        [Description("BHYT")]
        public string BHYTCode { get; set; }
        public string Addition_Name { get; set; }
        public string Addition_Relative { get; set; }
        public string Addition_Phone { get; set; }
        public string Addition_Email { get; set; }
        /// <summary>
        /// Stays null unless it is assigned or present in the stored document, so readers must
        /// allow for a null list as well as an empty one.
        /// </summary>
        [Description("Ảnh Bổ Sung")]
        public List<string> Addition_Images { get; set; }
        /// <summary>
        /// ValidDate and ExpireDate use the same local-kind storage as DOB. Both are nullable, so a
        /// patient can have a BHYTCode with no dates.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        [Description("Ngày bắt đầu BHYT")]
        public DateTime? ValidDate { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        [Description("Ngày hết hạn BHYT")]
        public DateTime? ExpireDate { get; set; }
        [Description("Người bệnh nội hay ngoại trú")]
        public DoctorServer.Models.Utility.PatientType PatientType { get; set; }
        [Description("Màu avatar mặc định")]
        public string Color { get; set; }
        [Description("ShortName avatar mặc định")]
        public string ShortName { get; set; }

        /// <summary>
        /// Returns FullName as stored, or the literal "N/A" when it is null or empty. It never
        /// builds a name from FirstName, MiddleName and LastName, so a patient with an empty
        /// FullName and a LastName set still yields "N/A".
        /// </summary>
        public string GetFullName()
        {
            string name = "";
            if (!string.IsNullOrEmpty(this.FullName))
            {
                name = this.FullName;
            }
            else
            {
                name = "N/A";
            }
            return name;
        }
        /// <summary>
        /// Backing field for ActiveStatus, so a new or partly stored Patient reports
        /// AccountStatus.Undefined until a status is set.
        /// </summary>
        [Description("Người bệnh kích hoạt chưa")]
        private AccountStatus _status = AccountStatus.Undefined;
        public AccountStatus ActiveStatus
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
        /// <summary>
        /// ActiveExpireDate has no Local kind option, so unlike DOB the driver reads it back as
        /// UTC.
        /// </summary>
        public string ActiveCode { get; set; }
        public DateTime? ActiveExpireDate { get; set; }
        /// <summary>
        /// Structured history object. ExtentedInfo also has string MedicalHistory and
        /// VaccineHistory fields, and these are separate stored values that nothing here keeps in
        /// step.
        /// </summary>
        [Description("Bệnh sử")]
        public MedicalHistory MedicalHistory { get; set; }
        [Description("Bệnh sử vaccin dị ứng")]
        public VaccineHistory VaccineHistory { get; set; }
        /// <summary>
        /// MainDoctor and PresenterDoctor are non-nullable ObjectIds, so absence cannot be stored
        /// as null.
        /// </summary>
        [Description("Bác sỹ chính")]
        public ObjectId MainDoctor { get; set; }
        [Description("Bác sỹ giới thiệu")]
        public ObjectId PresenterDoctor { get; set; }
        /// <summary>
        /// IsDeleted and IsTest are nullable and have three states: a stored document may hold
        /// true, false or no value, and null is not the same as false.
        /// </summary>
        public bool? IsDeleted { get; set; }
        public bool? IsTest { get; set; }
        public string AutoGenUsername { get; set; }
        public string AutoGenPassword { get; set; }
        /// <summary>
        /// Stays null until it is assigned or read from a document that contains it.
        /// </summary>
        public ExtentedInfo ExtentedInfo { get; set; }       
        public ObjectId GroupId { get; set; }
        public ObjectId DataAccessGroupId { get; set; }
    }

    /// <summary>
    /// Declared in DoctorServer.Models, so code that imports both this namespace and System.IO must
    /// qualify FileInfo to avoid an ambiguous reference.
    /// </summary>
    public class FileInfo
    {
        public DateTime DateUpdate { get; set; }
        public string Note { get; set; }
        public string Url { get; set; }
        public ObjectId UserId { get; set; }
    }
    public class MedicalHistory
    {
        //Tình trạng sức khỏe, bệnh tật liên quan
        public DateTime DateUpdate { get; set; }
        public string Note { get; set; }
        public ObjectId UserId { get; set; } //update_by
    }
    public class VaccineHistory
    {
        //Tình trang tiêm vaccine, tiền sử dị ứng
        public DateTime DateUpdate { get; set; }
        public string Note { get; set; }
        public ObjectId UserId { get; set; } //update_by
    }

    /// <summary>
    /// Embedded profile details. Most fields are strings, while MaritalStatus and Income are
    /// nullable value types and GuardianSex is a nullable int.
    /// </summary>
    public class ExtentedInfo
    {
        public MaritalStatus? MaritalStatus { get; set; }
        public string UserDefined { get; set; }
        public string OtherPhoneNo { get; set; }
        public string EmergencyContactPerson { get; set; }
        public string EmergencyContactPhone { get; set; }
        public string SourceInfo { get; set; }
        public bool AllowPhone { get; set; }
        public bool AllowEmail { get; set; }        
        public bool UsePatientPortal { get; set; }
        public string TreatedHospital { get; set; }
        public string VaccineHistory { get; set; }
        public string MedicalHistory { get; set; }
        public string Occupation { get; set; }
        public string Position { get; set; }
        public string EmployerName { get; set; }
        public string EmployerAddress { get; set; }
        public string Ethnicity { get; set; }
        public string Religion { get; set; }
        public string Language { get; set; }
        public Income? Income { get; set; }
        public string GuardianName { get; set; }
        public string Relationship { get; set; }
        public string GuardianYob { get; set; }
        /// <summary>
        /// A plain int? that is not tied to the Sex enum used on Patient.
        /// </summary>
        public int? GuardianSex { get; set; }
        public string GuardianAddress { get; set; }
        public string GuardianPhone { get; set; }
        public string GuardianEmail { get; set; }
        public DateTime? DeadTime { get; set; }
        public string DeadReason { get; set; }
        public string Habit { get; set; }
    }
}
