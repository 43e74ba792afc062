/*
 * Patient snapshot with a string id and nullable dates, filled either empty or from a Patient.
 */
using System;
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Response.Webhook
{
    public class PatientWH
    {
        public string Id { get; set; }
        public string Fullname { get; set; }
        public DateTime? DOB { get; set; }
        public Sex Sex { get; set; }
        public string IdNumber { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string BHYTCode { get; set; }
        public DateTime? ValidDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string ProvinceCode { get; set; }
        public string DistrictCode { get; set; }
        public string WardCode { get; set; }

        /// <summary>
        /// Leaves all properties at their defaults, with the nullable dates null.
        /// </summary>
        public PatientWH()
        {

        }
        /// <summary>
        /// patient must not be null. ProvinceCode, DistrictCode and WardCode are not set here and
        /// stay null unless assigned afterwards.
        /// </summary>
        public PatientWH(Patient patient)
        {
            Id = patient.Id.ToString();
            Fullname = patient.FullName;
            DOB = patient.DOB;
            Sex = patient.Sex;
            IdNumber = patient.IdNumber;
            PhoneNo = patient.PhoneNo;
            Email = patient.Email;
            Address = patient.Address;
            BHYTCode = patient.BHYTCode;
            ValidDate = patient.ValidDate;
            ExpireDate = patient.ExpireDate;
        }
    }
}
