/*
 * Records webhook trigger documents in a MongoDB collection and looks them up by reference, using
 * a DatabaseContext built from injected settings or from app config. Triggers are inserted as
 * given and later read back by either of two reference fields.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;


namespace DoctorServer.Controllers.Repository
{
    public class GroupWebhookTriggerRepository : IGroupWebhookTriggerRepository
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GroupWebhookTriggerRepository));
        private readonly DatabaseContext _context = null;

        public GroupWebhookTriggerRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// Without both config keys, _context remains null and later calls throw.
        /// </summary>
        public GroupWebhookTriggerRepository()
        {
            if (ConfigurationManager.AppSettings["MongoConnectionString"] != null &&
                ConfigurationManager.AppSettings["MongoDatabase"] != null)
            {
                _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            }
        }

        public bool AddWebhookTrigger(GroupWebhookTrigger webhookTrigger)
        {
            _context.GroupWebhookTriggers.InsertOne(webhookTrigger);
            return true;
        }

        /// <summary>
        /// With no otherReferenceId, only ReferenceId is matched; otherwise the two filters are
        /// ORed, so ids A and "x" return triggers whose ReferenceId is A or whose OtherReferenceId
        /// is "x".
        /// </summary>
        public List<GroupWebhookTrigger> FindByReference(ObjectId referenceId, string otherReferenceId = null)
        {
            var filter = Builders<GroupWebhookTrigger>.Filter.Eq(x => x.ReferenceId, referenceId);
            if (!string.IsNullOrEmpty(otherReferenceId))
            {
                filter |= Builders<GroupWebhookTrigger>.Filter.Eq(x => x.OtherReferenceId, otherReferenceId);
            }
            return _context.GroupWebhookTriggers.Find(filter).ToList();
        }
    }
}
