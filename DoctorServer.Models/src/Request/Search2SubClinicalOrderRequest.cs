/*
 * Search filter for sub-clinical orders on a visit, narrowed by ROS category, int type, modality
 * and free text.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class Search2SubClinicalOrderRequest
    {
        public string VisitId { get; set; }
        public string RosCategoryId { get; set; }

        public int Type { get; set; }
        public string Modality { get; set; }
        public string TextSearch { get; set; }
    }
}
