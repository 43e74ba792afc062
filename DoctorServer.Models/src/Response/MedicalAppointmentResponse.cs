/*
 * Returns a page of appointments: MedicalAppointmentResponse holds a long total and the items, and
 * each MedicalAppointmentItem carries its own list of AppointmentLogItem entries. Several values
 * appear in two forms that are set separately, such as Status with StatusText, SubStatus with
 * SubStatusText, and DOB with DOBString.
 */
namespace DoctorServer.Models.Response
{
    using System;
    using System.Collections.Generic;

    public class MedicalAppointmentResponse
    {
        public long Total { get; set; }

        public List<MedicalAppointmentItem> Data { get; set; }
    }

    public class MedicalAppointmentItem
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public string UserId { get; set; }

        public DateTime? DateAppointment { get; set; }

        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// The appointment time is split into nullable date, hour and minute. For 09:30,
        /// HourAppointment is 9 and MinuteAppointment is 30, and any of the three may be null.
        /// </summary>
        public int? HourAppointment { get; set; }

        public int? MinuteAppointment { get; set; }

        public string FullName { get; set; }

        public string PhoneNo { get; set; }

        public string PatientCode { get; set; }

        public string PatientId { get; set; }

        public DateTime? DOB { get; set; }

        public string DOBString { get; set; }

        public string Request { get; set; }

        public string Note { get; set; }

        public AppointmentStatus Status { get; set; }

        public string StatusText { get; set; }

        public AppointmentSubStatus SubStatus { get; set; }

        public string SubStatusText { get; set; }

        public string LastModified { get; set; }

        public string ProcessingUser { get; set; }

        public string GroupName { get; set; }
        
        public int Priority { get; set; }

        public string Address { get; set; }

        public string SoBHYT { get; set; }

        /// <summary>
        /// Gender is a nullable int, so null means it was not recorded.
        /// </summary>
        public int? Gender { get; set; }

        public List<AppointmentLogItem> Logs { get; set; }

        public List<string> SubClinicalOrderIds { get; set; }
    }

    public class AppointmentLogItem
    {
        public DateTime? DateModified { get; set; }

        public string ModifiedBy { get; set; }

        public string Content { get; set; }
    }
}
