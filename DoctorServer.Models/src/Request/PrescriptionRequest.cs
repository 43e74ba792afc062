/*
 * Prescription payloads: a short create form, the full prescription with delivery details and
 * medication lines, and an approval with a message. It also holds reusable samples with their own
 * lighter medication lines. Only AddPrecriptionRequest is marked Serializable, and none of these
 * types has validation attributes.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class AddPrecriptionRequest
    {
        public string Title { get; set; }
        public int Status { get; set; }
        public string VisitId { get; set; }
    }
    /// <summary>
    /// Full prescription for a visit, patient and group, with creator and updater info and a doctor
    /// comment. It also holds an optional revisit interval and date, recipient delivery details, an
    /// optional payment method and the medication lines.
    /// </summary>
    public class PrescriptionRequest
    {
        public string Title { get; set; }
        public string PrescriptionId { get; set; }
        public string VisitId { get; set; }
        public string GroupId { get; set; }
        public string PatientId { get; set; }
        public string CreatorId { get; set; }
        public string CreatorRole { get; set; }
        public string UpdatorId { get; set; }
        public string DoctorComment { get; set; }
        public int? VisitAgainAfter { get; set; }
        public DateTime? ReExaminationDate { get; set; }
        public string RecipientName { get; set; }
        public string RecipientPhoneNo { get; set; }
        public string RecipientAddress { get; set; }
        public string RecipientTimePlan { get; set; }
        public string RecipientNote { get; set; }
        public PrescriptionPaymentMethod? PaymentMethod { get; set; }
        public List<MedicationPrescriptionDetail> MedicationRequests { get; set; }
    }
    /// <summary>
    /// One medication line; Amount, ExistingAmount and Order are plain ints that read 0 when the
    /// client omits them.
    /// </summary>
    public class MedicationPrescriptionDetail
    {
        public string Text { get; set; }
        public string MedicationId { get; set; }
        public string MedicationName { get; set; }
        public string MedicationCode { get; set; }
        public string ActiveIngredient { get; set; }
        public string UnitName { get; set; }
        public int Amount { get; set; }
        public int ExistingAmount { get; set; }
        public int Order { get; set; }
        public bool IsFunctionalFoods { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// A per-line flag that defaults to false when not sent.
        /// </summary>
        public bool IsNewOrUpdate { get; set; }
    }
    public class ApprovePrescriptionRequest
    {
        public string PrescriptionId { get; set; }
        public string Message { get; set; }
    }
    /// <summary>
    /// Reusable prescription template for a group, with the creator's id and name, a comment and
    /// its medication lines.
    /// </summary>
    public class PrescriptionSampleRequest
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string GroupId { get; set; }
        public string CreatorId { get; set; }
        public string CreatorName { get; set; }
        public string DoctorComment { get; set; }
        public List<MedicationPrescriptionSampleDetailRequest> MedicationRequests { get; set; }
    }
    /// <summary>
    /// Template line like MedicationPrescriptionDetail, but without the code, existing amount,
    /// order, food flag or update flag.
    /// </summary>
    public class MedicationPrescriptionSampleDetailRequest
    {
        public string Text { get; set; }
        public string MedicationId { get; set; }
        public string MedicationName { get; set; }
        public string ActiveIngredient { get; set; }
        public string UnitName { get; set; }
        public int Amount { get; set; }
        public string Content { get; set; }
    }
}
