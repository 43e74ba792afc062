/*
 * Builds the patient shapes the server returns. PatientResponse copies a Patient entity and its
 * last VisitReturn field by field and derives YOB from DOB; GetFullName can join the name parts.
 * PatientExtend reuses those properties and adds demographic, work, guardian and death details,
 * read from an ExtentedInfo when one is passed. DuplicatePatientResponse wraps duplicate-patient
 * results together with errors, and the two search shapes each carry a match Score.
 */
using System;
using System.Collections.Generic;
using DoctorServer.Models.Utility;
using MongoDB.Bson;

namespace DoctorServer.Models.Response
{
    public class PatientResponse
    {
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string FullNameUnsign { get;set ; }
        /// <summary>
        /// Starts as Sex.Undefined; both Patient constructors overwrite it with the patient's
        /// value.
        /// </summary>
        public Sex Sex { get; set; } = Sex.Undefined;
        public string DOBString { get; set; }
        /// <summary>
        /// The PatientResponse(Patient, VisitReturn) constructor fills only DOBString and YOB, so
        /// DOB stays null there; PatientExtend does set it.
        /// </summary>
        public DateTime? DOB { get;set; }
        /// <summary>
        /// Derived by GetYOB from the year of DOB; 0 means there was no date of birth.
        /// </summary>
        public int YOB { get; set; }
        public string Code { get; set; }
        public string ReferenceCode { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string IdNumber { get; set; }
        public string CardId { get; set; }
        public string Address { get; set; }
        public string ProvinceId { get; set; }
        public string DistrictId { get; set; }
        public string WardId { get; set; }
        public string ImageUrl { get; set; }
        public string BHYTCode { get; set; }
        public DateTime? ValidDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public PatientType PatientType { get; set; }
        public VisitReturn LastVisit { get; set; }
        public string Color { get; set; }
        public string ShortName { get; set; }

        #region Methods
        /// <summary>
        /// Joins the parts with single spaces in the order FirstName, MiddleName, LastName. For
        /// example, "Nguyen", "Van", "An" gives "Nguyen Van An". MiddleName is appended only after
        /// a non-empty FirstName, so a null or empty FirstName yields LastName alone.
        /// </summary>
        public string GetFullName()
        {
            // IsNullOrEmpty keeps a FirstName of a single space. With no MiddleName and LastName
            // "An", the last step then sees whitespace and appends with no separator, giving "
            // An".
            var name = string.IsNullOrEmpty(FirstName) ? "" : FirstName;
            name += string.IsNullOrEmpty(MiddleName) ? "" : string.IsNullOrEmpty(name) ? "" : " " + MiddleName;
            // A null LastName adds nothing, because string concatenation treats null as empty. So
            // "Nguyen", "Van", null gives "Nguyen Van " with a trailing space.
            name += string.IsNullOrWhiteSpace(name) ? LastName : " " + LastName;
            return name;
        }
        #endregion

        #region Active Account
        /// <summary>
        /// Defaults to Inactive; both Patient constructors overwrite it with the patient's
        /// ActiveStatus.
        /// </summary>
        public AccountStatus ActiveStatus { get; set; } = AccountStatus.Inactive;
        public string ActiveCode { get; set; }
        public DateTime? ActiveExpireDate { get; set; }
        //Một bệnh nhân đã được assign vào phòng khám/ bác sĩ
        public bool isOrphan { get; set; } = true;
        #endregion

        #region Thông tin bổ sung
        public string MedicalHistory { get; set; }
        public string VaccineHistory { get; set; }
        #endregion
        /// <summary>
        /// Leaves every property at its default: Sex Undefined, ActiveStatus Inactive, isOrphan
        /// true, YOB 0 and all references null.
        /// </summary>
        public PatientResponse() { }
        
        #region Constructors
        /// <summary>
        /// Copies fields from patient and attaches lastVisit as given. patient must not be null,
        /// because its members are read directly; ProvinceId goes through ?. so a null stays null.
        /// DOB, DistrictId, WardId, Avatar, isOrphan and the doctor fields are not assigned here,
        /// and ImageUrl receives patient.Avatar.
        /// </summary>
        public PatientResponse(Patient patient, VisitReturn lastVisit)
        {
            Id = patient.Id.ToString();
            UserId = patient.UserId.ToString();
            FullName = patient.FullName;
            FullNameUnsign = patient.FullNameUnsign;
            Sex = patient.Sex;
            DOBString = patient.DOBString;
            YOB = GetYOB(patient.DOB);
            Code = patient.Code;
            ReferenceCode = patient.ReferenceCode;
            PhoneNo = patient.PhoneNo;
            Email = patient.Email;
            IdNumber = patient.IdNumber;
            Address = patient.Address;
            ProvinceId = patient.ProvinceId?.ToString();
            ImageUrl = patient.Avatar;
            BHYTCode = patient.BHYTCode;
            ValidDate = patient.ValidDate;
            ExpireDate = patient.ExpireDate;
            PatientType = patient.PatientType;
            Color = patient.Color;
            ShortName = patient.ShortName;
            ActiveStatus = patient.ActiveStatus;
            ActiveCode = patient.ActiveCode;
            ActiveExpireDate = patient.ActiveExpireDate;
            this.LastVisit = lastVisit;
        }
        #endregion

        /// <summary>
        /// Returns the calendar year of dOB, or 0 when it has no value. For example, a DOB in 1990
        /// gives 1990; the year is read from the stored value with no time-zone adjustment.
        /// </summary>
        private int GetYOB(DateTime? dOB)
        {
            int rs = 0;
            if (dOB.HasValue)
            {
                rs = dOB.Value.Year;
            }
            
            return rs;
        }


        public string TimeActiveRemaining { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Set by PatientExtend from patient.Avatar. The base constructor puts the same source into
        /// ImageUrl instead and leaves this null.
        /// </summary>
        public string Avatar { get; set; }

        public List<string> AdditionImages { get; set; }

        public string PresenterDoctorId { get; set; }

        public string PresenterDoctorName { get; set; }

        public string MainDoctorId { get; set; }

        public string MainDoctorName { get; set; }

        /// <summary>
        /// Neither constructor fills this. PatientExtend copies the ExtentedInfo fields into its
        /// own properties instead of storing the object here.
        /// </summary>
        public ExtentedInfo ExtentedInfo { get; set; }
    }

    #region handle error
    /// <summary>
    /// Wraps a duplicate-patient result. Errors starts as an empty list, so entries can be added
    /// without a null check, while DuplicatePatients stays null until assigned.
    /// </summary>
    public class DuplicatePatientResponse
    {
        public bool IsSuccess { get;set;}
        public List<PatientResponse> DuplicatePatients { get;set;}
        public List<ErrorObject> Errors { get; set; } = new List<ErrorObject>();
        public string Message { get; set; }
    }

    #endregion


    #region search all account

    /// <summary>
    /// Search hit that carries a double Score next to the basic identity fields; nothing here
    /// orders or bounds the score.
    /// </summary>
    public class SearchAllPatientResponse
    {
        public string Id { get; set; }
        public string FullName { get; set; }
        public Sex Sex { get; set; } = Sex.Undefined;
        public string DOBString { get; set; }
        public int YOB { get; set; }
        public DateTime? DOB { get; set; }
        public string Code { get; set; }
        public string PhoneNo { get; set; }
        public string Address { get; set; }
        public double Score { get; set; }
    }
    #endregion

    #region search patient response in HIS
    /// <summary>
    /// Same fields as SearchAllPatientResponse, except that the single Id is replaced by PmrId and
    /// PmrVisitId.
    /// </summary>
    public class SearchPatientResponseHIS
    {
        public string PmrId { get; set; }
        public string PmrVisitId { get; set; }
        public string FullName { get; set; }
        public Sex Sex { get; set; } = Sex.Undefined;
        public string DOBString { get; set; }
        public int YOB { get; set; }
        public DateTime? DOB { get; set; }
        public string Code { get; set; }
        public string PhoneNo { get; set; }
        public string Address { get; set; }
        public double Score { get; set; }
    }
    #endregion

    /// <summary>
    /// Extends PatientResponse, so its constructor first runs the parameterless base constructor.
    /// Anything it does not assign keeps those defaults; for example, isOrphan stays true.
    /// </summary>
    public class PatientExtend : PatientResponse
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
        /// <summary>
        /// These redeclare names that already exist on the base, so they hide the inherited
        /// VaccineHistory and MedicalHistory. The constructor fills these, so code that reads
        /// through a PatientResponse reference sees the base properties, which stay null.
        /// </summary>
        public string VaccineHistory { get; set; }
        public string MedicalHistory { get; set; }

        //Công việc
        public string Occupation { get; set; }
        public string Position { get; set; }
        public string EmployerName { get; set; }
        public string EmployerAddress { get; set; }

        //Chủng tộc
        public string Ethnicity { get; set; }
        public string Religion { get; set; }
        public string Language { get; set; }

        //Thu nhập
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

        /// <summary>
        /// patient must not be null. Compared with the other constructor, this one also sets DOB,
        /// DistrictId, WardId, Avatar, AdditionImages and both doctor ids. It leaves
        /// FullNameUnsign, YOB, ReferenceCode, ImageUrl, PatientType, ActiveCode, ActiveExpireDate
        /// and LastVisit unset, so YOB stays 0 even when DOB has a value.
        /// </summary>
        public PatientExtend(Patient patient, ExtentedInfo extentedInfo)
        {
            Id = patient.Id.ToString();
            UserId = patient.UserId.ToString();
            FullName = patient.FullName;
            Code = patient.Code;
            Sex = patient.Sex;
            DOB = patient.DOB;
            DOBString = patient.DOBString;
            IdNumber = patient.IdNumber;
            Avatar = patient.Avatar;
            Address = patient.Address;
            ProvinceId = patient.ProvinceId;
            DistrictId = patient.DistrictId;
            WardId = patient.WardId;
            Email = patient.Email;
            PhoneNo = patient.PhoneNo;
            PresenterDoctorId = patient.PresenterDoctor.ToString();
            MainDoctorId = patient.MainDoctor.ToString();
            ShortName = patient.ShortName;
            Color = patient.Color;

            BHYTCode = patient.BHYTCode;
            ValidDate = patient.ValidDate;
            ExpireDate = patient.ExpireDate;
            AdditionImages = patient.Addition_Images;
            ActiveStatus = patient.ActiveStatus;

            // With a null extentedInfo, every extended field keeps its default: strings and
            // nullables stay null, and AllowPhone, AllowEmail and UsePatientPortal stay false.
            if (extentedInfo != null)
            {
                MaritalStatus = extentedInfo.MaritalStatus;
                UserDefined = extentedInfo.UserDefined;
                OtherPhoneNo = extentedInfo.OtherPhoneNo;
                EmergencyContactPerson = extentedInfo.EmergencyContactPerson;
                EmergencyContactPhone = extentedInfo.EmergencyContactPhone;
                SourceInfo = extentedInfo.SourceInfo;
                AllowPhone = extentedInfo.AllowPhone;
                AllowEmail = extentedInfo.AllowEmail;
                UsePatientPortal = extentedInfo.UsePatientPortal;

                TreatedHospital = extentedInfo.TreatedHospital;
                VaccineHistory = extentedInfo.VaccineHistory;
                MedicalHistory = extentedInfo.MedicalHistory;

                Occupation = extentedInfo.Occupation;
                Position = extentedInfo.Position;
                EmployerName = extentedInfo.EmployerName;
                EmployerAddress = extentedInfo.EmployerAddress;

                Ethnicity = extentedInfo.Ethnicity;
                Religion = extentedInfo.Religion;
                Language = extentedInfo.Language;
                Income = extentedInfo.Income;
                GuardianName = extentedInfo.GuardianName;
                Relationship = extentedInfo.Relationship;
                GuardianYob = extentedInfo.GuardianYob;
                GuardianSex = extentedInfo.GuardianSex;
                GuardianAddress = extentedInfo.GuardianAddress;
                GuardianPhone = extentedInfo.GuardianPhone;
                GuardianEmail = extentedInfo.GuardianEmail;
                DeadTime = extentedInfo.DeadTime;
                DeadReason = extentedInfo.DeadReason;
                Habit = extentedInfo.Habit;
            }

        }

    }
}
