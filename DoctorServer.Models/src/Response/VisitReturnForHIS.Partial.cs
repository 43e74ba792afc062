using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class VisitReturnForHIS : VisitReturn
    {
        public string PresenterDoctorId { get; set; } // Mã bác sỹ SCĐ
        /// <summary>
        /// Both lists stay null until assigned, because this class sets no initial value for them.
        /// </summary>
        public List<SubClinicalVisit> ListSubClinicalVisit { get; set; } // DSDV từ HIS
        public List<SubClinicalResult> ListSubClinicalResult { get; set; } // DSKQDV từ HIS
    }
}
