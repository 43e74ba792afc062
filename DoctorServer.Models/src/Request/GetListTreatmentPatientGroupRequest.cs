/*
 * Holds the filters for listing treated patients in a group: search text and patient fields, a
 * string From–To range, care-team member ids, status flags, age, gender, place, day-count bounds,
 * reception date, vaccination and extra observation-type search fields, with paging and sorting.
 * TreatmentPatientGroupExportRequest reuses all of these and adds the columns to export.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class GetListTreatmentPatientGroupRequest
    {
        public string Keyword { get; set; }
        public string PatientName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string PatientCode { get; set; }
        public string DoctorName { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public bool InGroup { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string NewId { get; set; }
        public string GroupId { get; set; }
        public string DoctorInCareDoctId { get; set; }
        public string NursingInCareId { get; set; }
        public string PharmacistId { get; set; }
        public string PsychiatristId { get; set; }
        public string CoordinatorId { get; set; }
        public string VolunteerId { get; set; }
        public int SosRange { get; set; }
        /// <summary>
        /// EndTreatment, newPrescription, isVisited and reported are nullable ints, so an omitted
        /// value stays null and can be told apart from 0. SosRange, HasDiseases and Vaccinated are
        /// plain ints that default to 0.
        /// </summary>
        public int? EndTreatment { get; set; }
        public int? newPrescription { get; set; }
        public int? isVisited { get; set; }
        public int? reported { get; set; }
        public string RoomId { get; set; }

        public int? MinAge { get; set; }
        public int? MaxAge { get; set; }
        public int? Gender { get; set; }
        public string DistrictName { get; set; }
        public string WardName { get; set; }
        public int? DateNoMax { get; set; }
        public int? DateNoMin { get; set; }
        public int HasDiseases { get; set; }


        /*request tiếp nhận treatment*/
        public DateTime? ReceptionDate { get; set; }

        /// <summary>
        /// Sort is an int here, unlike the bool Sort of the patient report request.
        /// </summary>
        public int Sort { get; set; }
        public string Field { get; set; }
        public int Vaccinated { get; set; }
        public List<OTSearchField> OTSearchFields { get; set; } //Keyword mở rộng
    }

    public class TreatmentPatientGroupExportRequest : GetListTreatmentPatientGroupRequest
    {
        public List<GridUIColumn> Cols { get; set; }
    }

}
