using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class VisitReturnForReport : VisitReturn
    {
        public string MedicalHistory { get; set; } // Tiền sử bệnh
        public string MedicationsUsed { get; set; } // Thuốc đã sử dụng
        public string Examination { get; set; } // Khám
        public string Treatments { get; set; } // Xử trí
        public string CurrentCondition { get; set; } // Tình trạng hiện tại
        public string NextTreatmentPlan { get; set; } // Hướng xử trí tiếp theo
        public string VitalSign { get; set; } // TEMP (Dấu hiệu sinh tồn tạo từ EFORM_RESPIRATORY)
        /// <summary>
        /// This starts as an empty list, so a report built without sub-clinical visits loops over
        /// nothing instead of failing on null.
        /// </summary>
        public List<SubClinicalVisitSmallReturn> SubClinicalVisit { get; set; } = new List<SubClinicalVisitSmallReturn>();
        public string QRURL { get; set; }
    }
}
