/*
 * Balance request for one patient's visit, holding the amounts, the visit reference and the
 * invoice lines; each InvoiceRequest carries a fee, statuses, discounts and an order number.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request.Balance
{
    public class BalanceRequest
    {
        public int PatientId { get; set; }
        public int? BalanceId { get; set; }
        public bool UseCheckBalance { get; set; }
        /// <summary>
        /// [Required] rejects only null, so on these non-nullable doubles any value, 0 included,
        /// passes; Visit and Invoices fail validation when null.
        /// </summary>
        [Required]
        public double Amount { get; set; }
        [Required]
        public double OnHoldAmount { get; set; }
        [Required]
        public VisitItemResponse Visit { get; set; }
        [Required]
        public List<InvoiceRequest> Invoices { get; set; }
    }
    public class VisitItemResponse
    {
        public int Id { get; set; }
        public string PmrVisitId { get; set; }
        public string Code { get; set; }
    }
    public class InvoiceRequest
    {
        public int Id { get; set; }
        public string ServiceCodePmr { get; set; }
        public string SubClinicalVisitId { get; set; }
        public string ServiceName { get; set; }
        public decimal Fee { get; set; }
        public InvoiceStatus Status { get; set; }
        public ClinicalStatus StatusService { get; set; }
        /// <summary>
        /// The discounts are nullable doubles while Fee is a decimal, so arithmetic that mixes them
        /// needs an explicit conversion.
        /// </summary>
        public double? SaleFromDiscountDoctor { get; set; }
        public double? DiscountPatient { get; set; }
        public double? DiscountPatientPercent { get; set; }
        public string ExcutionPlace { get; set; }
        public int? NummberOrder { get; set; }
    }

}
