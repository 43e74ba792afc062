using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class VisitScheduleEventResponse
    {        
        public int STT { get; set; }
        public string VisitId { get; set; }
        public string VisitCode { get; set; } //mã lần khám
        /// <summary>
        /// VisitDate is a string here, not a DateTime, so any sorting on it compares text.
        /// </summary>
        public string VisitDate { get; set; } //Ngày khám
        public string ScheduleEvent { get; set; } //Phân loại
        public string PatientCode { get; set; } //Mã BN
        public string PatientName { get; set; } //họ tên BN
        public List<ObservationReturn> ObservationReturns { get; set; }
        public List<OTValue> OTValues { get; set; }
    }
}
