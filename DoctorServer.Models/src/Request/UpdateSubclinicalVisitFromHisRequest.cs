/*
 * Updates one subclinical visit's status, execution place and optional order number, where the
 * visit id and execution place must be non-empty strings.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class UpdateSubclinicalVisitFromHisRequest
    {
        [Required(ErrorMessage = "SubClinicalVisitId không được để trống!")]
        public string SubClinicalVisitId {get; set;}
        public string Status { get; set; }
        [Required(ErrorMessage = "Nơi thực hiện lâm sàng không được để trống!")]
        public string ExecutionPlace { get; set; }
        public int? NumberOrder { get; set; }
    }
}
