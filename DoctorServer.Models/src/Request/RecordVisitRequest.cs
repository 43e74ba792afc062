/*
 * Request to create a record on a visit from a form. VisitId, DPFormId and Source must be
 * non-blank under data-annotation validation, while Name and SubClinicalOrderId are optional.
 */
using DoctorServer.Models.Utility;
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class RecordVisitRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống")]
        public string VisitId { get; set; }

        [Required(ErrorMessage = "DPFormId không được để trống")]
        public string DPFormId { get; set; }

        public string Name { get; set; }

        [Required(ErrorMessage = "Source không được để trống")]
        public string Source { get; set; }
        public string SubClinicalOrderId { get; set; }
    }
}
