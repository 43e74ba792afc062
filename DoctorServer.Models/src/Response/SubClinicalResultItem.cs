/*
 * Carries one subclinical result. It links to a subclinical visit, its visit, a related visit and
 * the order it answers. It holds report strings, the conclusion, the doctors and technician
 * involved, dates, a PACS link, the source that created it and a status string.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class SubClinicalResultItem
    {
        public string Id { get; set; }
        public string SubClinicalVisitId { get; set; }
        public string VisitId { get; set; }
        public string RefVisitId { get; set; }
        public string SubClinicalOrderId { get; set; }
        /// <summary>
        /// KeyImages reuses VisitImageReturn, so each entry carries its own privacy and key-image
        /// fields.
        /// </summary>
        public List<VisitImageReturn> KeyImages { get; set; }
        public List<string> Reports { get; set; }
        public string Conlusion { get; set; }
        public string Description { get; set; }
        public string ReadDoctor { get; set; }
        public string Technician { get; set; }
        public string AppprovedDoctor { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Name { get; set; }
        public DateTime VisitDate { get; set; } //(DATE CLS thực hiện)
        public string PacsUrl { get; set; }
        public Source Source { get; set; } // Nguồn tạo kq CLS
        public string ReferenceId { get; set; } // Id phiếu CLS phía HIS
        public string Status { get; set; }
    }    
}
