/*
 * Reads and writes group membership records in MongoDB, where each record links one user to one
 * group with a role and a creation time. Every method goes through the single database context
 * built in the constructor from the app settings. Most reads query the GroupMembers collection
 * first and then look up matching Groups or Users documents, often with one extra query per
 * membership. Membership rows whose group record is missing are left out of the combined results.
 * CheckAuthenticateGroup is the one read that also writes, as it updates the user's current group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Methods for Group Member
    /// </summary>
    public class GroupMemberRepository : IGroupMemberRepository
    {
        /// <summary>
        /// Created once per repository instance and used by every method for all collection access.
        /// </summary>
        private readonly DatabaseContext _context = null;
        public GroupMemberRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        /// <summary>
        /// Loading groups of a doctor
        /// </summary>
        /// <param name="doctorId"></param>
        /// <returns></returns>
        public List<ObjectId> GetListGroupDoctorNested(ObjectId doctorId)
        {
            return _context.GroupMembers.AsQueryable().Where(t => t.UserId.Equals(doctorId)).Select(t => t.GroupId).ToList();
        }

        /// <summary>
        /// Returns the group ids of a user, limited to the given role values; a null or empty role
        /// list adds no role condition, so every membership of the user counts.
        /// </summary>
        public List<ObjectId> GetListGroupDoctorNested(ObjectId doctorId, List<int> roles)
        {
            FilterDefinition<GroupMember> finalRolesConverter = Builders<GroupMember>.Filter.Empty;
            if (roles != null && roles.Count > 0)
            {
                // Each role becomes an equality filter OR-ed onto the previous ones, so roles [1,
                // 3] give (RoleType == 1 OR RoleType == 3).
                foreach (var r in roles)
                {
                    if(finalRolesConverter == Builders<GroupMember>.Filter.Empty)
                    {
                        finalRolesConverter = Builders<GroupMember>.Filter.Eq(en => en.RoleType, (RoleType)r);
                    }
                    else
                    {
                        finalRolesConverter = Builders<GroupMember>.Filter.Or(finalRolesConverter, Builders<GroupMember>.Filter.Eq(en => en.RoleType, (RoleType)r));
                    }
                }
            }
            // The role filter is AND-ed with the user match, so the example above reads ((RoleType
            // == 1 OR RoleType == 3) AND UserId == doctorId).
            var filterFinal = Builders<GroupMember>.Filter.And(finalRolesConverter, Builders<GroupMember>.Filter.Eq(en => en.UserId, doctorId));
            // The collection is picked by the GroupMember type name, and only the GroupId of each
            // match is kept.
            var groupMember = _context.GetListObjectByQuery(filterFinal, nameof(GroupMember))
                                      .Select(t => t.GroupId).ToList();
            return groupMember;
        }

        /// <summary>
        /// Retrieves a list of visitId from a group
        /// </summary>
        /// <param name="myGroupIds"></param>
        /// <returns></returns>
        public List<ObjectId> GetListVisitDoctorSharedGroup(List<ObjectId> myGroupIds)
        {
            // Any visit whose GroupId is in the list is returned; an empty list matches no visits.
            return _context.DoctorVisits.AsQueryable().Where(t => myGroupIds.Contains(t.GroupId)).Select(t => t.VisitId).ToList();
        }

        /// <summary>
        /// Loading the list of List User of group
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public List<User> GetListDoctorOfGroup(ObjectId groupId)
        {
            // This takes two round trips, first the member user ids and then the users themselves;
            // members without a User document drop out of the result.
            List<ObjectId> lstUserId = _context.GroupMembers.AsQueryable().Where(t => t.GroupId.Equals(groupId)).Select(en => en.UserId).ToList();

            return _context.Users.AsQueryable().Where(t => lstUserId.Contains(t.Id)).ToList();
        }

        /// <summary>
        /// Get all member of group
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public List<GroupMember> GetListMemberGroup(ObjectId groupId)
        {
            return _context.GroupMembers.AsQueryable().Where(t => t.GroupId.Equals(groupId)).ToList();
        }

        /// <summary>
        /// Each call inserts a new record with a fresh id and the local time as CreatedDate; it
        /// returns true once the insert completes, and any driver exception reaches the caller.
        /// </summary>
        public bool AddGroupMember(ObjectId creator, ObjectId userid, ObjectId groupId, RoleType roleType)
        {
            try
            {
                GroupMember groupMember = new GroupMember();
                groupMember.GroupId = groupId;
                groupMember.UserId = userid;
                groupMember.RoleType = roleType;
                groupMember.CreatedDate = DateTime.Now;
                groupMember.Creator = creator;

                groupMember.Id = ObjectId.GenerateNewId();
                _context.GroupMembers.InsertOne(groupMember);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public bool RemoveMember(ObjectId groupId, ObjectId memberId)
        {
            try
            {
                var filter = Builders<GroupMember>.Filter.And(Builders<GroupMember>.Filter.Eq(en => en.GroupId, groupId), Builders<GroupMember>.Filter.Eq(en => en.UserId, memberId));
                // DeleteOne removes at most one matching record, so the result is true only when
                // the server acknowledged and one record was deleted, and false when the user was
                // not a member.
                var result = _context.GroupMembers.DeleteOne(filter);
                return result.IsAcknowledged && result.DeletedCount > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public GroupMember GetMemberGroup(ObjectId groupId, ObjectId userId)
        {
            // Returns null when the user has no membership in the group.
            return _context.GroupMembers.AsQueryable().FirstOrDefault(t => t.GroupId.Equals(groupId) && t.UserId.Equals(userId));
        }

        public List<object> GetControllableGroup(ObjectId userId)
        {
            // Only AdminChief memberships count, and each one costs one extra Groups query; groups
            // that are missing or have a null name are skipped.
            List<GroupMember> groupmembers = _context.GroupMembers.AsQueryable().Where(t => t.UserId == userId && t.RoleType == RoleType.AdminChief).ToList();
            List<object> result = new List<object>();
            foreach (var item in groupmembers)
            {
                var groupName = _context.Groups.AsQueryable().Where(g => g.Id == item.GroupId).Select(t => t.Name).FirstOrDefault();

                if (groupName != null)
                {
                    dynamic res = new { GroupId = item.GroupId.ToString(), GroupName = groupName };
                    result.Add(res);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when the user is not a member or the group no longer exists; otherwise it
        /// also records this group as the user's current one.
        /// </summary>
        public dynamic CheckAuthenticateGroup(ObjectId userId, ObjectId groupId)
        {
            var member = _context.GroupMembers.AsQueryable().FirstOrDefault(t => t.GroupId == groupId && t.UserId == userId);
            if (member != null)
            {
                var group = _context.Groups.AsQueryable().FirstOrDefault(t => t.Id == groupId);
                if (group != null)
                {
                    var user = _context.Users.AsQueryable().FirstOrDefault(t => t.Id == userId);
                    // The write only happens when the stored current group differs, and it stamps
                    // ModifiedDate with it.
                    if (user.CurrentGroupId == ObjectId.Empty || user.CurrentGroupId != groupId)
                    {
                        _context.Users.UpdateOne(t => t.Id == userId, Builders<User>.Update.Set(t => t.CurrentGroupId, groupId).Set(t => t.ModifiedDate, DateTime.Now));
                    }

                    String groupName = string.Empty;
                    // A membership's alias name, when set, replaces the group's own name in the
                    // response.
                    if (!string.IsNullOrEmpty(member.AliasName))
                    {
                        groupName = member.AliasName;
                    }
                    else groupName = group.Name;
                    return new
                    {
                        GroupID = groupId.ToString(),
                        Name = groupName,
                        URLImage = group.URLImage,
                        RoleType = member.RoleType
                    };
                }
                else return null;
            }
            else
            {
                return null;
            }
        }

        public List<Models.Response.GroupMemberItem> GetUserGroupMember(ObjectId userId)
        {
            List<Models.Response.GroupMemberItem> lstResult = new List<Models.Response.GroupMemberItem>();
            // Newest memberships come first, and any entry whose group record is missing is
            // skipped.
            var lstGroupMember = _context.GroupMembers.AsQueryable().Where(t => t.UserId.Equals(userId)).OrderByDescending(t => t.CreatedDate).ToList();
            foreach (var i in lstGroupMember)
            {
                var group = _context.Groups.AsQueryable().FirstOrDefault(t => t.Id.Equals(i.GroupId));
                if (group != null)
                    lstResult.Add(new Models.Response.GroupMemberItem { GroupId = i.GroupId.ToString(), GroupName = group.Name, JoinedDate = i.CreatedDate });
            }
            return lstResult;
        }

        public int GetGroupMemberCount(ObjectId groupId)
        {
            // Distinct on UserId counts users, not records: records for users A, A and B give 2.
            return _context.GroupMembers.AsQueryable().Where(t => t.GroupId.Equals(groupId)).Select(t => t.UserId).Distinct().Count();
        }
    }
}
