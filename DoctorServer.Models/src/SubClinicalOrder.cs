using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
#if false // SubClinicalType is built from SubClinicalType.cs; this copy stays out of the build.
    /// <summary>
    /// Enums are stored as their integer values by default, so keep these explicit numbers;
    /// renumbering changes the meaning of stored documents.
    /// </summary>
    public enum SubClinicalType
    {
        Test = 0,
        DiagnosticImaging = 1,
        ProcedureSurgery = 2
    }
#endif

    /// <summary>
    /// Catalog entry for a test, imaging study or procedure.
    /// </summary>
    public class SubClinicalOrder : MongoObject
    {

        public ObjectId ROSCategoryId { get; set; }
        /// <summary>
        /// Tên CLS
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Tên không dấu
        /// </summary>
        public string UnsignName { get; set; }
        /// <summary>
        /// Danh mục tên 
        /// </summary>
        public string ROS { get; set; }



        /// <summary>
        /// Mã CLS
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// CLS / CĐHA / Thủ thuật, phẫu thuật
        /// </summary>
        public SubClinicalType? Type { get; set; }

        /// <summary>
        /// Mã thầu Bảo hiểm y tế
        /// </summary>
        public List<string> OTCodes { get; set; }


        /// <summary>
        /// Giá dịch vụ
        /// </summary>
        public float? ServiceCost { get; set; }
        /// <summary>
        /// Giá bảo hiểm y tế chi trả
        /// </summary>
        public float? InsuranceCost { get; set; }
        /// <summary>
        /// Modality
        /// </summary>
        public string Modality { get; set; }

        /// <summary>
        /// Fee is not nullable, so an unset fee reads as 0, while ServiceCost and InsuranceCost can
        /// be null.
        /// </summary>
        public float Fee { get; set; }

        /// <summary>
        /// Each entry pairs an OtherSystem with that system's code for this order.
        /// </summary>
        public List<CodeMapSystem> ListCodeMapSystem { get; set; }

        /// <summary>
        /// Tên viết tắt dịch vụ hệ thống tham chiếu
        /// </summary>
        public string ReferenceSystem { get; set; }
        /// <summary>
        /// Có hiển thị không
        /// </summary>
        public bool IsActive { get; set; } = true;
    }
    /// <summary>
    /// Embedded in SubClinicalOrder.
    /// </summary>
    public  class CodeMapSystem
    {

        public ObjectId OtherSystemCodeId { get; set; }
        public string OtherSystem { get; set; }
        // ma CLS cua he thong khac
        public string OtherSubClinicalCode { get; set; }
    }
}
