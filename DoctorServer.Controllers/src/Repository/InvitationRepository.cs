/*
 * Stores and queries invitations of doctors into groups in a MongoDB Invitations collection. Each
 * repository builds its own DatabaseContext from the application settings, and every method works
 * on the collection through it. InviteDoctor2Group inserts a pending invitation and passes its new
 * id back through the ref parameter, while Remove and ChangeActiveStatus act on one invitation by
 * id. GetByGroupId deletes a group's expired invitations before listing the rest, whereas
 * GetByGroupIdAndKeyword only leaves expired ones out of its results.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Options;

namespace DoctorServer.Controllers.Repository
{
    public class InvitationRepository : IInvitationRepository
    {
        private readonly DatabaseContext _context = null;
        public InvitationRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        public Invitation GetById(ObjectId id)
        {
            return _context.Invitations.AsQueryable().FirstOrDefault(t => t.Id.Equals(id));
        }

        public bool Remove(ObjectId id)
        {
            try
            {
                var deleteResult = _context.Invitations.DeleteOne(Builders<Invitation>.Filter.Eq("Id", id));
                // Returns false both when no document matched the id and when the server did not
                // acknowledge the delete.
                return deleteResult.IsAcknowledged && deleteResult.DeletedCount > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns true on success and throws otherwise. Id is assigned only after the insert, so a
        /// failed insert leaves the caller's value unchanged.
        /// </summary>
        public bool InviteDoctor2Group(ObjectId groupId, ObjectId inviteByUserId, ObjectId invitedUserId, string fullName, string email, string note,int invitationExpireRemainDay,ref ObjectId Id)
        {
            try
            {
                Invitation invitation = new Invitation();
                #region fill data into model
                invitation.Email = email;

                // Splitting the full name into first, middle and last parts is left to the
                // Utilities helpers.
                invitation.FirstName = Utilities.Utilities.GetFirstName(fullName);
                invitation.MiddleName = Utilities.Utilities.GetMiddleName(fullName);
                invitation.LastName = Utilities.Utilities.GetLastName(fullName);
                invitation.Note = note;
                invitation.UserType = UserType.Doctor;
                invitation.Id = ObjectId.GenerateNewId();
                invitation.InviteByUserId = inviteByUserId;
                invitation.InvitedGroupId = groupId;
                invitation.InvitedUserId = invitedUserId;
                invitation.Status = InvationStatus.Pending;
                invitation.DateCreated = DateTime.Now;
                // Expiry counts from local time: with invitationExpireRemainDay = 7, an invitation
                // created now expires seven days from now. A value of zero or less makes it
                // expired at once, so the next GetByGroupId call deletes it.
                invitation.ExpireDate = DateTime.Now.AddDays(invitationExpireRemainDay);
                #endregion
                _context.Invitations.InsertOne(invitation);
                Id = invitation.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public int ChangeActiveStatus(ObjectId id, int status)
        {
            try
            {
                // The existence check and the update are separate calls, so the method can return
                // 1 without confirming that the update changed anything.
                var item = _context.Invitations.AsQueryable().Where(t => t.Id.Equals(id)).FirstOrDefault();
                if (item != null)
                {
                    // The int status is cast straight to InvationStatus, so callers pass the
                    // enum's numeric values.
                    var filter = Builders<Invitation>.Update.Set(t => t.Status, (InvationStatus)status).Set(t => t.DateUpdate, DateTime.Now);
                    _context.Invitations.UpdateOne(t => t.Id == id, filter);
                    return 1;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<Invitation> GetByGroupId(ObjectId groupId)
        {
            try
            {
                #region Remove invitation expire
                var builderExpire = Builders<Invitation>.Filter;
                // Lte treats an invitation that expires exactly now as expired, which matches the
                // strict ExpireDate > today test in GetByGroupIdAndKeyword.
                var filterExpire = builderExpire.Lte(t => t.ExpireDate, DateTime.Now);
                var filterByGroup = builderExpire.Eq(t => t.InvitedGroupId, groupId);
                var filter = builderExpire.And(filterExpire, filterByGroup);
                // Deleting first ensures the query below returns only unexpired invitations for
                // the group.
                _context.Invitations.DeleteMany(filter);
                #endregion
                return _context.Invitations.AsQueryable().Where(t => t.InvitedGroupId == groupId).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<Invitation> GetByGroupIdAndKeyword(ObjectId groupId,string keyword)
        {
            try
            {

                var today = DateTime.Now;
                var asw=_context.Invitations.AsQueryable().Where(t => t.InvitedGroupId == groupId&&t.ExpireDate>today);
                // A null or empty keyword skips the email filter, so every unexpired invitation of
                // the group is returned.
                if(!string.IsNullOrEmpty(keyword))
                {
                    asw = asw.Where(t => t.Email.Contains(keyword));
                }
                return asw.ToList();
            }           
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
