/*
 * Declares queries over group membership. These cover the group ids reached from a doctor, the
 * members and doctors of a group, a member count, and adding or removing members. Several results
 * are ObjectId lists, and two methods return dynamic, so callers read their fields by name.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;
using DoctorServer.Models.Response;

namespace DoctorServer.Controllers.Interface
{
    public interface IGroupMemberRepository
    {
        List<ObjectId> GetListGroupDoctorNested(ObjectId doctorId);
        /// <summary>
        /// Overload that takes an extra list of int roles.
        /// </summary>
        List<ObjectId> GetListGroupDoctorNested(ObjectId doctorId, List<int> roles);

        List<ObjectId> GetListVisitDoctorSharedGroup(List<ObjectId> myGroupIds);

        List<User> GetListDoctorOfGroup(ObjectId groupId);

        List<GroupMember> GetListMemberGroup(ObjectId groupId);

        GroupMember GetMemberGroup(ObjectId groupId, ObjectId userId);

        /// <summary>
        /// Records the creator id alongside the member and the group, and takes the role as a
        /// RoleType enum value.
        /// </summary>
        bool AddGroupMember(ObjectId creator, ObjectId userid, ObjectId groupId, RoleType roleType);

        bool RemoveMember(ObjectId groupId, ObjectId memberId);

        List<dynamic> GetControllableGroup(ObjectId userId);

        dynamic CheckAuthenticateGroup(ObjectId userId, ObjectId groupId);

        List<GroupMemberItem> GetUserGroupMember(ObjectId userId);

        int GetGroupMemberCount(ObjectId groupId);
    }
}
