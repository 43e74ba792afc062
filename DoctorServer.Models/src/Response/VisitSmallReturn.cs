/*
 * A compact visit row for lists. It holds patient identity and age, doctor and group, the visit
 * date as both DateTime and string, the reason, status, room and whether the patient has arrived.
 * DiseaseReturn names one disease by id, name and code.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class VisitSmallReturn
    {
        public int Stt { get; set; }
        public int Sttsearchresult { get; set; }
        public string Id { get; set; }
        public string PatientId { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string CreatorId { get; set; }
        public string PatientName { get; set; }
        public string PatientCode { get; set; }
        public int PatientAge { get; set; }
        /// <summary>
        /// PatientDOB is nullable, while PatientAge is a plain int that defaults to 0.
        /// </summary>
        public DateTime? PatientDOB { get; set; }
        public Sex PatientGender { get; set; }
        public DateTime VisitDate { get; set; }
        public string VisitDateString { get; set; }
        public string VisitId { get; set; }
        public string VisitReason { get; set; }
        /// <summary>
        /// VisitStatus is an enum here, whereas VisitHistoryReponse keeps its status as an int.
        /// </summary>
        public VisitStatus VisitStatus { get; set; }
        public bool IsReceived { get; set; } // Bệnh nhân đã tới
        public string RoomId { get; set; }
        public int? Priority { get; set; } // Mức độ cấp bách cần cho bệnh nhân
    }

    public class DiseaseReturn
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
