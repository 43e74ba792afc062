/*
 * Manages user groups, their memberships and the roles they grant, stored in MongoDB through a
 * DatabaseContext built from the app settings. Groups live in GroupUsers, user-to-group links in
 * UserGroups, and group-to-role links in GroupUserRoles. RegenerateUserRoles reads the memberships
 * and group roles and rewrites the user's UserRoles records and UserType list from them, so it
 * needs to run after either of those changes. The listing methods return anonymous objects with
 * ids as strings.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Repository
{
    public class GroupUserRepository : IGroupUserRepository
    {
        /// <summary>
        /// Created once in the constructor; every method reads and writes through this context.
        /// </summary>
        private DatabaseContext _context;

        public GroupUserRepository(IOptions<AppSettings> settings, IUsersRepository usersRepository)
        {
            _context = new DatabaseContext(settings);
        }

        /// <summary>
        /// Returns true whenever InsertOne does not throw. It does not look for an existing link,
        /// so calling it twice for the same pair stores two links.
        /// </summary>
        public bool AddUser2Group(ObjectId userId, ObjectId groupId)
        {
            var r = new UserGroup
            {
                UserId = userId,
                GroupUserId = groupId
            };

            _context.UserGroups.InsertOne(r);
            return true;
        }

        /// <summary>
        /// Rebuilds the user's roles from their groups: group ids from UserGroups, then the
        /// distinct RoleIds of those groups' GroupUserRole documents, then old UserRoles replaced
        /// and UserType reset. Example: groups A and B, A grants R1 and R2, B grants R2, giving two
        /// UserRole records (R1, R2) and two UserType entries. An unknown userId changes nothing.
        /// </summary>
        public async Task RegenerateUserRoles(ObjectId userId)
        {
            var user = _context.Users.AsQueryable().FirstOrDefault(t => t.Id == userId);
            if (user != null)
            {
                var roleIds = _context.UserGroups.AsQueryable().Where(t => t.UserId == userId).Select(t => t.GroupUserId).ToList();

                // The empty filter matches everything, so the And with the In filter matches the
                // same as the In filter alone. With no memberships the In list is empty, nothing
                // matches, and the user ends with no roles.
                var criteria = FilterDefinition<GroupUserRole>.Empty;
                var itemCriteria = Builders<GroupUserRole>.Filter.In(d => d.GroupUserId, roleIds);
                criteria = Builders<GroupUserRole>.Filter.And(itemCriteria, criteria);

                // Distinct drops a role granted by more than one group, so each role gets one
                // UserRole record.
                var roleIdsQuery = _context.GetListObjectByQuery<GroupUserRole>(criteria, "GroupUserRole").Select(t => t.RoleId).ToList().Distinct();

                // Old records are deleted before the inserts, so roles from groups the user has
                // left do not remain.
                var roleIdsToDelete = _context.UserRoles.AsQueryable().Where(t => t.UserId == userId).Select(t => t.Id).ToList();
                var deleteCriteria = Builders<UserRole>.Filter.In(d => d.Id, roleIdsToDelete);
                _context.UserRoles.DeleteMany(deleteCriteria);

                // The list is rebuilt in memory, and then the update writes only the UserType
                // field back to the stored user.
                user.UserType = new List<Models.Utility.UserType>();
                foreach (var rId in roleIdsQuery)
                {
                    var userRole = new UserRole();
                    var role = _context.Roles.AsQueryable().FirstOrDefault(r => r.Id == rId);
                    userRole.RoleId = rId;
                    userRole.UserId = userId;
                    _context.UserRoles.InsertOne(userRole);
                    // The role's Code is cast directly to the UserType enum, one entry per
                    // distinct role.
                    user.UserType.Add((Models.Utility.UserType)role.Code);
                }

                var updater = Builders<User>.Update.Set(t => t.UserType, user.UserType);

                _context.Users.UpdateOne(t => t.Id == user.Id, updater);
            }
        }

        public bool DeleteGroupUser(ObjectId id)
        {
            // IsAcknowledged reports that the server accepted the delete, not that a document
            // matched. Membership and role links for the group are left in place.
            var deleteRecord = _context.GroupUsers.DeleteOne(Builders<GroupUser>.Filter.Eq("Id", id));
            return deleteRecord.IsAcknowledged;
        }

        public GroupUser GetGroupUser(ObjectId id)
        {
            return _context.GroupUsers.AsQueryable().Where(t => t.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Runs one GroupUserRoles query per group and returns each group with its role ids as
        /// strings, under the lower-case property name roleIds.
        /// </summary>
        public List<object> GetGroupUsers()
        {
            var result = new List<object>();
            var list = _context.GroupUsers.AsQueryable().ToList();
            foreach (var item in list)
            {
                var roleIds = _context.GroupUserRoles.AsQueryable().Where(t => t.GroupUserId == item.Id).Select(t => t.RoleId).ToList();
                var roleIdsStr = new List<string>();
                foreach (var roleId in roleIds)
                {
                    roleIdsStr.Add(roleId.ToString());
                }

                result.Add(new { Id = item.Id.ToString(), item.Name, item.Description, roleIds = roleIdsStr });
            }

            return result;
        }

        public bool GroupUserExists(string name)
        {
            // Equals makes this an exact, case-sensitive name match.
            if (_context.GroupUsers.AsQueryable().Where(t => t.Name.Equals(name)).FirstOrDefault() != null)
                return true;
            return false;
        }

        public bool InsertGroupUser(GroupUser groupUser)
        {
            _context.GroupUsers.InsertOne(groupUser);
            return true;
        }

        /// <summary>
        /// Returns true when no link exists too, so removing a non-member counts as success.
        /// </summary>
        public bool RemoveUserFromGroup(ObjectId userId, ObjectId groupId)
        {
            var userGroup = _context.UserGroups.AsQueryable().Where(t => t.UserId == userId && t.GroupUserId == groupId).FirstOrDefault();
            if (userGroup != null)
            {
                var deleteRecord = _context.UserGroups.DeleteOne(Builders<UserGroup>.Filter.Eq("Id", userGroup.Id));
                return deleteRecord.IsAcknowledged;
            }
            return true;
        }

        public bool UpdateGroupUser(GroupUser groupUser)
        {
            try
            {
                // Only Name and Description are written; other stored fields keep their values.
                // The result is true even if no document has this Id.
                var itemFilters = Builders<GroupUser>.Filter.Eq(s => s.Id, groupUser.Id);
                var updateDef = Builders<GroupUser>.Update.Set(s => s.Name, groupUser.Name)
                    .Set(s => s.Description, groupUser.Description);
                _context.GroupUsers.UpdateOne(itemFilters, updateDef);
            }
            catch (Exception e) { throw e; }
            return true;
        }

        public bool RemoveAllRoleGroup(ObjectId groupId)
        {
            // Link ids are collected first and then deleted together; a group with no roles gives
            // an empty In list and deletes nothing.
            var roleIds = _context.GroupUserRoles.AsQueryable().Where(t => t.GroupUserId == groupId).Select(t => t.Id).ToList();
            var criteria = Builders<GroupUserRole>.Filter.In(d => d.Id, roleIds);

            _context.GroupUserRoles.DeleteMany(criteria);
            return true;
        }

        public bool InsertGroupUserRole(GroupUserRole groupUserRole)
        {
            _context.GroupUserRoles.InsertOne(groupUserRole);
            return true;
        }

        public List<UserGroup> GetAllUserGroupByGroupId(ObjectId groupId)
        {
            return _context.UserGroups.AsQueryable().Where(t=>t.GroupUserId == groupId).ToList();
        }

        /// <summary>
        /// Splits all users into members of the group and everyone else, using Except on the id
        /// lists. Each id costs one Users query. Ids whose user no longer exists are skipped by the
        /// null checks.
        /// </summary>
        object IGroupUserRepository.GetUserGroupByGroupId(ObjectId groupId)
        {
            var allUserIds = _context.Users.AsQueryable().Select(t => t.Id).ToList();
            var userListId = _context.UserGroups.AsQueryable().Where(t => t.GroupUserId == groupId).Select(t => t.UserId).ToList();
            var usersNotInGroupId = allUserIds.Except(userListId).ToList();
            var userList = new List<dynamic>();
            var usersNotInGroup = new List<dynamic>();

            foreach (var item in userListId)
            {
                var user = _context.Users.AsQueryable().FirstOrDefault(t => t.Id == item);
                if (user != null)
                {
                    userList.Add(new
                    {
                        Id = user.Id.ToString(),
                        FullName = user.GetFullName(),
                        user.Username,
                        user.UserType,
                        user.Email
                    });
                }
            }

            foreach (var item in usersNotInGroupId)
            {
                var user = _context.Users.AsQueryable().FirstOrDefault(t => t.Id == item);
                if (user != null)
                {
                    usersNotInGroup.Add(new
                    {
                        Id = user.Id.ToString(),
                        FullName = user.GetFullName(),
                        user.Username,
                        user.UserType,
                        user.Email
                    });
                }
            }
            return new { userList, usersNotInGroup };
        }

        /// <summary>
        /// Paged search over users. A null text is treated as empty. Text is trimmed and
        /// lower-cased and matched as a substring of Username or Email, ignoring case.
        /// </summary>
        List<object> IGroupUserRepository.GetAllUser(string text, int skip, int take,out long total)
		{
            var result = new List<object>();
            IQueryable<User> list = _context.Users.AsQueryable();
            if (text == null) text = string.Empty;
            text = text.Trim().ToLower();
            if (!string.IsNullOrEmpty(text))
            {
                list = list.Where(t => t.Username.ToLower().Contains(text) || t.Email.ToLower().Contains(text));
            }
            // Counted before Skip/Take, so total is the size of the whole filtered set, not the
            // page.
            total = list.Count();

            // Ordering by Id keeps page boundaries stable; for example, skip 20 and take 10 return
            // the 21st to 30th matches.
            foreach (var item in list.OrderBy(t=>t.Id).Skip(skip).Take(take).ToList())
            {
                result.Add(new
                {
                    Id = item.Id.ToString(),
                    FullName = item.GetFullName(),
                    item.Username,
                    item.UserType,
                    item.Email
                });
            }

            return result;
        }
    }
}
