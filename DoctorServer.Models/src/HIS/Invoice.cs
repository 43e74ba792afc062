/*
 * Links a visit to outside references: an int VisitId beside the string RefClinicalVisitId and
 * RefVisitId, with created and updated times and an int Status.
 */
using System;

namespace DoctorServer.Models.HIS
{
    public class Invoice
    {
        public int VisitId { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateUpdate { get; set; }
        public int Status { get; set; }
        public string RefCode { get; set; }
        public string RefClinicalVisitId { get; set; }
        public string RefVisitId { get; set; }
    }
}
