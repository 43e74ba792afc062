/*
 * Stores and queries data access groups in a MongoDB collection and resolves their member ids
 * against the users collection. Each repository builds its own DatabaseContext from the
 * application settings, and every method works directly on that context's DataAccessGroups and
 * Users collections. Membership is a UserIds list on each group document: adding and removing read
 * the document, change the list in memory, then write the whole list back with a Set. Access
 * checks and listings count a user as belonging to a group scope when they are its CreatorId or
 * appear in its UserIds.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class DataAccessGroupRepository : IDataAccessGroupRepository
    {
        /// <summary>
        /// Created once in the constructor and shared by every method of this instance.
        /// </summary>
        private DatabaseContext context;
        public DataAccessGroupRepository(IOptions<AppSettings> settings)
        {
            context = new DatabaseContext(settings);
        }
        public bool InsertDataAccessGroup(DataAccessGroup dataGroup)
        {
            // Returns true whenever InsertOne returns, so the result never reports a failed
            // insert.
            context.DataAccessGroups.InsertOne(dataGroup);
            return true;
        }
        public bool UpdateDataAccessGroup(DataAccessGroup dataGroup)
        {            
            try
            {
                var filter = Builders<DataAccessGroup>.Filter.Eq(s => s.Id, dataGroup.Id);
                // Overwrites these five fields on the document with the matching Id and leaves any
                // other stored fields as they are.
                var update = Builders<DataAccessGroup>.Update
                                .Set(s => s.Name, dataGroup.Name)
                                .Set(s => s.Description, dataGroup.Description)
                                .Set(s => s.GroupId, dataGroup.GroupId)
                                .Set(s => s.CreatorId, dataGroup.CreatorId)
                                .Set(s => s.UserIds, dataGroup.UserIds);
                var result = context.DataAccessGroups.UpdateOne(filter, update);
                // ModifiedCount counts only documents whose values actually changed, so an unknown
                // Id or a resubmitted identical group both give false.
                return result.ModifiedCount > 0;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        public bool DeleteDataAccessGroup(ObjectId id)
        {
            // Filters on the field name "Id" as a string. IsAcknowledged is true for any
            // acknowledged delete, even one that matched no document.
            var result = context.DataAccessGroups.DeleteOne(Builders<DataAccessGroup>.Filter.Eq("Id", id));
            return result.IsAcknowledged;
        }
        
        public DataAccessGroup GetDataAccessGroup(ObjectId id)
        {
            // Yields null when no group has this id.
            var result = context.DataAccessGroups.Find(x => x.Id == id).FirstOrDefault();
            return result;
        }
        public bool DataAccessGroupExists(string name)
        {
            // Uses Equals, an exact comparison with no case folding. Any one match is enough, even
            // if several groups share the name.
            var dag = context.DataAccessGroups.AsQueryable().Where(t => t.Name.Equals(name)).FirstOrDefault();
            if (dag != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Lists the groups under groupId that currentUserId created or belongs to, each shaped as
        /// an anonymous object with string ids, a member count and member full names.
        /// </summary>
        public List<object> GetDataAccessGroupByGroupId(ObjectId groupId, ObjectId currentUserId)
        {
            var result = new List<object>();
            var returnResult = context.DataAccessGroups.AsQueryable()
                                .Where(t => (t.GroupId == groupId) && (t.CreatorId == currentUserId || (t.UserIds != null && t.UserIds.Contains(currentUserId))))
                                .ToList();
            foreach (var item in returnResult)
            {
                var userNameList = new List<string>();
                if (item.UserIds != null && item.UserIds.Count > 0)
                {
                    // Runs one Users query per group. Ids with no matching user are dropped, so
                    // with three UserIds and one deleted user, userCount is 3 but userRecords
                    // holds 2 names.
                    userNameList = context.Users.AsQueryable().Where(u => item.UserIds.Contains(u.Id)).ToList().Select(u => u.GetFullName()).ToList();
                }
                result.Add(new
                {
                    id = item.Id.ToString(),
                    name = item.Name,
                    description = item.Description,
                    groupId = item.GroupId.ToString(),
                    creatorId = item.CreatorId.ToString(),
                    userCount = item.UserIds == null ? 0 : item.UserIds.Count,
                    userRecords = userNameList
                });
            }
            return result;
        }
        public bool CheckUserAccessToGroup(ObjectId userId, ObjectId groupId)
        {
            // Uses the same creator-or-member rule as GetDataAccessGroupByGroupId and stops at the
            // first matching group.
            return context.DataAccessGroups.AsQueryable().Where(dag => dag.GroupId == groupId && 
                                (dag.CreatorId == userId || (dag.UserIds != null && dag.UserIds.Contains(userId))))
                                .Any();
        }
        public bool AddUser2DataAccessGroup(ObjectId userId, ObjectId groupId)
        {
            var dg = context.DataAccessGroups.AsQueryable().Where(t => t.Id == groupId).FirstOrDefault();
            if (dg == null)
            {
                return false;
            }
            if (dg.UserIds == null)
            {
                dg.UserIds = new List<ObjectId>();
            }
            // Adding a user who is already present skips the write but still returns true. Only a
            // missing group returns false.
            if (!dg.UserIds.Contains(userId))
            {
                dg.UserIds.Add(userId);
                var filter = Builders<DataAccessGroup>.Filter.Eq(s => s.Id, groupId);
                var update = Builders<DataAccessGroup>.Update
                                .Set(s => s.UserIds, dg.UserIds);
                // Writes the whole in-memory list back rather than pushing a single id.
                context.DataAccessGroups.UpdateOne(filter, update);
            }
            return true;
        }
        public bool RemoveUserFromDataAccessGroup(ObjectId userId, ObjectId groupId)
        {
            var dg = context.DataAccessGroups.AsQueryable().Where(t => t.Id == groupId).FirstOrDefault();
            // Returns false only when the group or its list is missing. A user who is not a member
            // gets true without any write.
            if (dg == null || dg.UserIds == null)
            {
                return false;
            }
            if (dg.UserIds.Contains(userId))
            {
                dg.UserIds.Remove(userId);
                var filter = Builders<DataAccessGroup>.Filter.Eq(s => s.Id, groupId);
                var update = Builders<DataAccessGroup>.Update
                                .Set(s => s.UserIds, dg.UserIds);
                context.DataAccessGroups.UpdateOne(filter, update);
            }
            return true;
        }
        public List<UserGroup> GetAllUserDataAccessGroupById(ObjectId Id)
        {
            // Produces one UserGroup per member id, with the group's own id as GroupUserId. It is
            // empty when the group or its list is missing.
            var dg = context.DataAccessGroups.AsQueryable().Where(t => t.Id == Id).FirstOrDefault();
            var result = new List<UserGroup>();
            if (dg != null && dg.UserIds != null)
            {
                foreach(var t in dg.UserIds)
                {
                    result.Add(new UserGroup
                    {
                        UserId = t,
                        GroupUserId = Id
                    });
                }
            }
            return result;
        }
        /// <summary>
        /// Pages through all users and sets total to the count of filtered users before skip and
        /// take are applied.
        /// </summary>
        public List<object> GetAllUser(string text, int skip, int take, out long total)
        {
            var result = new List<object>();
            IQueryable<User> users = context.Users.AsQueryable();
            if (text == null)
            {
                text = string.Empty;
            }
            // Null is treated as empty. The text is trimmed and lowercased, so the filter below is
            // a case-insensitive substring match on username or email.
            text = text.Trim().ToLower();
            if (!string.IsNullOrEmpty(text))
            {
                users = users.Where(t => t.Username.ToLower().Contains(text) ||
                                         t.Email.ToLower().Contains(text)
                                         );
            }
            total = users.Count();
            // Ordering by Id keeps pages stable between calls. With skip 20 and take 10 this
            // returns the 21st to 30th matching users.
            var userList = users.OrderBy(t => t.Id).Skip(skip).Take(take).ToList();
            foreach (var item in userList)
            {
                result.Add(new
                {
                    id = item.Id.ToString(),
                    name = item.GetFullName(),
                    username = item.Username,
                    userType = item.UserType,
                    email = item.Email
                });
            }
            return result;
        }
        public List<object> GetUsersWithDetailsById(ObjectId id)
        {
            var dg = context.DataAccessGroups.AsQueryable().Where(t => t.Id == id).FirstOrDefault();
            var result = new List<object>();
            if (dg != null && dg.UserIds != null)
            {                
                foreach (var userId in dg.UserIds)
                {                    
                    // Queries each member separately in UserIds order and skips ids whose user no
                    // longer exists.
                    var user = context.Users.AsQueryable().Where(t => t.Id == userId).FirstOrDefault();
                    if(user != null)
                    {
                        result.Add(new
                        {
                            id = user.Id.ToString(),
                            name = user.GetFullName(),
                            username = user.Username,
                            userType = user.UserType,
                            email = user.Email
                        });
                    }                    
                }
            }
            return result;
        }
        public List<DataAccessGroup> GetDataAccessGroupByUserId(ObjectId UserId, ObjectId groupId)
        {
            // Applies the same creator-or-member test as CheckUserAccessToGroup but returns the
            // matching group documents instead of a flag.
            return context.DataAccessGroups.AsQueryable().Where(t => (t.CreatorId == UserId || (t.UserIds != null && t.UserIds.Contains(UserId))) && t.GroupId == groupId).ToList();            
        }
    }
}
