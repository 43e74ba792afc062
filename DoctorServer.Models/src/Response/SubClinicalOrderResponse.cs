/*
 * Describes one subclinical order as returned to clients: its codes, ROS category, type, costs and
 * mappings to external code systems. A smaller shape serves price checks. The type and the costs
 * are nullable, so values that were never set stay null.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class SubClinicalOrderResponse
    {
        public string Id { get; set; }
        public string ROSCategoryId { get; set; }
        public string ROS { get; set; } // Cấu trúc <S><1><2><3>
        public string Name { get; set; }
        public string Code { get; set; }
        public SubClinicalType? Type { get; set; }
        public List<string> OTCodes { get; set; }
        /// <summary>
        /// ServiceCost and InsuranceCost are kept apart; null means no value, not zero.
        /// </summary>
        public float? ServiceCost { get; set; }
        public float? InsuranceCost { get; set; }
        public string Modality { get; set; }
        public List<CodeMapSystem> ListCodeMapSystem { get; set; }
        public int Weight { get; set; }
        public bool IsActive { get; set; }
    }

    public class SubclinicalCheckPriceResponse
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public float? Price { get; set; }
        public string ExecutionPlace { get; set; } // Nơi thực hiện cận lâm sàng
    }
}
