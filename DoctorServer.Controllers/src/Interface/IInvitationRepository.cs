/*
 * Declares Invitation records for groups, looked up by id, by group, or by group with a keyword.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface IInvitationRepository
    {
        Invitation GetById(ObjectId id);

        bool Remove(ObjectId id);

        int ChangeActiveStatus(ObjectId id, int status);

        /// <summary>
        /// Returns a bool and hands an id back through ref Id. The remaining expiry days are passed
        /// as an int.
        /// </summary>
        bool InviteDoctor2Group(ObjectId groupId, ObjectId inviteByUserId, ObjectId invitedUserId, string fullName, string email, string note, int invitationExpireRemainDay, ref ObjectId Id);

        List<Invitation> GetByGroupId(ObjectId groupId);

        List<Invitation> GetByGroupIdAndKeyword(ObjectId groupId, string keyword);
    }
}
