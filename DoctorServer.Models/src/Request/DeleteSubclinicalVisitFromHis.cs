/*
 * Names a visit, an amount and a list of ids to remove. Required rejects a VisitId that is null,
 * empty or only whitespace, and it rejects a null ListId.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class DeleteSubclinicalVisitFromHis
    {
        [Required(ErrorMessage = "VisitId is empty")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "Amount is empty")]
        public int Amount { get; set; }
        [Required(ErrorMessage = "ListId is empty")]
        public List<string> ListId { get; set; }
    }
}
