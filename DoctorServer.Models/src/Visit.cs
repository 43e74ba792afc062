/*
 * Defines the stored visit record and the documents nested inside it. Visit inherits MongoObject.
 * Patient details (name, sex, code, birth data, phone, address) sit directly on it next to the
 * ObjectId references to patient, group, doctor, creator and room. It also holds lists of images,
 * PDFs, diseases, documents and logs. Nested types such as VisitImage, VisitPdf and VisitDocument
 * carry their own creator and modifier stamps. Most of their dates are mapped with
 * DateTimeKind.Local, while DOB uses Utc. VisitExtension labels a VisitType the same way
 * UsersExtension labels the other enums.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DoctorServer.Models
{
    public class Visit : MongoObject
    {
        /// <summary>
        /// Sets ExaminedStatus to false so a new visit starts as not examined rather than null.
        /// Every other member keeps its default, so Images, Diseases, Logs and the other lists stay
        /// null until assigned.
        /// </summary>
        public Visit()
        {
            ExaminedStatus = false;
        }

        [Description("Mã người bệnh")]
        public ObjectId PatientId { get; set; }
        [Description("Tên người bệnh")]
        public string PatientName { get; set; }
        [Description("Tên người bệnh không dấu")]
        public string PatientUnsignedName { get; set; }
        [Description("Giới tính người bệnh")]
        public Sex PatientSex { get; set; }
        /// <summary>
        /// Has the same Description text as PatientId, but holds the patient's code as a string,
        /// not the ObjectId.
        /// </summary>
        [Description("Mã người bệnh")]
        public string PatientCode { get; set; }
        [Description("CMND")]
        public string IDNumber { get; set; }
        /// <summary>
        /// Year of birth as an int, 0 when unset. DOB is nullable and holds the full date when one
        /// is set.
        /// </summary>
        [Description("Ngày sinh người bệnh")]
        public int YOB { get; set; }
        /// <summary>
        /// Stored as UTC and read back with Kind Utc. VisitDate and the other dates in this file
        /// use Local instead.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Utc)]
        public DateTime? DOB { get; set; }
        /// <summary>
        /// String forms kept next to DOB and YOB. VisitSolr has fields with the same names.
        /// </summary>
        public string DOBString { get; set; }
        public string YOBSearch { get; set; }
        [Description("SĐT người bệnh")]
        public string PhoneNo { get; set; }
        [Description("Địa chỉ")]
        public string Address { get; set; }
        [Description("Bộ phận cần khám")]
        public string ROS { get; set; }
        [Description("Mã nhóm")]
        public ObjectId GroupId { get; set; }
        [Description("Mã bác sỹ khám")]
        public ObjectId DoctorId { get; set; }
        [Description("Mã người tạo")]
        public ObjectId CreatorId { get; set; }
        [Description("Loại khám")]
        public VisitType VisitType { get; set; }
        [Description("Lý do khám")]
        public string VisitReason { get; set; }
        [Description("Id phòng khám")]
        public ObjectId RoomId { get; set; }
        [Description("Phòng khám")]
        public string RoomName { get; set; }
        /// <summary>
        /// With Kind Local, the driver stores the value as UTC and converts it to the server's
        /// local time on read. A read value therefore depends on the server's time zone.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        [Description("Ngày khám")]
        public DateTime VisitDate { get; set; }
        /// <summary>
        /// Not nullable, so a visit whose end was never set reads DateTime.MinValue.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        [Description("Ngày đóng ca khám")]
        public DateTime VisitEndDate { get; set; }
        [Description("Thông tin lâm sàng")]
        public string ClinicalInfomation { get; set; }
        [Description("Hình ảnh")]
        public List<VisitImage> Images { get; set; }
        [Description("Tài liệu pdf")]
        public List<VisitPdf> PdfDocuments { get; set; }
        [Description("Bệnh chẩn đoán")]
        public List<DiseaseView> Diseases { get; set; }
        [Description("Trạng thái")]
        public VisitStatus Status { get; set; }
        [Description("Tài liệu")]
        public List<VisitDocument> Documents { get; set; }
        /// <summary>
        /// Holds ObjectIds. VisitSolr keeps the same list as strings.
        /// </summary>
        public List<ObjectId> SharedToGroupIds { get; set; }
        public List<VisitLog> Logs { get; set; }
        public string ReferenceCode { get; set; }
        public string HisCode { get; set; }
        public string Conclusion { get; set; }
        public double TextScore { get; set; }
        public List<string> Tags { get; set; }
        public string AllTags { get; set; }
        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfSymptom { get; set; }
        /// <summary>
        /// These role references are nullable, unlike DoctorId and CreatorId, so null means unset.
        /// </summary>
        public ObjectId? DoctorInCareDoct { get; set; }
        public ObjectId? NursingInCare { get; set; }
        public ObjectId? Pharmacist { get; set; }
        public ObjectId? Psychiatrist { get; set; }
        public ObjectId? Coordinator { get; set; }
        public ObjectId? Volunteer { get; set; }
        public ObjectId? ExaminedByDoctorId { get; set; }
        public string ExaminedByDoctorName { get; set; }
        [Description("Ca khám đã được tiếp nhận")]
        public bool IsReceived { get; set; }
        /// <summary>
        /// Nullable bool. A missing field keeps the constructor's false, but a field stored as an
        /// explicit null reads back as null.
        /// </summary>
        public bool? ExaminedStatus { get; set; }
        public bool IsDeleted { get; set; }
        public string RefVisitId { get; set; }
        public VisitService Service { get; set; }
        /// <summary>
        /// Nullable. ToLabelString needs a value, so check HasValue first.
        /// </summary>
        public VisitPriority? Priority { get; set; }
        public string TestSampleId { get; set; }
        /// <summary>
        /// Not nullable, unlike the role references above.
        /// </summary>
        public ObjectId PresenterDoctor { get; set; }
        public string DiagnoseInit { get; set; }
        public string MedicalHistory { get; set; }
        public string MedicationsUsed { get; set; }
        public string Examination { get; set; }
        public string Treatments { get; set; }
        public string CurrentCondition { get; set; }
        public string NextTreatmentPlan { get; set; }
        public string Advice { get; set; }
        public DateTime? NextAppointmentDate { get; set; }
        public string SubClinicalConclusion { get; set; }
        public ObjectId DataAccessGroupId { get; set; }
        public ObjectId ScheduleEventId { get; set; }
    }

    /// <summary>
    /// Type of the entries in Visit.Logs. It is itself a MongoObject, so each entry also carries
    /// the base members.
    /// </summary>
    public class VisitLog : MongoObject
    {
        public ObjectId ReferId { get; set; }
        public ObjectId? UserId { get; set; }
        public string ModifiedBy { get; set; }
        public string Content { get; set; }
        public string ReferInfo { get; set; }
        public int? Type { get; set; }
    }

    /// <summary>
    /// Mirrors VisitLog with every ObjectId as a string, and adds VisitCode and CreatedDate.
    /// Nothing in this file converts between the two types.
    /// </summary>
    public class VisitLogString
    {
        public string Id { get; set; }
        public string ReferId { get; set; }
        public string VisitCode { get; set; }
        public string UserId { get; set; }
        public string ModifiedBy { get; set; }
        public string Content { get; set; }
        public string ReferInfo { get; set; }
        public int? Type { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// Type of the entries in Visit.Diseases. VisitSolr keeps codes and names as two separate
    /// string lists, not as pairs.
    /// </summary>
    public class DiseaseView
    {
        public ObjectId Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }

    /// <summary>
    /// VisitStatus here is an int, not the enum. Start, End and ModifiedDate have no
    /// BsonDateTimeOptions, so the driver's default applies and they read back as UTC.
    /// </summary>
    public class VisitStatusLog
    {
        public ObjectId VisitId { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int VisitStatus { get; set; }
        public ObjectId Modifier { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    /// <summary>
    /// Not a MongoObject, so it declares its own Id, creator and modifier stamps.
    /// </summary>
    public class VisitDocument
    {
        public ObjectId Id { get; set; }
        public ObjectId CreatorId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime CreatedDate { get; set; }
        public ObjectId ModifierId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ModifiedDate { get; set; }
        public PrivacyPolicy PrivacyPolicy { get; set; }
        public string Report { get; set; }
        public ObjectId FormId { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// One image attached to a visit. PrivacyPolicy and Disabled travel with each image, not with
    /// the visit.
    /// </summary>
    public class VisitImage
    {
        public ObjectId Id { get; set; }
        public ObjectId CreatorId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime CreatedDate { get; set; }
        public string ImageURL { get; set; }
        public string Title { get; set; }
        public ObjectId ModifierId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ModifiedDate { get; set; }
        public ObjectId GroupId { get; set; }
        public PrivacyPolicy PrivacyPolicy { get; set; }
        public bool Disabled { get; set; }
        public string ExternalLink { get; set; }
        public string Comment { get; set; }
        public bool IsKeyImage { get; set; }

        /// <summary>
        /// Stored elements that match no property are gathered here instead of failing
        /// deserialization, and they are written back on save.
        /// </summary>
        [BsonExtraElements]
        public BsonDocument ExtraElements { get; set; }
    }

    /// <summary>
    /// Has the same layout as VisitImage, except that IsKeyDocument replaces IsKeyImage.
    /// </summary>
    public class VisitPdf
    {
        public ObjectId Id { get; set; }
        public ObjectId CreatorId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime CreatedDate { get; set; }
        public string PdfURL { get; set; }
        public string Title { get; set; }
        public ObjectId ModifierId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ModifiedDate { get; set; }
        public ObjectId GroupId { get; set; }
        public PrivacyPolicy PrivacyPolicy { get; set; }
        public bool Disabled { get; set; }
        public string ExternalLink { get; set; }
        public string Comment { get; set; }
        public bool IsKeyDocument { get; set; }
        [BsonExtraElements]
        public BsonDocument ExtraElements { get; set; }
    }

    /// <summary>
    /// Has no Id member, so a nested report is told apart only by its position or stamps.
    /// </summary>
    public class VisitReport
    {
        public ObjectId CreatorId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime CreatedDate { get; set; }
        public ObjectId ModifierId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ModifiedDate { get; set; }
        public string Report { get; set; }
    }

    /// <summary>
    /// SharedLevel is a plain int and Expired is a Local-kind date. Nothing in this type compares
    /// Expired with the current time.
    /// </summary>
    public class VisitShareLink
    {
        public ObjectId CreatorId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime CreatedDate { get; set; }
        public ObjectId ModifierId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ModifiedDate { get; set; }
        public int SharedLevel { get; set; }
        public string SharedLink { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime Expired { get; set; }
        public bool Status { get; set; }
    }

    /// <summary>
    /// Status uses the ClinicalInfoStatus enum, unlike the int status fields elsewhere in this
    /// file.
    /// </summary>
    public class ClinicalInfo
    {
        public ObjectId Id { get; set; }
        public ObjectId CreatorId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime CreatedDate { get; set; }
        public ObjectId ModifierId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ModifiedDate { get; set; }
        public string Symptom { get; set; }
        public string Diagnose { get; set; }
        public string Summary { get; set; }
        public ClinicalInfoStatus Status { get; set; }
    }

    public class VisitHistory
    {
        public ObjectId Id { get; set; }
        public ObjectId CreatorId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime CreatedDate { get; set; }
        public ObjectId ModifierId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ModifiedDate { get; set; }
        public string Des { get; set; }
        public ObjectId GroupId { get; set; }
        public bool Disabled { get; set; }
    }

    public class RecordListView
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string UrlImage { get; set; }
        public int Status { get; set; }
        public int FormMode { get; set; }
        public int UserRole { get; set; }
        public DateTime CreatedDate { get; set; }
        public ObjectId CreatorId { get; set; }
        public ObjectId ObservationId { get; set; }
        /// <summary>
        /// Keeps unmapped stored elements, as VisitImage does, so extra fields survive a
        /// read-and-save cycle.
        /// </summary>
        [BsonExtraElements]
        public BsonDocument ExtraElements { get; set; }
    }

    public class VisitNote
    {
        public ObjectId Id { get; set; }
        public ObjectId CreatorId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime CreatedDate { get; set; }
        public ObjectId ModifierId { get; set; }
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime ModifiedDate { get; set; }
        public PrivacyPolicy PrivacyPolicy { get; set; }
        public string Note { get; set; }
        public string Title { get; set; }
        public ObjectId GroupId { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// Price and both discounts are nullable decimals. Nothing in this class combines them with
    /// Price.
    /// </summary>
    public class VisitService
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public decimal? Price { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountPercent { get; set; }
        public int? OrderNumber { get; set; }
    }

    public static class VisitExtension
    {
        /// <summary>
        /// Values outside the three members fall to the default branch and give "".
        /// </summary>
        public static string ToLabelString(this VisitType cat)
        {
            switch (cat)
            {
                case VisitType.KhamBenh:
                    return "Khám bệnh";
                case VisitType.DieuTri:
                    return "Điều trị";
                case VisitType.CanThiep:
                    return "Can thiệp";
                default:
                    return "";
            }
        }
    }
}
