/*
 * Describes one image attached within a group: who created it and who last changed it, its URL and
 * title, its privacy policy as an enum, whether it is disabled and an external link.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class VisitImageResponse
    {
        public string Id { get; set; }
        public string CreatorId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ImageURL { get; set; }
        public string Title { get; set; }
        public string ModifierId { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string GroupId { get; set; }
        public PrivacyPolicy PrivacyPolicy { get; set; }
        public bool Disabled { get; set; }
        public string ExternalLink { get; set; }
    }
}
