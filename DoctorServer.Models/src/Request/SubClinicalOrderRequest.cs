/*
 * Defines a subclinical order payload, a CodeMapSystemRequest made of three strings, and
 * ListSubClinicalOrderRequest, which wraps a list of order payloads.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
	[Serializable()]
	public class SubClinicalOrderRequest
	{
        public string Id { get; set; }
        public string ROSCategoryId { get; set; }
        public string Name { get; set; }

        public string ROS { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Type, ServiceCost and InsuranceCost are nullable, so each can be left unset instead of
        /// defaulting.
        /// </summary>
        public SubClinicalType? Type { get; set; }
        public List<string> OTCodes { get; set; }
        public float? ServiceCost { get; set; }
        public float? InsuranceCost { get; set; }
        public string Modality { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Typed as CodeMapSystem rather than CodeMapSystemRequest, so the entries bind to that
        /// other type.
        /// </summary>
        public List<CodeMapSystem> ListCodeMapSystem { get; set; }
    }

    public class CodeMapSystemRequest
    {
        public string OtherSystemCodeId { get; set; }
        public string OtherSystem { get; set; }
        public string OtherSubClinicalCode { get; set; }
    }

    [Serializable()]
    public class ListSubClinicalOrderRequest
    {
        public List<SubClinicalOrderRequest> SubClinicalOrderRequests { get; set; }
    }
}
