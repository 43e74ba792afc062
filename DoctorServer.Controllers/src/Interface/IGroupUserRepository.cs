/*
 * Declares management of GroupUser records, the users in them and their GroupUserRole entries;
 * writes return a bool.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using System.Threading.Tasks;
using DoctorServer.Models;
using DoctorServer.Models.Response;

namespace DoctorServer.Controllers.Interface
{
    public interface IGroupUserRepository
    {
        bool InsertGroupUser(GroupUser groupUser);

        bool UpdateGroupUser(GroupUser groupUser);

        bool DeleteGroupUser(ObjectId id);

        GroupUser GetGroupUser(ObjectId id);

        bool GroupUserExists(string name);

        List<dynamic> GetGroupUsers();

        bool AddUser2Group(ObjectId userId, ObjectId groupId);

        bool RemoveUserFromGroup(ObjectId userId, ObjectId groupId);

        /// <summary>
        /// The only asynchronous member, returning a plain Task with no result.
        /// </summary>
        Task RegenerateUserRoles(ObjectId userId);

        bool RemoveAllRoleGroup(ObjectId groupId);

        bool InsertGroupUserRole(GroupUserRole groupUserRole);

        List<UserGroup> GetAllUserGroupByGroupId(ObjectId groupId);

        dynamic GetUserGroupByGroupId(ObjectId groupId);

        /// <summary>
        /// Pages by skip and take over a text filter, returning dynamic items and the total via
        /// out.
        /// </summary>
        List<dynamic> GetAllUser(string text, int skip, int take, out long total);
    }
}
