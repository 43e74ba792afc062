/*
 * Patient account data sent with an MSAId: patient code and name, an optional birth date, an
 * integer gender and a phone number.
 */
using System;
namespace DoctorServer.Models.Request
{
    public class HIdRegAccountPatientRequest
    {
        public string MSAId { get; set; }
        public string PatientCode { get; set; }
        public string PatientName { get; set; }
        public DateTime? DOB { get; set; }
        public int Gender { get; set; }
        public string PhoneNo { get; set; }
    }
}
