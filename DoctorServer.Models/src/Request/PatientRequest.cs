/*
 * Patient payloads built in layers. PatientOnlyRequest holds core identity, contact, insurance and
 * image data. PatientRequest adds doctors, diagnosis dates, address parts, extended info and visit
 * fields, and PatientExtendRequest adds social, guardian and death details. Validation attributes
 * on a base type also apply to every derived type, so each one needs FullName, DOB and Sex, and
 * from PatientRequest down also DobString.
 */
using DoctorServer.Models.Response;
using DoctorServer.Models.Utility;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    /// <summary>
    /// Extends the core patient fields with care staff, diagnosis and symptom dates, and address
    /// parts given as both names and ids. It also adds extended info and the data for a visit.
    /// </summary>
    public class PatientRequest : PatientOnlyRequest
    {
        public string MainDoctor { get; set; }

        public string PresenterDoctor { get; set; }

        /// <summary>
        /// Required rejects a null, empty or blank string here, so a client must send this date
        /// text even though DOB also arrives as a DateTime.
        /// </summary>
        [Required(ErrorMessage = "DobString không được để trống")]
        public string DobString { get; set; }

        public DateTime? DateOfDiagnosis { get; set; }

        public DateTime? DateOfSymptom { get; set; }

        public string DoctorInCareDoct { get; set; }
        public string NursingInCare { get; set; }
        public string Volunteer { get; set; }

        public string AppointmentId { get; set; }

        public string WardName { get; set; }
        public string WardId { get; set; }
        public string DistrictName { get; set; }
        public string DistrictId { get; set; }
        public string ProvinceName { get; set; }
        public string ProvinceId { get; set; }

        public ExtentedInfo ExtentedInfo { get; set; }

        /// <summary>
        /// VisitDate and Reason can be null, while Type is a non-nullable enum that falls back to
        /// its zero value when omitted.
        /// </summary>
        public DateTime? VisitDate { get; set; }
        public VisitType Type { get; set; }
        public string Reason { get; set; }
        public string DoctorId { get; set; }
        public string VisitId { get; set; }
    }

    public class PatientOnlyRequest
    {
        [Required(ErrorMessage = "Tên người bệnh không được để trống")]
        public string FullName { get; set; }

        /// <summary>
        /// BsonDateTimeOptions with Kind Local makes the MongoDB driver convert this stored UTC
        /// value to local time when reading it back. Because DateTime is a value type, DOB is never
        /// null.
        /// </summary>
        [Required(ErrorMessage = "Ngày sinh không được để trống")]
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime DOB { get; set; }
        /// <summary>
        /// Sex is a plain int, so it always has a value and reads 0 when the client leaves it out.
        /// </summary>
        [Required(ErrorMessage = "Giới tính không được để trống")]
        public int Sex { get; set; }

        public string IdNumber { get; set; }

        public string PhoneNo { get; set; }

        public string Code { get; set; }

        public string Email { get; set; }

        public string Address { get; set; }

        public string BHYTCode { get; set; }

        public DateTime? ValidDate { get; set; }

        public DateTime? ExpireDate { get; set; }

        public string Avatar { get; set; }

        public List<string> AdditionImages { get; set; }

        public string GroupId { get; set; }
        public string DTAGroupId { get; set; }
    }

    /// <summary>
    /// Adds marital status, contact preferences, work, background, income, guardian and death
    /// details to PatientRequest. MaritalStatus, Income, GuardianSex and DeadTime are nullable and
    /// can be left out, while the three bool flags default to false.
    /// </summary>
    public class PatientExtendRequest : PatientRequest
    {
        public MaritalStatus? MaritalStatus { get; set; }

        public string UserDefined { get; set; }

        public string OtherPhoneNo { get; set; }

        public string EmergencyContactPerson { get; set; }

        public string EmergencyContactPhone { get; set; }

        /// <summary>
        /// Patient's source of information.
        /// </summary>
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

        /// <summary>
        /// Individual income
        /// </summary>
        public Income? Income { get; set; }

        public string GuardianName { get; set; }

        public string Relationship { get; set; }

        public string GuardianYob { get; set; }

        public int? GuardianSex { get; set; }

        public string GuardianAddress { get; set; }

        public string GuardianPhone { get; set; }

        public string GuardianEmail { get; set; }

        public DateTime? DeadTime { get; set; }

        public string DeadReason { get; set; }

        public string Habit { get; set; }
    }
    /// <summary>
    /// Assigns one patient to one data access group by their ids. It inherits nothing and has no
    /// validation attributes.
    /// </summary>
    public class AssignDataAccessGroupRequest
    {
        public string PatientId { get; set; }
        public string DataAccessGroupId { get; set; }
    }
}
