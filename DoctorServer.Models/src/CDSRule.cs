/*
 * Stored rule with a creator, a privacy setting, a list of group ids, an on/off status, a list of
 * Criteria conditions and a list of reminder actions. Each reminder action carries its own id, a
 * title, detail text and a minutes count.
 */
using System.Collections.Generic;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class CDSRule: MongoObject
    {
        public string Name { get; set; }
        public ObjectId CreatorId { get; set; }
        public string Creator { get; set; }
        public PrivacyUse PrivacyUse { get; set; }
        public List<ObjectId> GroupIds { get; set; }
        public string Description { get; set; }
        public bool Status { get; set; }
        public List<Criteria> Criterias { get; set; }
        public List<CSDRuleReminderSample> Actions { get; set; }
    }

    public class CSDRuleReminderSample
    {
        public ObjectId Id { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// Whole minutes held as an int with no default set, so an unset value is 0.
        /// </summary>
        public int MinutesBeforeReminder { get; set; }
    }
}
