/*
 * Update payload for an existing appointment, found by Id. It has the same patient and scheduling
 * fields as MedicalAppointmentRequest, plus a LastModified string.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class MedicalAppointmentUpdate
    {
        public string Id { get; set; }
        public string FullName {get; set;}
        public int? Gender {get; set;}
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string SoBHYT { get; set; }
        public string PatientCode { get; set; }
        public string PatientId { get; set; }
        public DateTime? DOB { get; set; }
        public string DOBString { get; set; }
        public DateTime? DateAppointment { get; set; }
        public int? HourAppointment { get; set; }
        public int? MinuteAppointment { get; set; }
        public string Request { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Unlike the time fields above, Status, SubStatus and Priority are not nullable, so an
        /// omitted value arrives as the enum's zero value or 0.
        /// </summary>
        public AppointmentStatus Status { get; set; }
        public AppointmentSubStatus SubStatus { get; set; }
        public int Priority { get; set; }
        public List<string> SubClinicalOrderIds { get; set; }
        public string LastModified { get; set; }
    }
}
