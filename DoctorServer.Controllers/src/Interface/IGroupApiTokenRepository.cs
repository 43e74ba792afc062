/*
 * Declares create, update, delete and list operations for GroupApiToken records per group. It also
 * covers lookup by id or by token string, and GenApiToken, which returns a string.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IGroupApiTokenRepository
    {
        bool AddGroupApiToken(GroupApiToken groupApiToken);

        bool UpdateGroupApiToken(GroupApiToken groupApiToken);

        bool DeleteGroupApiToken(ObjectId id);

        List<GroupApiToken> GetGroupApiTokenByGroup(ObjectId id);

        string GenApiToken();

        GroupApiToken GetById(ObjectId id);
        GroupApiToken GetByToken(string token);
    }
}
