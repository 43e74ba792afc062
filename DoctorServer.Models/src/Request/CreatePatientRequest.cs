/*
 * Gathers what is sent to register a patient with a first visit: identity, contact and address
 * codes, visit times and type, staff ids, disease codes, and lists of ObservationHIS and
 * ServiceHIS items. Those two item classes are also used by CreateVisitRequest and
 * HisVisitAddSubclinicalVisitRequest in this namespace. None of the three classes holds any logic;
 * they are plain property bags for binding and serialization.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class CreatePatientRequest
    {
        public string FullName { get; set; }
        public string VisitId { get; set; }
        public string HISVisitCode { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Kind Local makes the MongoDB serializer return this date converted to local time when it
        /// is read back from BSON. The other date properties have no such option and keep the
        /// driver's default UTC handling. DOB is not nullable, so an omitted value stays
        /// DateTime.MinValue.
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime DOB { get; set; }
        public string DobString { get; set; }
        public int Sex { get; set; }
        public string IdNumber { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string ProvinceCode { get; set; }
        public string DistrictCode { get; set; }
        public string WardCode { get; set; }
        public string Avatar { get; set; }
        public string BHYTCode { get; set; }
        public DateTime? ValidDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string GroupId { get; set; }
        public string DoctorId { get; set; }
        public DateTime? VisitDate { get; set; }
        public DateTime? VisitEndDate { get; set; }
        public string Reason { get; set; }

        public string ClinicalInfomation { get; set; }

        public string CreatorId { get; set; }

        public VisitType Type { get; set; }

        public List<string> AdditionImages { get; set; }

        public string MainDoctor { get; set; }
        public string PresenterDoctor { get; set; }

        public string AppointmentId { get; set; }

        public DateTime? DateOfDiagnosis { get; set; }
        public DateTime? DateOfSymptom { get; set; }
        public string DoctorInCareDoct { get; set; }
        public string NursingInCare { get; set; }
        public string Volunteer { get; set; }

        public List<ObservationHIS> ObservationHISs { get; set; }
        public List<ServiceHIS> ServiceHISs { get; set; }

        public string RoomPmrId { get; set; }

        public List<string> DiseaseCodes { get; set; }
        public string DiagnoseInit { get; set; }

        //Mức độ
        public int? Priority { get; set; }
    }

    public class ObservationHIS
    {
        public string CodeMap { get; set; }
        public string CodeSystem { get; set; }
        /// <summary>
        /// Value is a float, while ServiceHIS.Price is a decimal, so the two lists carry numbers at
        /// different precision.
        /// </summary>
        public float Value { get; set; }
    }

    public class ServiceHIS
    {
        public string CodeMap { get; set; }
        public int Amount { get; set; }
        public decimal Price { get; set; }
        public int InvoiceId { get; set; }
        public string ExecutionPlace { get; set; }
        public int ServiceType { get; set; }
        public string RoomId { get; set; }
        /// <summary>
        /// PartnerId and OrderNumber are nullable, so absent values stay null. Amount, InvoiceId
        /// and ServiceType are plain ints that default to 0.
        /// </summary>
        public int? PartnerId { get; set; }
        public int? OrderNumber { get; set; }
        public string RefVisitId { get; set; }


    }
}
