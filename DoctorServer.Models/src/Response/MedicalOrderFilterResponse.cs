/*
 * Returns a page of medical orders: a long total plus items that give each order's type, privacy
 * and groups, and its creator and modifier by both id and name.
 */
namespace DoctorServer.Models.Response
{
    using System;
    using System.Collections.Generic;

    public class MedicalOrderFilterResponse
    {
        public long Total { get; set; }
        public List<MedicalOrderFilterItem> Data { get; set; }
    }

    public class MedicalOrderFilterItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public OrderType Type { get; set; }

        public OrderPrivacy Privacy { get; set; }

        /// <summary>
        /// GroupIds and GroupNames are two separate lists, and nothing here ties their lengths or
        /// order together.
        /// </summary>
        public List<string> GroupIds { get; set; }

        public List<string> GroupNames { get; set; }

        public string CreatorId { get; set; }

        public string CreatorName { get; set; }

        public string ModifierId { get; set; }

        public string ModifierName { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime ModifiedDate { get; set; }
    }
}
