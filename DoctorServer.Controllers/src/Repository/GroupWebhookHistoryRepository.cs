/*
 * Stores and reads webhook delivery history records in MongoDB through a DatabaseContext, built
 * either from injected settings or from two app config keys. Records are inserted one at a time.
 * Reads either fetch every entry for a trigger, or apply a seven-day window narrowed by whichever
 * optional criteria are given, returning the newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using Microsoft.Extensions.Options;
using DoctorServer.Controllers.Interface;
using System.Configuration;
using DoctorServer.Models;
using MongoDB.Bson;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using MongoDB.Bson.Serialization;

namespace DoctorServer.Controllers.Repository
{
    public class GroupWebhookHistoryRepository : IGroupWebhookHistoryRepository
    {
        private readonly DatabaseContext _context = null;

        public GroupWebhookHistoryRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// If either config key is absent, _context stays null, and every method below then throws
        /// when called.
        /// </summary>
        public GroupWebhookHistoryRepository()
        {
            if (ConfigurationManager.AppSettings["MongoConnectionString"] != null && ConfigurationManager.AppSettings["MongoDatabase"] != null)
            {
                _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            }
        }


        public bool AddHistory(GroupWebhookHistory groupWebhookHistory)
        {
            _context.GroupWebhookHistorys.InsertOne(groupWebhookHistory);
            // Returns true whenever InsertOne returns; a failed insert shows up as an exception
            // from the driver, not as false.
            return true;
        }

        public List<GroupWebhookHistory> GetByTriggerId(ObjectId triggerId)
        {
           // Unlike GetList, this has no date window, so it returns all of the trigger's history.
           return _context.GroupWebhookHistorys.Find(h => h.TriggerId == triggerId).ToList();
        }

        public List<GroupWebhookHistory> GetList(ObjectId groupId, ObjectId triggerId, string eventName, int? status,string url)
        {
            // The window is measured from DateTime.Now at call time; a call at noon on day 10
            // matches entries from noon on day 3 onward.
            var query = Builders<GroupWebhookHistory>.Filter.Gte(en => en.CreatedDate, DateTime.Now.AddDays(-7));
            // ObjectId.Empty, a null or empty string, or a null status each skip their filter, and
            // every supplied criterion is ANDed.
            if (groupId != ObjectId.Empty)
            {
                query = Builders<GroupWebhookHistory>.Filter.And(query, Builders<GroupWebhookHistory>.Filter.Eq(en => en.GroupId, groupId)); 
            }
            if (triggerId != ObjectId.Empty)
            {
                query = Builders<GroupWebhookHistory>.Filter.And(query, Builders<GroupWebhookHistory>.Filter.Eq(en => en.TriggerId, triggerId));
            }
            if(!string.IsNullOrEmpty(eventName))
            {
                query = Builders<GroupWebhookHistory>.Filter.And(query, Builders<GroupWebhookHistory>.Filter.Eq(en => en.EventName, eventName));
            }
            if(!string.IsNullOrEmpty(url))
            {
                // The url is used as a case-insensitive regex pattern, so it matches anywhere in
                // the stored Url and its special characters apply: "a.b" also matches "axb".
                query = Builders<GroupWebhookHistory>.Filter.And(query, Builders<GroupWebhookHistory>.Filter.Regex(en => en.Url, BsonRegularExpression.Create(new Regex(url, RegexOptions.IgnoreCase))));
            }
            if (status.HasValue)
            {
                query = Builders<GroupWebhookHistory>.Filter.And(query, Builders<GroupWebhookHistory>.Filter.Eq(en => en.HTTPCode, status));
            }
            // Ordering by CreatedDate descending is applied to the list GetListObjectByQuery
            // returns.
            return _context.GetListObjectByQuery<GroupWebhookHistory>(query, "GroupWebhookHistory").OrderByDescending(t => t.CreatedDate).ToList();
        }
    }
}
