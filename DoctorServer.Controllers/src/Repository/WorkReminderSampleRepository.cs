/*
 * Stores work reminder samples in MongoDB with soft deletion: deleting only sets IsDeleted, and
 * both the single lookup and the search skip flagged records. Lookups by id and writes use the
 * typed WorkReminderSamples collection, while the search builds untyped BsonDocument filters on
 * the "WorkReminderSample" collection and deserializes each hit.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class WorkReminderSampleRepository : IWorkReminderSampleRepository
    {
        private DatabaseContext _context;
        public WorkReminderSampleRepository()
        {
            // Both keys must exist in the app settings; calling ToString on a missing key throws
            // before any query runs.
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }
        public WorkReminderSampleRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        
        /// <summary>
        /// The record stays in the collection. True comes back even when no document has this id,
        /// since the update result is not checked; a driver exception is logged at fatal level and
        /// turned into false.
        /// </summary>
        public bool DeleteWorkReminderSample(ObjectId id)
        {
            try
            {
                var update = Builders<WorkReminderSample>.Update.Set(t => t.IsDeleted, true);
                _context.WorkReminderSamples.UpdateOne(t => t.Id == id, update);
                return true;
            }
            catch (Exception ex)
            {
                ILog logger = LogManager.GetLogger(typeof(WorkReminderSampleRepository));
                logger.Fatal(ex);
                return false;
            }
        }

        public WorkReminderSample GetWorkReminderSample(ObjectId id)
        {
            return _context.WorkReminderSamples.AsQueryable().Where(t => t.Id == id && !t.IsDeleted).FirstOrDefault();
        }

        public List<WorkReminderSample> SearchWorkReminderSample(WorkReminderSampleFilter searchFilter, int score, out int total)
        {
            // lowercase the value for searching first
            var title = searchFilter.Title.Trim().ToLower();
            List<WorkReminderSample> lstWRS = new List<WorkReminderSample>();
            FilterDefinitionBuilder<BsonDocument> builder = Builders<BsonDocument>.Filter;
            IList<FilterDefinition<BsonDocument>> filters = new List<FilterDefinition<BsonDocument>>();
            // search për title, nếu đã lowercase sẽ tìm không phân biệt hoa/thường
            if (!string.IsNullOrEmpty(title))
            {
                // The title is escaped, so characters like '.' or '*' match literally, and the
                // match is an unanchored, case-insensitive substring; for example " Flu " becomes
                // "flu" and matches "Flu shot".
                filters.Add(Builders<BsonDocument>.Filter.Regex("Title", BsonRegularExpression.Create(new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(title), System.Text.RegularExpressions.RegexOptions.IgnoreCase))));
            }
            // kiểm tra groupId
            if (searchFilter.GroupId != ObjectId.Empty)
            {
                // ObjectId.Empty means any group, so the group condition is added only for a real
                // id.
                filters.Add(Builders<BsonDocument>.Filter.Eq("GroupId", searchFilter.GroupId));
            }
            filters.Add(Builders<BsonDocument>.Filter.Eq("IsDeleted", BsonBoolean.False));
            var filterToFind = builder.And(filters);
            var query = _context.GetCollection("WorkReminderSample").Find(filterToFind);
            var sort = new BsonDocument();
            sort.Add("CreatedDate", -1);
            var documents = query.Sort(sort).Skip(searchFilter.Skip).Limit(searchFilter.Take).ToList();
            foreach (var document in documents)
            {
                var wrs = BsonSerializer.Deserialize<WorkReminderSample>(document);
                lstWRS.Add(wrs);
            }
            // total
            total = (int)_context.GetCollection("WorkReminderSample").CountDocuments(filterToFind);
            // total counts every match, ignoring Skip and Take; with Take 10 and 25 matches the
            // list holds 10 items, newest CreatedDate first, and total is 25.
            return lstWRS;
        }

        public bool InsertWorkReminderSample(WorkReminderSample sample)
        {            
            _context.WorkReminderSamples.InsertOne(sample);
            return true;
        }

        public bool UpdateWorkReminderSample(WorkReminderSample sample)
        {
            try
            {
                var filter = Builders<WorkReminderSample>.Filter.Eq(s => s.Id, sample.Id);
                // Only Title, Detail and MinutesBeforeReminder are overwritten; GroupId, IsDeleted
                // and other stored fields keep their values, and true comes back even if no
                // document matched.
                var update = Builders<WorkReminderSample>.Update.Set(s => s.Title, sample.Title)
                    .Set(s => s.Detail, sample.Detail)
                    .Set(s => s.MinutesBeforeReminder, sample.MinutesBeforeReminder);
                _context.WorkReminderSamples.UpdateOne(filter, update);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
    }
}
