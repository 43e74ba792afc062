/*
 * A flat Solr document that mirrors many Visit fields. Ids are strings here, enums such as
 * PatientSex, VisitType and Status are ints, and diseases are split into DiseaseCodes and
 * DiseaseNames. SolrNet maps each property through its SolrField attribute and uses Id as the
 * unique key. Instance hands the same object back on one thread, so ClearData must run before
 * filling it for another visit. Otherwise any field left unset keeps the previous visit's value.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using SolrNet.Attributes;
namespace DoctorServer.Models
{
    /// <summary>
    /// Solr document for a visit. The private constructor and Instance give one object per
    /// thread, so callers on the same thread fill and read the same fields, while callers on
    /// other threads do not see those values.
    /// </summary>
    public sealed class VisitSolr
    {
        /// <summary>
        /// Private, so Instance is the only way to get an object. The three lists start empty, so
        /// callers can Add to them without a null check.
        /// </summary>
        VisitSolr()
        {
            DiseaseCodes = new List<string>();
            DiseaseNames = new List<string>();
            SharedToGroupIds = new List<string>();
        }



        /// <summary>
        /// ThreadStatic gives each thread its own copy of this field. A field initializer would run
        /// for only one thread, which is why Instance creates the object lazily.
        /// </summary>
        [ThreadStatic]
        static VisitSolr threadInstance;

        /// <summary>
        /// Creates the object on the first access on each thread, then returns that same object.
        /// For example, two calls on thread A get one object, and a call on thread B gets another.
        /// Code that resumes on another thread, as async continuations can, sees a different
        /// instance.
        /// </summary>
        public static VisitSolr Instance { get { return threadInstance ?? (threadInstance = new VisitSolr()); } }


        /// <summary>
        /// Sets strings to "", nullable dates to null, numbers to 0 and the lists to new empty
        /// lists. Id and Status are not reset, so each fill has to assign them.
        /// </summary>
        public void ClearData()
        {
            VisitId = "";
            PatientId = "";
            CreatedDate = null;
            ModifiedDate = null;
            PatientName = "";
            PatientUnsignedName = "";
            PatientSex = 0;
            PatientCode = "";
            IDNumber = "";
            YOB = 0;
            DOB = null;
            DOBString = "";
            YOBSearch = "";
            PhoneNo = "";
            Address = "";
            ROS = "";
            GroupId = "";
            DoctorId = "";
            CreatorId = "";
            VisitType = 0;
            VisitReason = "";
            VisitDate = null;
            VisitEndDate = null;
            ClinicalInfomation = "";
            // Replaces the lists instead of clearing them, so a list handed out earlier from this
            // instance keeps its contents.
            DiseaseCodes = new List<string>();
            DiseaseNames = new List<string>();
            SharedToGroupIds = new List<string>();
            ReferenceCode = "";
            HisCode = "";
            Conclusion = "";
        }
        /// <summary>
        /// Maps Id to Solr's unique key "id". Adding a document with an existing id replaces the
        /// stored one.
        /// </summary>
        [SolrUniqueKey("id")]
        public string Id { get; set; }

        [SolrField("VisitId")]
        public string VisitId { get; set; }
        [SolrField("PatientId")]
        public string PatientId { get; set; }

        [SolrField("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [SolrField("ModifiedDate")]
        public DateTime? ModifiedDate { get; set; }

        [SolrField("PatientName")]
        public string PatientName { get; set; }

        [SolrField("PatientUnsignedName")]
        public string PatientUnsignedName { get; set; }

        /// <summary>
        /// An int where Visit uses the Sex enum; it holds the enum's underlying number.
        /// </summary>
        [SolrField("PatientSex")]
        public int PatientSex { get; set; }

        [SolrField("PatientCode")]
        public string PatientCode { get; set; }

        [SolrField("IDNumber")]
        public string IDNumber { get; set; }

        [SolrField("YOB")]
        public int YOB { get; set; }

        [SolrField("DOB")]
        public DateTime? DOB { get; set; }

        [SolrField("DOBString")]
        public string DOBString { get; set; }

        [SolrField("YOBSearch")]
        public string YOBSearch { get; set; }

        [SolrField("PhoneNo")]
        public string PhoneNo { get; set; }

        [SolrField("Address")]
        public string Address { get; set; }

        [SolrField("ROS")]
        public string ROS { get; set; }

        [SolrField("GroupId")]
        public string GroupId { get; set; }

        [SolrField("DoctorId")]
        public string DoctorId { get; set; }

        [SolrField("CreatorId")]
        public string CreatorId { get; set; }

        [SolrField("VisitType")]
        public int VisitType { get; set; }

        [SolrField("VisitReason")]
        public string VisitReason { get; set; }

        [SolrField("VisitDate")]
        public DateTime? VisitDate { get; set; }

        [SolrField("VisitEndDate")]
        public DateTime? VisitEndDate { get; set; }

        [SolrField("ClinicalInfomation")]
        public string ClinicalInfomation { get; set; }

        /// <summary>
        /// A list property, so it maps to a multivalued Solr field with one value per disease code.
        /// </summary>
        [SolrField("DiseaseCodes")]
        public List<string> DiseaseCodes { get; set; }

        [SolrField("DiseaseNames")]
        public List<string> DiseaseNames { get; set; }

        [SolrField("Status")]
        public int Status { get; set; }

        [SolrField("SharedToGroupIds")]
        public List<string> SharedToGroupIds { get; set; }
        [SolrField("ReferenceCode")]
        public string ReferenceCode { get; set; }
        [SolrField("HisCode")]
        public string HisCode { get; set; }
        [SolrField("Conclusion")]
        public string Conclusion { get; set; }
    }
}
