/*
 * Attaches a diagnosed disease name to a visit. VisitId and Name are required, while Id is
 * optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class AddVisitDiseaseRequest
    {
        public string Id { get; set; }
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }

        [Required(ErrorMessage = "Tên bệnh chẩn đoán không được để trống!")]
        public string Name { get; set; }
    }
}
