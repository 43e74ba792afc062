/*
 * Searches visits by patient name and code, visit code, a string visit date and a VisitStatus,
 * within a group or room, paged by Page and PageSize. VisitStatus and IsReceived are nullable, so
 * either filter can be left unset.
 */
using DoctorServer.Models.Utility; 

namespace DoctorServer.Models.Request
{
    public class GetListVisitSmallRequest
    { 
        public string PatientName { get; set; }
        public string PatientCode { get; set; }
        public string VisitCode { get; set; }
        public string VisitDate { get; set; } 
        public VisitStatus? VisitStatus { get; set; }
        public bool InGroup { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string GroupId { get; set; }
        public string RoomId { get; set; }
        public bool IsGetByRoomOrDoctor { get; set; }
        public bool? IsReceived { get; set; }
    }
}
