using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    /// <summary>
    /// Full visit creation. VisitId, PersonId, GroupId, VisitDate, Reason and CreatorId come from
    /// the base class.
    /// </summary>
    public class CreateVisitRequest : CreateVisitByShortInfoRequest
    {
        public string ClinicalInfomation { get; set; }
        public VisitType Type { get; set; }
        public string HISVisitCode { get; set; }
        public string DoctorId { get; set; }
        public string ROS { get; set; }
        public string AppointmentId { get; set; }


        /// <summary>
        /// Both dates are nullable and are not checked against each other here.
        /// </summary>
        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfSymptom { get; set; }
        public string DoctorInCareDoct { get; set; }
        public string NursingInCare { get; set; }
        public string Volunteer { get; set; }

        //DS chỉ số xét nghiệm
        public List<ObservationHIS> ObservationHISs { get; set; }

        //DS chỉ số khám bệnh
        public List<ServiceHIS> ServiceHISs { get; set; }

        //Mã phòng PMR
        public string RoomPmrId { get; set; }

        //Tên phòng thu
        public string RoomName { get; set; }

        //Mã dịch vụ khám PMR
        public string ServiceId { get; set; }

        //Tên dịch vụ khám
        public string ServiceName { get; set; }

        //Mã lượt khám tham chiếu
        public string RefVisitId { get; set; }

        /// <summary>
        /// Same names and types as on CreatePatientRequest, which shares no base class with this
        /// one.
        /// </summary>
        public string PresenterDoctor { get; set; }
        public List<string> DiseaseCodes { get; set; }
        public string DiagnoseInit { get; set; }

        //Mức độ
        public int? Priority { get; set; }
    }
}
