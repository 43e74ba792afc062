/*
 * Adds a list of ServiceHIS items to a visit and records the creator id.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class HisVisitAddSubclinicalVisitRequest
    {
        public string VisitId { get; set; }
        public string CreatorId { get; set; }
        public List<ServiceHIS> ServiceHISs { get; set; }
    }
}
