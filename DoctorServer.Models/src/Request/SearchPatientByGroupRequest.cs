/*
 * Holds patient search criteria scoped by groupId: a free-text field, per-field strings, an
 * integer sex code, a date of birth kept as a string, a searchWith3Field flag and skip and take
 * counts, none of them carrying a validation attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class SearchPatientByGroupRequest
    {
        public string patientCode { get; set; }
        public string textSearch { get; set; }
        public string fullName { get; set; }
        public string groupId { get; set; }
        public string phone { get; set; }
        public string cmnd { get; set; }
        public string address { get; set; }
        public string province { get; set; }
        public string district { get; set; }
        public string ward { get; set; }
        public string email { get; set; }
        public int sex { get; set; }
        /// <summary>
        /// dob stays a raw string, and nothing in this class parses it.
        /// </summary>
        public string dob { get; set; }
        public bool searchWith3Field { get; set; }
        public int skip { get; set; }
        public int take { get; set; }
    }
}
