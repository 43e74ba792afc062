/*
 * Holds the filters for a patient report within a group: a keyword, patient and doctor fields, a
 * From–To range, age, gender, place, day-count bounds, room, examination service and extra
 * observation-type search fields, plus paging and sorting. GetListReportPatientGroupExcelRequest
 * adds the list of columns to export.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class GetListReportPatientGroupRequest
    {
        public string Keyword { get; set; }
        public string PatientName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string PatientCode { get; set; }
        public string DoctorName { get; set; }
        /// <summary>
        /// From and To are plain strings, so this class enforces no date format on them.
        /// </summary>
        public string From { get; set; }
        public string To { get; set; }
        public bool InGroup { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string GroupId { get; set; }
        public int? isVisited { get; set; }
        public string RoomId { get; set; }

        /// <summary>
        /// These nullable filters stay null when they are not sent, which keeps an omitted value
        /// distinct from a sent 0.
        /// </summary>
        public int? MinAge { get; set; }
        public int? MaxAge { get; set; }
        public int? Gender { get; set; }
        public string DistrictName { get; set; }
        public string WardName { get; set; }
        public int? DateNoMax { get; set; }
        public int? DateNoMin { get; set; }
        public bool Sort { get; set; }
        public string Field { get; set; }
        public string ExamServiceId { get; set; } // Dịch vụ khám

        public List<OTSearchField> OTSearchFields { get; set; } //Keyword mở rộng
    }

    public class GetListReportPatientGroupExcelRequest : GetListReportPatientGroupRequest
    {
        public List<GridUIColumn> Cols { get; set; }
    }
}
