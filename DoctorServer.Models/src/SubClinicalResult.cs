using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;

namespace DoctorServer.Models
{
   /// <summary>
   /// Result of one ordered item, tied to the visit and to the catalog order.
   /// </summary>
   public class SubClinicalResult
        : MongoObject
    {
        public MongoDB.Bson.ObjectId SubClinicalVisitId { get; set; }//id cua dich vu trong hoa don

        public MongoDB.Bson.ObjectId VisitId { get; set; } // id của VisitForm       
        
        public MongoDB.Bson.ObjectId SubClinicalOrderId { get; set; } // id của danh mục trong hệ thống

        public List<VisitImage> KeyImages { get; set; } // list image           

        public List<string> Reports { get; set; } // list file đính kèm, ảnh text: pdf,doc....

        public string Conlusion { get; set; } // chuẩn đoán 

        public string Description { get; set; } // Description -> demmonstration

        // Bac si doc 
        public string ReadDoctor { get; set; } 

        /// <summary>
        /// The doctor and technician ids here are strings, unlike the ObjectId links above, so
        /// compare them as text.
        /// </summary>
        public string ReadDoctorId { get; set; }
        // Bác sĩ duyet
        public string AppprovedDoctor { get; set; }

        public string AppprovedDoctorId { get; set; }
        // Ky thuat vien
        public string Technician { get; set; }

        public string TechnicianId { get; set; }

        /// <summary>
        /// Report id from the PACS side, kept as a string.
        /// </summary>
        public string ReportIdFromPacs { get; set; }

        /// <summary>
        /// Deletion is a flag; the result document stays stored.
        /// </summary>
        public bool IsDeleted { get; set; }

        public string PacsUrl { get; set; }


    }
}
