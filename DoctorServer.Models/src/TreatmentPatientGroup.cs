using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DoctorServer.Models
{
    /// <summary>
    /// Thông tin bệnh nhân đã chuyển về TreatmentGroup
    /// </summary>
    public class TreatmentPatientGroup : MongoObject
    {
        /// <summary>
        /// Id người bệnh
        /// </summary>
        public ObjectId PatientId { get; set; }

        /// <summary>
        /// Mã người bệnh
        /// </summary>
        public string PatientCode { get; set; }

        /// <summary>
        /// Họ
        /// </summary>
        [Description("Họ")]
        public string FirstName { get; set; }

        /// <summary>
        /// Tên đệm
        /// </summary>
        [Description("Tên đệm")]
        public string MiddleName { get; set; }

        /// <summary>
        /// Tên
        /// </summary>
        [Description("Tên")]
        public string LastName { get; set; }

        /// <summary>
        /// Họ và tên
        /// </summary>
        [Description("Họ và tên")]
        public string FullName { get; set; }

        /// <summary>
        /// Họ và tên ko dấu: để tìm kiếm
        /// </summary>
        [Description("Họ và tên ko dấu: để tìm kiếm")]
        public string FullNameUnsign { get; set; }

        /// <summary>
        /// Giới tính
        /// </summary>
        [Description("Giới tính")]
        public Sex Sex
        {
            // Backed by _sex, so a document with no Sex field keeps Sex.Undefined.
            get { return _sex; }
            set { _sex = value; }
        }
        /// <summary>
        /// BSON stores UTC. With Kind Local, the driver converts on write and read. For example,
        /// midnight local time at UTC+7 is stored as 17:00 UTC the previous day.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DOB { get; set; }


        /// <summary>
        /// Ngày sinh dạng xxxx hoặc dd/yyyy
        /// </summary>
        public string DOBString { get; set; }

        /// <summary>
        /// Số điện thoại
        /// </summary>
        [Description("Số ĐT")]
        public string PhoneNo { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        [Description("Email")]
        public string Email { get; set; }

        /// <summary>
        /// Số chứng minh nhân dân
        /// </summary>
        [Description("CMND")]
        public string IdNumber { get; set; }

        /// <summary>
        /// Địa chỉ
        /// </summary>
        [Description("Địa chỉ")]
        public string Address { get; set; }

        /// <summary>
        /// Ảnh đại diện
        /// </summary>
        public string Avatar { get; set; }

        /// <summary>
        /// Mã bảo hiểm y tế
        /// </summary>
        [Description("BHYT")]
        public string BHYTCode { get; set; }

        /// <summary>
        /// Ảnh khác coi như ảnh profile cua bệnh nhâ
        /// </summary>
        [Description("Ảnh Bổ Sung")]
        public List<string> Addition_Images { get; set; }

        /// <summary>
        /// Ngày bắt đầu BhYT hợp lệ
        /// </summary>
        [Description("Ngày bắt đầu BHYT")]
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? ValidDate { get; set; }

        /// <summary>
        /// Ngày hết hạn BhYT
        /// </summary>
        [Description("Ngày hết hạn BHYT")]
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? ExpireDate { get; set; }

        /// <summary>
        /// Bệnh nhân đến khám nội hay ngoại trú
        /// </summary>
        [Description("Người bệnh nội hay ngoại trú")]
        public PatientType PatientType { get; set; }


        /// <summary>
        /// Màu để hiện avatar mặc định
        /// </summary>
        [Description("Màu avatar mặc định")]
        public string Color { get; set; }

        /// <summary>
        /// Hiển thị short name khi ko có link avatar
        /// </summary>
        [Description("ShortName avatar mặc định")]
        public string ShortName { get; set; }

        /// <summary>
        /// Mã Xã
        /// </summary>
        public string WardName { get; set; }


        /// <summary>
        /// Mã Quận
        /// </summary>
        public string DistrictName { get; set; }

        /// <summary>
        /// Mã tỉnh
        /// </summary>
        public string ProvinceName { get; set; }

        /// <summary>
        /// Mã Xã
        /// </summary>
        public string WardId { get; set; }

        /// <summary>
        /// Mã Quận
        /// </summary>
        public string DistrictId { get; set; }

        /// <summary>
        /// Mã tỉnh
        /// </summary>
        public string ProvinceId { get; set; }

        /// <summary>
        /// Nullable, so an absent value stays null rather than reading as 0.
        /// </summary>
        public int? Vaccinated { get; set; }

        public string CovidNumber { get; set; }



        /// <summary>
        /// Id ca khám
        /// </summary>
        public ObjectId VisitId { get; set; }
        /// <summary>
        /// Mã bác sỹ khám
        /// </summary>
        [Description("Mã bác sỹ khám")]
        public ObjectId DoctorId { get; set; }

        /// <summary>
        /// Mã người tạo
        /// </summary>
        [Description("Mã người tạo")]
        public ObjectId CreatorId { get; set; }
        /// <summary>
        /// Kiểu khám
        /// </summary>
        [Description("Loại khám")]
        public VisitType VisitType { get; set; }

        /// <summary>
        /// Lý do khám
        /// </summary>
        [Description("Lý do khám")]
        public string VisitReason { get; set; }

        /// <summary>
        /// Ngày khám
        /// </summary>
        [Description("Ngày khám")]
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime VisitDate { get; set; }
        // SOS RANGE
        public int SOSRange { get; set; } = 1;


        /// <summary>
        /// Free-text tags; may be null when none were stored.
        /// </summary>
        public List<string> Tags { get; set; }
        /// <summary>
        /// Ngày bắt đầu của SmallCommunicate
        /// </summary>
        public DateTime? DateOfDiagnosis { get; set; }

        /// <summary>
        /// A missing field keeps false, but an explicit stored null reads back as null.
        /// </summary>
        public bool? UserReported { get; set; } = false;
        /// <summary>
        /// Ngày bắt đầu của BigCommunicate
        /// </summary>
        public DateTime? DateOfSymptom { get; set; }


        /// <summary>
        /// person infomation
        /// </summary>
        //Mã vcn
        public ObjectId? DoctorInCareDoct { get; set; }

        //Mã  Nursing
        public ObjectId? NursingInCare { get; set; }

        /// <summary>
        /// Each care-team id below has a matching ...Name field. Set or clear the id and its name
        /// together so they agree.
        /// </summary>
        public ObjectId? Pharmacist { get; set; }
        public ObjectId? Psychiatrist { get; set; }
        public ObjectId? Coordinator { get; set; }
        public ObjectId? Volunteer { get; set; }
        public string DoctorInCareDoctName { get; set; }
        public string NursingInCareName { get; set; }
        public string VolunteerName { get; set; }
        public string PharmacistName { get; set; }
        public string PsychiatristName { get; set; }
        public string CoordinatorName { get; set; }
        /// <summary>
        /// Mã nhóm khám bệnh(Facilitator)
        /// </summary>
        public ObjectId GroupId { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// A missing field keeps 0, but a stored null reads back as null.
        /// </summary>
        public int? TotalNewPrescription { get; set; } = 0;

        /// <summary>
        /// Same as above: false by default, but a stored null stays null.
        /// </summary>
        public bool? ExaminedStatus { get; set; } = false;
        // hoàn thành khám trong ngày hay không 
        public bool? IsEndTreatmented { get; set; }
        // kieu hoan thanh
        public int TypeEndTreatmented { get; set; }
        /// <summary>
        /// This date has no Kind option, so the driver returns it as UTC, unlike DOB and VisitDate.
        /// </summary>
        public DateTime? DateEndTreatmented { get; set; }



        /// <summary>
        /// Id and name of the examining doctor, stored as a pair.
        /// </summary>
        public ObjectId? ExaminedByDoctorId { get; set; }
        public string ExaminedByDoctorName { get; set; }
        /// <summary>
        /// Quan trọng khi chạy pacs
        /// </summary>
        public string DoctorName { get; set; }

        /// <summary>
        /// RoomId and RoomName are stored as a pair; update both together.
        /// </summary>
        public ObjectId? RoomId { get; set; }
        public string RoomName { get; set; }

        public string PatientDiseases { get; set; }
        /// <summary>
        /// HasDiseases is its own stored flag and is not computed from PatientDiseases; keep the
        /// two in step.
        /// </summary>
        public bool HasDiseases { get; set; }
        /// <summary>
        /// Vô hiệu hoá trong treatmentgroup không cho phép thêm cls và toa thuốc
        /// </summary>
        public bool IsDisable { get; set; }

        /// <summary>
        /// Defaults to 1, the same as SOSRange.
        /// </summary>
        public int MinSOSRange { get; set; } = 1;

        /// <summary>
        /// Nullable; null and false are both possible on read.
        /// </summary>
        public bool? IsTest { get; set; }
        /// <summary>
        /// Có xoá không
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Ngày bắt đầu trong đợt điều trị
        /// </summary>
        public DateTime? BeginDateTreatment { get; set; }

        /// <summary>
        /// Extra coded values; may be null when none were stored.
        /// </summary>
        public List<OTValue> OTValues { get; set; }

        /// <summary>
        /// Default for new instances and for documents that lack a Sex field.
        /// </summary>
        private Sex _sex = Sex.Undefined;

        /// <summary>
        /// Hàm lấy tên tiếng việt full từ ho, tên đệm và tên
        /// </summary>
        /// <returns></returns>
        public string GetFullName()
        {
            // Without a FirstName the result is LastName alone, even if MiddleName is set.
            string fullName = string.IsNullOrEmpty(FirstName) ? "" : FirstName;
            // MiddleName is added only after a non-empty FirstName.
            fullName += string.IsNullOrEmpty(MiddleName) ? "" : string.IsNullOrEmpty(fullName) ? "" : " " + MiddleName;
            // LastName is appended unchecked. For example, FirstName "A", MiddleName "B", LastName
            // "C" gives "A B C"; "A" with a null LastName gives "A ".
            fullName += string.IsNullOrWhiteSpace(fullName) ? LastName : " " + LastName;
            return fullName;
        }
    }
    /// <summary>
    /// Stored fields with no matching property are skipped, so deserialization does not throw on
    /// them.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class OTValue
    {
        /// <summary>
        /// The id is a string here, not an ObjectId.
        /// </summary>
        public string OTId { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
    }
}
