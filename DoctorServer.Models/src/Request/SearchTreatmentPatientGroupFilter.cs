/*
 * Bundles the criteria for searching patients in a treatment group: ObjectIds for the caller,
 * group, room and care-team members, text fields, date spans, age and day-count bounds, paging and
 * sorting values, and a list of OTSearchField conditions. Each condition pairs a code with typed
 * value slots and an operator string. Nullable members let a caller leave a criterion unset, which
 * stays distinct from zero or false.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class SearchTreatmentPatientGroupFilter
    {
        public ObjectId UserId { get; set; }
        public ObjectId GroupId { get; set; }
        public string Keyword { get; set; }
        public string FullName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string PatientCode { get; set; }
        public ObjectId DoctorId { get; set; }
        /// <summary>
        /// From and To are non-nullable, so when they are omitted they hold default(DateTime)
        /// rather than null.
        /// </summary>
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public Sex Gender { get; set; }
        public int YOB { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string CMND { get; set; }
        public DateTime DOB { get; set; }
        public ObjectId DoctorInCareDoctId { get; set; }
        public ObjectId NursingInCareId { get; set; }
        public ObjectId PharmacistId { get; set; }
        public ObjectId PsychiatristId { get; set; }
        public ObjectId CoordinatorId { get; set; }
        public ObjectId VolunteerId { get; set; }
        /// <summary>
        /// EndTreatment, newPrescription, isVisited and reported are int?, so null stays apart from
        /// every integer value.
        /// </summary>
        public int? EndTreatment { get; set; }
        public int? newPrescription { get; set; } // có đơn thuốc mới
        public int? isVisited { get; set; } // đã khám hay chưa
        public int? reported { get; set; } // có báo cáo hay chưa
        public bool? SortByUserReported { get; set; } // sắp xếp theo người bệnh báo cáo 
        public bool IsTest { get; set; }
        public ObjectId RoomId { get; set; }
        /// <summary>
        /// MinAge and MaxAge are independent nullable bounds, and either one can be given without
        /// the other.
        /// </summary>
        public int? MinAge { get; set; }
        public int? MaxAge { get; set; }
        public string DistrictName { get; set; }
        public string WardName { get; set; }
        public int? DateNoMax { get; set; }
        public int? DateNoMin { get; set; }
        public int HasDiseases { get; set; }
        public DateTime? ReceptionDate { get; set; }
        public int Sort { get; set; }
        public int Vaccinated { get; set; }
        public string Field { get; set; }
        /// <summary>
        /// Each entry is one extra condition, and the list itself can be null when none are sent.
        /// </summary>
        public List<OTSearchField> OTSearchFields { get; set; }

    }

    /// <summary>
    /// Offers one value slot per kind (string, bool?, float? and DateTime?) next to a DataType and
    /// an operator.
    /// </summary>
    public class OTSearchField
    {
        public string OTCode { get; set; }
        public DataType DataType { get; set; }
        public string ValueString { get; set; }
        public bool? ValueBoolean { get; set; }
        public float? ValueInteger { get; set; }
        public DateTime? ValueDateTime { get; set; }
        /// <summary>
        /// Initialised to "==", so it keeps that value unless the caller supplies another string,
        /// which is stored as given.
        /// </summary>
        public string Operator { get; set; } = "==";
    }
}
