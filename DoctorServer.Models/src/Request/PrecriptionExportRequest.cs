using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class PrecriptionExportRequest
    {
        public string visitId { get; set; }
        public string visitCode { get; set; }
        public string prescriptionId { get; set; }
        public string PatientId { get; set; }
        public string PatientName { get; set; }
        public string PatientCode { get; set; }
        public string DoctorComment { get; set; }
        public string RecipientName { get; set; }
        public string RecipientPhoneNo { get; set; }
        public string RecipientAddress { get; set; }

        /// <summary>
        /// Kế hoạch giao nhận đã lập: lưu thông tin 
        /// khoảng thời gian giao nhận cụ thể 
        /// - hoặc ghi chú về thời gian và giờ hẹn nhận đơn thuốc
        /// </summary>
        public string RecipientTimePlan { get; set; }
        public string RecipientNote { get; set; }
        /// <summary>
        /// PaymentMethod is a nullable int here, but a PrescriptionPaymentMethod enum in
        /// PrescriptionRequest.
        /// </summary>
        public int? PaymentMethod { get; set; }
        public List<MedicationItem> ListMedicines { get; set; }
        public string DoctorId { get; set; }
    }
    public class MedicationItem
    {
        public string Pmrcode { get; set; }
        public string MedicationName { get; set; }
        public string UnitName { get; set; }
        public int Amount { get; set; }
        /// <summary>
        /// Amount and ExistingAmount are non-nullable ints that bind as 0 when omitted, while
        /// Priority may be null.
        /// </summary>
        public int ExistingAmount { get; set; }
        public int? Priority { get; set; }
    }
}
