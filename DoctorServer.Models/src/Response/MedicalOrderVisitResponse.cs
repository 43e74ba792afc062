/*
 * Carries one medical order visit. It holds ids and names for the order, its creator, its executor
 * and the patient, nullable creation and execution times, and a nested list of
 * MedicalOrderResponse items.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class MedicalOrderVisitResponse
    {
        public string Id { get; set; }
        public string MedicalOrderId { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string CreatorId { get; set; }
        public string CreatorName { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ExecuteDate { get; set; }
        public string ExecutorId { get; set; }
        public string ExecutorName { get; set; }
        public MedicalOrderStatus Status { get; set; }
        /// <summary>
        /// Set separately from Status, and nothing here keeps the two in step.
        /// </summary>
        public string StatusText { get; set; }
        public List<MedicalOrderResponse> OrderResponse { get; set; }
        public string PatientId { get; set; }
        public string PatientName { get; set; }
        public string PatientCode { get; set; }
        public string VisitId { get; set; }
        public string OtherInfo { get; set; }

    }
}
