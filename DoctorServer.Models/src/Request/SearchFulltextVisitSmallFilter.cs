/*
 * Carries the criteria for a paged visit search: user, group and room ObjectIds, name and code
 * strings, a visit date and Skip and Take counts. VisitStatus and IsReceived are nullable, so a
 * caller can leave them null, which is distinct from any set value.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System;

namespace DoctorServer.Models.Request
{
    public class SearchFulltextVisitSmallFilter
    {
        public ObjectId UserId { get; set; }
        public ObjectId GroupId { get; set; }
        public string FullName { get; set; }
        public string PatientCode { get; set; }
        public string VisitCode { get; set; }
        public DateTime VisitDate { get; set; }
        public VisitStatus? VisitStatus { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool InGroup { get; set; }
        public ObjectId RoomId { get; set; }
        public bool IsGetByRoomOrDoctor { get; set; }
        public bool? IsReceived { get; set; }
    }
}
