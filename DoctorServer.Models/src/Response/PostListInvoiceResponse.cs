/*
 * Groups a patient Balance with three separate InvoiceFromPmrResponse lists, named for the full
 * set, the updates and the removals. It also holds Pmr ids for the doctor, the visit and a
 * referenced visit, plus a UseCheckBalance flag.
 */
using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class PostListInvoiceResponse
    {
        public Balance Balance { get; set; }
        public List<InvoiceFromPmrResponse> ListInvoice { get; set; }
        public List<InvoiceFromPmrResponse> InvoiceUpdates { get; set; }
        public List<InvoiceFromPmrResponse> InvoiceRemoves { get; set; }
        public string DoctorPmrId { get; set; }
        public string VisitPmrId { get; set; }
        public string RefVisitPmrId { get; set; }
        public bool UseCheckBalance { get; set; }
    }

    public class Balance
    {
        /// <summary>
        /// PatientId here is an int, while patient ids in the other responses are strings;
        /// BalanceId is null when absent.
        /// </summary>
        public int PatientId { get; set; }
        public int? BalanceId { get; set; }
        public double Amount { get; set; }
        public double OnHoldAmount { get; set; }
    }

    public class InvoiceFromPmrResponse
    {
        public string ServiceCodePmr { get; set; }
        /// <summary>
        /// Amount types differ: ServiceAmount is an int, Fee a long, DiscountAmount a nullable
        /// double and DiscountPercent a nullable int, so either discount form can be absent.
        /// </summary>
        public int ServiceAmount { get; set; }
        public double? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
        public string SubClinicalVisitId { get; set; }
        public long Fee { get; set; }
        public string ExcutionPlace { get; set; }
        public int? OrderNumber { get; set; }
        public string ErrorMsg { get; set; }
    }
}
