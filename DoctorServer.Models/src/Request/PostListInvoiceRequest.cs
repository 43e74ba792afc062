/*
 * Invoice payloads keyed by PMR ids. They cover a visit's list of service charges, an update for
 * one sub-clinical or clinical service, and a batch split into added, updated and removed
 * invoices. Discounts appear as an amount and a percent, both optional.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class PostListInvoiceRequest
    {
        public string DoctorPmrId { get; set; }
        public string VisitPmrId { get; set; }
        public string RefVisitPmrId { get; set; }
        public List<InvoiceHIS> ListInvoice { get; set; }
    }
    /// <summary>
    /// One service charge. discountAmount and discountPercent are nullable, so either, both or
    /// neither may be given, while serviceAmount is a plain int that reads 0 when omitted.
    /// </summary>
    public class InvoiceHIS
    {
        public string serviceCodePmr { get; set; }
        public int serviceAmount { get; set; }
        public long? discountAmount { get; set; }
        public int?  discountPercent { get; set; }
       public string subClinicalVisitId { get; set; }
    }
    /// <summary>
    /// Changes one sub-clinical visit. Every number here is nullable, so a field left out stays
    /// null instead of becoming 0.
    /// </summary>
    public class UpdateSubclinicalInfoRequest
    {
        public string SubClinicalVisitId { get; set; }
        public string SupporterPmrId { get; set; }
        public string PerformerDoctorPmrId { get; set; }
        public int? Amount { get; set; }
        public double? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
        public string UserOnlinePmrId { get; set; }
        public int? StatusService { get; set; }
    }
    /// <summary>
    /// Changes the discount on a referenced visit's service, identified by visit id and service
    /// code.
    /// </summary>
    public class UpdateClinicalInfoRequest
    {
        public string RefVisitId { get; set; }
        public string RefServiceCode { get; set; }
        public long? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
        public string UserOnlinePmrId { get; set; }
    }
    /// <summary>
    /// Batch change for one visit and room. ListInvoice, InvoiceUpdates and InvoiceRemoves each
    /// hold InvoiceFromPmrRequest items, and any of the three may be null.
    /// </summary>
    public class AddListInvoiceRequest
    {
        public List<InvoiceFromPmrRequest> ListInvoice { get; set; }
        public List<InvoiceFromPmrRequest> InvoiceUpdates { get; set; }
        public List<InvoiceFromPmrRequest> InvoiceRemoves { get; set; }
        public string DoctorPmrId { get; set; }
        public string VisitPmrId { get; set; }
        public string RefVisitPmrId { get; set; }
        public string RoomPmrId { get; set; }
    }
    /// <summary>
    /// One invoice line. Fee is a non-nullable long and ServiceAmount an int, so both read 0 when
    /// omitted, while NumberOrder and the discounts can stay null.
    /// </summary>
    public class InvoiceFromPmrRequest
    {
        public string ServiceCodePmr { get; set; }
        public int ServiceAmount { get; set; }
        public double? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
        public string SubClinicalVisitId { get; set; }
        public long Fee { get; set; }
        public string ExcutionPlace { get; set; }
        public int? NumberOrder { get; set; }
        public string ErrorMsg { get; set; }
    }

}
