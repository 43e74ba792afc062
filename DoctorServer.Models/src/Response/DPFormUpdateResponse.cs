/*
 * Shapes a DPForm for update responses. It is either built empty and filled by setters, or copied
 * from a DPForm through the second constructor.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class DPFormUpdateResponse
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public bool IsDeleted { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public List<PageForm> Pages { get; set; }

        public List<FormFormulaResponse> Formulas { get; set; }

        public List<CommonInfoEmbeded> CommonInfos { get; set; }

        public PrivacyPolicy RangeSharing { get; set; }

        public PrivacyPolicy PrivacyPolicy { get; set; }

        public PrivacyUse PrivacyUse { get; set; }

        public string CreatorId { get; set; }

        public string Elements { get; set; }

        public string Panel { get; set; }

        public DPFormUpdateResponse()
        {
        }

        /// <summary>
        /// Turns the form's ids into strings and takes the other fields as they are. Formulas,
        /// RangeSharing and PrivacyPolicy are not assigned here, so they keep their defaults until
        /// a caller sets them. A null dPForm throws on the first access.
        /// </summary>
        public DPFormUpdateResponse(DPForm dPForm)
        {
            Id = dPForm.Id.ToString();
            GroupId = dPForm.GroupId.ToString();
            CreatorId = dPForm.CreatorId.ToString();
            IsDeleted = dPForm.IsDeleted;
            Name = dPForm.Name;
            Description = dPForm.Description;
            CommonInfos = dPForm.CommonInfos;
            PrivacyUse = dPForm.PrivacyUse;

            Pages = dPForm.Pages;
            Panel = dPForm.Panel;
            Elements = dPForm.Elements;
        }
    }
}
