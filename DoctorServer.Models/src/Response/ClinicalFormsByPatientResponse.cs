/*
 * Groups clinical forms under one group, listing web and mobile forms in two separate
 * BaseItemResponse lists.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class ClinicalFormsByPatientResponse
    {
        public string GroupName { get; set; }

        public string GroupId { get; set; }

        public List<BaseItemResponse> ClinicalFormsWeb { get; set; }

        public List<BaseItemResponse> ClinicalFormsMobile { get; set; }
    }
}
