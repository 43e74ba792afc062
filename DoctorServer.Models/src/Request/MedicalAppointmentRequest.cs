/*
 * Appointment data for a patient in a group. It carries identity and contact details, the birth
 * date as both a DateTime and a string, and the appointment date with a separate hour and minute.
 * It also holds request text, notes, status, priority and linked sub-clinical order ids.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class MedicalAppointmentRequest
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string FullName { get; set; }
        public int? Gender { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string SoBHYT { get; set; }
        public string PatientId { get; set; }
        public string PatientCode { get; set; }
        public DateTime? DOB { get; set; }
        public string DOBString { get; set; }
        public DateTime? DateAppointment { get; set; }
        /// <summary>
        /// These are nullable, like Status, SubStatus and Priority, so an omitted value stays null
        /// instead of turning into 0 or the enum's zero value.
        /// </summary>
        public int? HourAppointment { get; set; }
        public int? MinuteAppointment { get; set; }
        public string Request { get; set; }
        public string Note { get; set; }
        public AppointmentStatus? Status { get; set; }
        public AppointmentSubStatus? SubStatus { get; set; }
        public int? Priority { get; set; }
        public List<string> SubClinicalOrderIds { get; set; }
    }
}
