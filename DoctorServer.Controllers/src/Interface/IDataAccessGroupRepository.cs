/*
 * Declares management of DataAccessGroup records and their user membership, keyed by ObjectId;
 * writes return a bool success flag.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;


namespace DoctorServer.Controllers.Interface
{
    public interface IDataAccessGroupRepository
    {
        bool InsertDataAccessGroup(DataAccessGroup dataGroup);

        bool UpdateDataAccessGroup(DataAccessGroup dataGroup);

        bool DeleteDataAccessGroup(ObjectId id);

        DataAccessGroup GetDataAccessGroup(ObjectId id);

        /// <summary>
        /// Returns dynamic items, so callers read result fields by name with no compile-time
        /// checking. The current user id is passed alongside the group id.
        /// </summary>
        List<dynamic> GetDataAccessGroupByGroupId(ObjectId groupId, ObjectId currentUserId);

        bool DataAccessGroupExists(string name);

        bool AddUser2DataAccessGroup(ObjectId userId, ObjectId groupId);

        bool RemoveUserFromDataAccessGroup(ObjectId userId, ObjectId groupId);

        List<UserGroup> GetAllUserDataAccessGroupById(ObjectId groupId);

        /// <summary>
        /// Pages by skip and take over a free-text filter and returns the total count through out.
        /// </summary>
        List<dynamic> GetAllUser(string text, int skip, int take, out long total);

        List<dynamic> GetUsersWithDetailsById(ObjectId groupId);

        bool CheckUserAccessToGroup(ObjectId userId, ObjectId groupId);

        List<DataAccessGroup> GetDataAccessGroupByUserId(ObjectId UserId, ObjectId groupId);
    }
}
