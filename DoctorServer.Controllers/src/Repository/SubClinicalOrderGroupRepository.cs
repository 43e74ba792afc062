/*
 * Stores and queries sub-clinical order groups in MongoDB, soft-deleting records by setting
 * IsDeleted and leaving deleted records out of reads. Listing and search return only groups whose
 * privacy is InGroup or whose creator is the current user, newest first. Both page the results in
 * memory and report the full visible count through total. Search builds a raw BSON filter on the
 * named collection and deserializes each document before the privacy check.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Utilities;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;
using System.Linq.Expressions;

namespace DoctorServer.Controllers.Repository
{
    public class SubClinicalOrderGroupRepository : ISubClinicalOrderGroupRepository
    {
        /// <summary>
        /// Built by either constructor; every method reads and writes through it.
        /// </summary>
        private DatabaseContext _context;

        public SubClinicalOrderGroupRepository()
        {
            // Reads the connection string and database name from app settings; a missing key
            // yields null, and ToString on it throws.
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        public SubClinicalOrderGroupRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        //SubClinicalOrderGroup
        public bool DeleteSubClinicalOrderGroup(ObjectId id)
        {
            try
            {
                // Soft delete of the first match; true is returned even when no document has this
                // Id, because the update result is not checked.
                _context.SubClinicalOrderGroups.UpdateOne(t => t.Id == id, Builders<SubClinicalOrderGroup>.Update.Set(t => t.IsDeleted, true));
                return true;
            }
            catch (Exception ex)
            {

                // Failures are logged as fatal and reported as false instead of being thrown.
                var log = LogManager.GetLogger(typeof(SubClinicalOrderGroupRepository));
                log.Fatal(ex);
                return false;
            }
        }

        public SubClinicalOrderGroup GetSubClinicalOrderGroup(ObjectId id)
        {
            // A deleted group returns null, just like an unknown id.
            return _context.SubClinicalOrderGroups.AsQueryable().Where(t => t.Id == id && t.IsDeleted == false).FirstOrDefault();
        }

        public List<SubClinicalOrderGroup> GetSubClinicalOrderGroups(ObjectId groupId, ObjectId curUserId, int skip, int take, out int total)
        {
            // The whole visible set is loaded and sorted before paging.
            var conditions = _context.SubClinicalOrderGroups.AsQueryable().Where(t => t.GroupId == groupId && t.IsDeleted == false && (t.Privacy == SubClinicalOrderGroupPrivacy.InGroup || t.CreatorId == curUserId)).OrderByDescending(t => t.CreatedDate).ToList();
            total = 0;
            // A take of zero or less returns every match with total left at 0; for example, skip
            // 10 and take 5 over 23 matches gives total 23 and matches 11 to 15.
            if (take > 0)
            {
                total = conditions.Count;
                conditions = conditions.Skip(skip).Take(take).ToList();
            }
            return conditions;
        }

        public List<SubClinicalOrderGroup> SearchSubClinicalOrderGroup(SubClinicalOrderGroupFilter searchFilter, int score, out int total)
        {
            // Trimmed so surrounding spaces don't narrow the match.
            string condition = searchFilter.OrderGroupName.Trim().ToLower();

            List<SubClinicalOrderGroup> orderGroups = new List<SubClinicalOrderGroup>();
            
            var builder = Builders<BsonDocument>.Filter;
            var orConditions = new List<FilterDefinition<BsonDocument>>();
            if (!string.IsNullOrEmpty(condition))
            {
                // Escape makes the text match literally as a case-insensitive substring, so "a.b"
                // matches only a real dot.
                orConditions.Add(Builders<BsonDocument>.Filter.Regex("OrderGroupName", BsonRegularExpression.Create(new Regex(Regex.Escape(condition), RegexOptions.IgnoreCase))));
            }
            orConditions.Add(Builders<BsonDocument>.Filter.Eq("GroupId", searchFilter.GroupId));
            orConditions.Add(Builders<BsonDocument>.Filter.Eq("IsDeleted", false));
            // The collected conditions are joined with AND, despite the list name.
            var query = builder.And(orConditions);
            var connditions = _context.GetCollection("SubClinicalOrderGroup").Find(query).Sort(new BsonDocument { { "CreatedDate", -1 } }).ToList();
            foreach (var obs in connditions)
            {
                var sc = BsonSerializer.Deserialize<SubClinicalOrderGroup>(obs);
                // Privacy is checked before paging, so total counts every visible match.
                if(sc.Privacy == SubClinicalOrderGroupPrivacy.InGroup || sc.CreatorId == searchFilter.CurUserId) {
                    orderGroups.Add(sc);
                }
            }
            total = orderGroups.Count;
            // Skip applies even when Take is zero or less; for example, 7 visible groups with Skip
            // 5 and Take 0 give 2 items and total 7.
            var paged = orderGroups.Skip(searchFilter.Skip);
            if (searchFilter.Take > 0)
            {
                paged = paged.Take(searchFilter.Take);
            }
            orderGroups = paged.ToList();
            return orderGroups;
        }

        public bool InsertSubClinicalOrderGroup(SubClinicalOrderGroup orderGroup)
        {
            // No try block here, so insert errors reach the caller.
            _context.SubClinicalOrderGroups.InsertOne(orderGroup);
            return true;
        }

        public bool UpdateSubClinicalOrderGroup(SubClinicalOrderGroup orderGroup)
        {
            try
            {
                var filter = Builders<SubClinicalOrderGroup>.Filter.Eq(s => s.Id, orderGroup.Id);
                // Only these four fields change; all other stored fields are kept.
                var update = Builders<SubClinicalOrderGroup>.Update.Set(s => s.OrderGroupName, orderGroup.OrderGroupName)
                    .Set(s => s.Description, orderGroup.Description)
                    .Set(s => s.Privacy, orderGroup.Privacy)
                    .Set(s => s.ListOrderId, orderGroup.ListOrderId);

                _context.SubClinicalOrderGroups.UpdateOne(filter, update);
            }
            catch (Exception ex)
            {

                // Errors reach the caller; true is returned even if no document has this Id.
                throw ex;
            }

            return true;
        }
    }
}
