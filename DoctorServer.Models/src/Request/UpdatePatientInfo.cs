/*
 * Validated body for editing a patient's details: name, date of birth as both DateTime and string,
 * sex, contact fields, address codes, doctor references and extended info.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class UpdatePatientInfo
    {
        [Required(ErrorMessage = "Tên người bệnh không được để trống")]
        public string FullName { get; set; }
        /// <summary>
        /// With Kind set to Local, the MongoDB driver converts this value to local time when it is
        /// read from BSON, while storage stays UTC. Required rejects a null DOB.
        /// </summary>
        [Required(ErrorMessage = "Ngày sinh không được để trống")]
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? DOB { get; set; }

        [Required(ErrorMessage = "DobString không được để trống")]
        public string DobString { get; set; }
        /// <summary>
        /// Sex is a non-nullable int, so an omitted value binds to 0.
        /// </summary>
        [Required(ErrorMessage = "Giới tính không được để trống")]
        public int Sex { get; set; }

        public string IdNumber { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }

        public string ProvinceCode { get; set; }
        public string DistrictCode { get; set; }
        public string WardCode { get; set; }

        public string MainDoctor { get; set; }

        public string PresenterDoctor { get; set; }

        public string Id { get; set; }
        public ExtentedInfo ExtentedInfo { get; set; }
    }
}
