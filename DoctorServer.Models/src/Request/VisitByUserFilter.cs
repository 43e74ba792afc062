/*
 * Filters visits by user and group ObjectIds, patient name, code, phone and an integer visit type,
 * with page size and number, an ascending flag and a field name.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
	public class VisitByUserFilter
    {
        public ObjectId UserId { get; set; }
        public ObjectId GroupId { get; set; }
        public string PatientName { get; set; }
        public string PatientCode { get; set; }
        public int VisitType { get; set; }
        public string PhoneNo { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public bool isAsc { get; set; }
        public string Field { get; set; }
    }
}
