/*
 * Typed search filter for reminders, with an ObjectId group, a DateTime range and int paging.
 * Unlike SearchReminderRequest, whose dates are strings, these fields are value types and default
 * to ObjectId.Empty, DateTime.MinValue and 0.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System;
namespace DoctorServer.Models.Request
{
    public class ReminderSearchFulltextFilter
    {
        public ObjectId GroupId { get; set; }
        public string PatientName { get; set; }
        public string DoctorName { get; set; }
        public string PatientCode { get; set; }
        public string PatientPhoneNo { get; set; }
        public string Title { get; set; }
        public int Status { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
