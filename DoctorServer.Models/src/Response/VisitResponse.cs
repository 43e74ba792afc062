/*
 * Holds two response shapes for visits. VisitResponse gives a list row with patient details, visit
 * date and reason, the assigned doctor and doctor group, and a diagnosis. RelatedVisitResponse
 * links a visit to a related visit and the service billed, with its price and discounts.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class VisitResponse
    {
        public int Stt { get; set; }
        public int Sttsearchresult { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// YOB and DOB are strings here, unlike the DateTime birth dates used in other visit
        /// shapes.
        /// </summary>
        public string YOB { get; set; }
        public string DOB { get; set; }
        public string Id { get; set; }
        public string Code { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Yearold and Age are separate ints, and each is set on its own.
        /// </summary>
        public int Yearold { get; set; }
        public int Gender { get; set; }
        public string GenderText { get; set; }
        public DateTime VisitDate { get; set; }
        public string VisitReason { get; set; }
        public string ImageUrl { get; set; }
        public int Age { get; set; }
        public string Province { get; set; }
        public string DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string GroupDoctorId { get; set; }
        public string GroupDoctorName { get; set; }
        public string Diagnose { get; set; }
    }

    public class RelatedVisitResponse
    {
        public string VisitId { get; set; }
        public string RefVisitId { get; set; }
        public string DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string ServiceId { get; set; }
        public string ServiceName { get; set; }
        /// <summary>
        /// ServicePrice is a nullable decimal, while DiscountAmount is a nullable long.
        /// </summary>
        public decimal? ServicePrice { get; set; }
        public long? DiscountAmount { get; set; }
        public int? DiscountPercent { get; set; }
    }
}
