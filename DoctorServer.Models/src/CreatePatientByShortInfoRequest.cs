/*
 * Request to create a patient from a short form: name, birth date, sex as an int, phone, email,
 * address and a group id passed as a string.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class CreatePatientByShortInfoRequest
    {
        public string FullName { get; set; }
        public DateTime DOB { get; set; }
        public int Sex { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string GroupId { get; set; }
       
    }
}
