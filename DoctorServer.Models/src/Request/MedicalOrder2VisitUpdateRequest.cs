/*
 * Changes an order-to-visit record found by Id: a new status, an optional execution date and
 * free-text extra information.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class MedicalOrder2VisitUpdateRequest
    {
        public string Id { get; set; }
        public MedicalOrderStatus Status { get; set; }
        public DateTime? ExecuteDate { get; set; }
        public string OtherInfo { get; set; }
    }
}
