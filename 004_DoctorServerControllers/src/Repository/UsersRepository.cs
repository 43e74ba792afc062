using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Repository over the Users, Patients, CodeForgotPasswords, GroupMembers, Groups, DoctorRanks
    /// and RoomPatients collections of one DatabaseContext. Most update methods return true whether
    /// or not a document matched, and rethrow any exception.
    /// </summary>
    public class UsersRepository : IUsersRepository
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Builds the context from injected AppSettings instead of the configuration file.
        /// </summary>
        public UsersRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// Reads MongoConnectionString and MongoDatabase from app settings. Both keys must be
        /// present, because ToString is called on the looked-up value.
        /// </summary>
        public UsersRepository()
        {
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }
        public bool AddUser(User user)
        {
            _context.Users.InsertOneAsync(user);
            return true;
        }

        public bool CheckEmailExisted(string Email)
        {
            // This is an exact, case-sensitive comparison, unlike GetUserByEmail, which lowers
            // both sides.
            var result = _context.Users.AsQueryable().FirstOrDefault(t => t.Email.Equals(Email));
            if (result == null)
                return false;

            return true;
        }

        public bool DeleteToken(string token)
        {
            try
            {
                // Finds the first user holding this login token and removes only the first
                // matching entry. The whole Tokens array is then rewritten.
                var result = _context.Users.AsQueryable().Where(t => t.Tokens.Any(x => x.Value.Equals(token))).FirstOrDefault();
                if (result != null)
                {
                    var tokens = result.Tokens;
                    var itemToRemove = tokens.Where(t => t.Value.Equals(token)).FirstOrDefault();
                    tokens.Remove(itemToRemove);
                    var update = Builders<User>.Update.Set(t => t.Tokens, tokens);
                    _context.Users.UpdateOne(t => t.Id == result.Id, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Also returns true when no user holds the token.
            return true;
        }

        public List<User> GetList(string lowerKeyword, bool isAll, List<ObjectId> userIds, UserType userType)
        {
            try
            {
                var list = new List<User>();
                if (isAll)
                {
                    // A keyword containing "@" is treated as an email fragment and searched in
                    // Email only. Otherwise Email, FullName and Username are all searched.
                    if (lowerKeyword.Contains("@"))
                    {
                        list = _context.Users.AsQueryable().Where(t => t.UserType.Equals(userType) && t.Email.ToLower().Contains(lowerKeyword)).ToList();
                    }
                    else
                    {
                        list = _context.Users.AsQueryable().Where(t => t.UserType.Equals(userType) && (t.Email.ToLower().Contains(lowerKeyword) || t.FullName.Contains(lowerKeyword) || t.Username.ToLower().Contains(lowerKeyword))).ToList();
                    }
                }
                else
                {
                    // When isAll is false, results are further restricted to the given userIds.
                    if (lowerKeyword.Contains("@"))
                    {
                        list = _context.Users.AsQueryable().Where(t => t.UserType.Equals(userType) && t.Email.ToLower().Contains(lowerKeyword) && userIds.Contains(t.Id)).ToList();
                    }
                    else
                    {
                        list = _context.Users.AsQueryable().Where(t => t.UserType.Equals(userType) && userIds.Contains(t.Id) && (t.Email.ToLower().Contains(lowerKeyword) || t.FullName.Contains(lowerKeyword) || t.Username.ToLower().Contains(lowerKeyword))).ToList();
                    }
                }
                return list;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public List<User> GetAllByIds(List<ObjectId> objectIds)
        {
            var filter = Builders<User>.Filter.In(v => v.Id, objectIds);
            return _context.GetListObjectByQuery<User>(filter, "User");
        }

        /// <summary>
        /// Runs one query per id. The result follows the order of objectIds, skips ids with no
        /// user, and repeats a user for a repeated id. GetAllByIds instead uses one $in query, with
        /// no order guarantee and one copy per user.
        /// </summary>
        public List<User> GetAllForeachByIds(List<ObjectId> objectIds)
        {
            var result = new List<User>();
            foreach (var item in objectIds)
            {
                var ob = _context.Users.AsQueryable().Where(t => t.Id.Equals(item)).FirstOrDefault();
                if (ob != null)
                {
                    result.Add(ob);
                }
            }
            return result;
        }

        public List<User> GetAllByUserType(UserType userType)
        {
            // A negative userType means no type filter, and every user is returned.
            if ((int)userType >= 0)
            {

                var userTypes = new List<UserType>();
                userTypes.Add(userType);
                // AnyIn with a one-element list matches users whose UserType contains this type.
                var filter = Builders<User>.Filter.AnyIn(x => x.UserType, userTypes);
                return _context.GetListObjectByQuery<User>(filter, "User");
            }
            else
            {
                return _context.Users.AsQueryable().ToList();
            }
        }

        public List<Patient> GetListPatientByAccount(ObjectId userId)
        {
            // A missing IsDeleted (null) counts as not deleted.
            return _context.Patients.AsQueryable().Where(t => t.UserId == userId && (t.IsDeleted == null || t.IsDeleted.HasValue && t.IsDeleted == false)).ToList();
        }

        public User GetUserByUserName(string userName)
        {
            // Null or empty returns null without querying.
            if (string.IsNullOrEmpty(userName))
            {
                return null;
            }
            // Both sides are lowered, so the match ignores case.
            userName = userName.ToLower();
            return _context.Users.AsQueryable().FirstOrDefault(t => t.Username.ToLower() == userName);
        }

        public User GetUserByUserId(ObjectId userId)
        {
            return _context.Users.AsQueryable().Where(t => t.Id.Equals(userId)).FirstOrDefault();
        }

        public User GetUserID(ObjectId userId)
        {
            var result = _context.Users.AsQueryable().FirstOrDefault(t => t.Id.Equals(userId));
            return result;
        }

        public bool SaveToken(User user)
        {

            try
            {
                // The existence check only decides whether to write. The method returns true
                // whether or not the user exists.
                var user1 = _context.Users.AsQueryable().Where(t => t.Id.Equals(user.Id)).FirstOrDefault();
                if (user1 != null)
                {
                    // The stored Tokens array is replaced wholesale by the caller's list.
                    var update = Builders<User>.Update.Set(t => t.Tokens, user.Tokens);
                    _context.Users.UpdateOne(t => t.Id == user.Id, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public bool UpdateEmail(User user)
        {

            try
            {
                var user1 = _context.Users.AsQueryable().Where(t => t.Id.Equals(user.Id)).FirstOrDefault();
                if (user1 != null)
                {
                    var update = Builders<User>.Update.Set(t => t.Email, user.Email)
                         .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Users.UpdateOne(t => t.Id == user.Id, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public bool ActiveAccount(User user)
        {

            try
            {
                var user1 = _context.Users.AsQueryable().Where(t => t.Id.Equals(user.Id)).FirstOrDefault();
                if (user1 != null)
                {
                    var update = Builders<User>.Update.Set(t => t.AccountStatus, AccountStatus.Active)
                         .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Users.UpdateOne(t => t.Id == user.Id, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public bool SaveFcmToken(ObjectId userId, byte deviceType, string token)
        {
            try
            {
                var user = _context.Users.AsQueryable().Where(t => t.Id.Equals(userId)).FirstOrDefault();
                if (user != null)
                {
                    if (user.FcmTokens != null)
                    {
                        var isExisted = false;
                        // A null or empty token clears every entry for this device type. The loop
                        // below then changes nothing, and the pruned list is written back.
                        if (string.IsNullOrEmpty(token))
                        {
                            var items = user.FcmTokens.Where(en => en.DeviceType == deviceType).ToList();
                            foreach (var item in items)
                            {
                                user.FcmTokens.Remove(item);
                            }
                        }

                        // Only the first entry with this device type gets the new token, so at
                        // most one entry is replaced per call.
                        foreach (var fcmToken in user.FcmTokens)
                        {
                            if (fcmToken.DeviceType == deviceType && !string.IsNullOrEmpty(token))
                            {
                                fcmToken.Token = token;
                                isExisted = true;
                                break;
                            }
                        }
                        // A new entry is appended only when no entry for this device type existed
                        // and the token is non-empty.
                        if (!isExisted && !string.IsNullOrEmpty(token))
                        {
                            user.FcmTokens.Add(new FcmToken() { DeviceType = deviceType, Token = token });
                        }

                        var update = Builders<User>.Update.Set(t => t.FcmTokens, user.FcmTokens);
                        _context.Users.UpdateOne(t => t.Id == userId, update);
                    }
                    else
                    {
                        // With no stored list and an empty token there is nothing to clear, so no
                        // write happens.
                        if (!string.IsNullOrEmpty(token))
                        {
                            user.FcmTokens = new List<FcmToken>();
                            user.FcmTokens.Add(new FcmToken() { DeviceType = deviceType, Token = token });
                            var update = Builders<User>.Update.Set(t => t.FcmTokens, user.FcmTokens);
                            _context.Users.UpdateOne(t => t.Id == userId, update);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public User GetUserByPatientId(ObjectId patientId)
        {
            try
            {
                var p = _context.Patients.AsQueryable().Where(t => t.Id.Equals(patientId)).FirstOrDefault();

                if (p != null)
                {
                    return _context.Users.AsQueryable().Where(t => t.Id.Equals(p.UserId)).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return null;
        }

        public User GetUserByEmail(string Email)
        {
            var users = _context.Users.AsQueryable();
            Email = Email.ToLower();
            // The value is compared case-insensitively against both Email and Username, so a
            // username also finds the account. Email must not be null.
            return users.FirstOrDefault(t => t.Email.ToLower() == Email || t.Username.ToLower() == Email);
        }

        public User GetUserByMSAId(ObjectId msaId)
        {
            return _context.Users.AsQueryable().Where(en => en.MSAId == msaId).FirstOrDefault();
        }

        public bool AddCodeForgotPassword(CodeForgotPassword code)
        {
            _context.CodeForgotPasswords.InsertOneAsync(code);
            return true;
        }

        public bool UpdateCodeForgotPassword(CodeForgotPassword code)
        {

            try
            {
                var user = _context.CodeForgotPasswords.AsQueryable().Where(t => t.Id.Equals(code.Id)).FirstOrDefault();
                if (user != null)
                {
                    // Deactivates the code rather than deleting it, so later lookups by code still
                    // find it.
                    var update = Builders<CodeForgotPassword>.Update.Set(t => t.Active, false)
                        .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.CodeForgotPasswords.UpdateOne(t => t.Id == code.Id, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public CodeForgotPassword GetCodeForgotPasswordByCode(string code)
        {
            // Matches on Code alone. Active is not filtered, so the returned record may already be
            // deactivated.
            return _context.CodeForgotPasswords.AsQueryable().FirstOrDefault(t => t.Code == code);
        }

        public bool UpdateExpireDate(User user)
        {
            try
            {
                // Updates without an existence check. An unknown Id matches nothing and still
                // returns true.
                var update = Builders<User>.Update.Set(t => t.ActiveExpireDate, user.ActiveExpireDate)
                          .Set(t => t.ModifiedDate, DateTime.Now);
                _context.Users.UpdateOne(t => t.Id == user.Id, update);
            }
            catch (Exception ex)
            {
                // The exception is logged as fatal before it is rethrown.
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UsersRepository));
                logger.Fatal(ex);
                throw ex;
            }
            return true;
        }

        public User CheckExistAndAddNew(string Username, string FullName, string phone, string email)
        {
            // The username is lowered before matching. New users are stored lowercase below, so
            // their usernames match this lookup.
            var u = _context.Users.AsQueryable().Where(t => t.Username.Equals(Username.ToLower())).FirstOrDefault();
            if (u != null)
            {
                // For an existing user only FirstName is refreshed, and the phone and email
                // arguments are ignored.
                var update = Builders<User>.Update.Set(t => t.FirstName, FullName);
                _context.Users.UpdateOne(t => t.Id == u.Id, update);
                return u;
            }
            else
            {
                var newUser = new User();
                newUser.Username = Username.ToLower();
                newUser.FullName = FullName;
                // FullName is written to both FullName and FirstName.
                newUser.FirstName = FullName;
                newUser.PhoneNo = phone;
                newUser.Email = email;
                _context.Users.InsertOne(newUser);
                return newUser;
            }
        }

        public List<int> GetUserCurrentGroupPermissions(ObjectId userId)
        {
            var u = _context.Users.AsQueryable().FirstOrDefault(t => t.Id.Equals(userId));
            // userId must belong to an existing user, because u is dereferenced without a null
            // check.
            var groupId = u.CurrentGroupId;
            // ObjectId.Empty as CurrentGroupId means no group is selected.
            if (groupId == ObjectId.Empty)
            {
                return null;
            }
            var enMem = _context.GroupMembers.AsQueryable().Where(t => t.GroupId == groupId && t.UserId == userId).FirstOrDefault();
            if (enMem != null)
            {
                // Null permissions give null, not an empty list, so callers can tell "none set"
                // from "empty".
                if (enMem.DoctorPermissions == null)
                {
                    return null;
                }
                return enMem.DoctorPermissions.Select(en => (int)en).ToList();
            }
            return null;
        }

        public object GetUserCurrentGroup(ObjectId userId)
        {
            var u = _context.Users.AsQueryable().FirstOrDefault(t => t.Id.Equals(userId));
            // The same precondition applies here: userId must belong to an existing user.
            var groupId = u.CurrentGroupId;
            if (groupId == ObjectId.Empty)
            {
                return null;
            }
            var enMem = _context.GroupMembers.AsQueryable().Where(t => t.GroupId == groupId && t.UserId == userId).FirstOrDefault();
            var en2 = _context.Groups.AsQueryable().Where(g => g.Id == groupId).FirstOrDefault();
            // Both the membership and the group must exist; otherwise the result is null.
            if (enMem != null && en2 != null)
            {
                // A group with Status -1 stays visible only to members whose RoleType is Admin;
                // every other member gets null, as if no group were selected.
                if (en2.Status == -1 && enMem.RoleType != RoleType.Admin)
                {
                    return null;
                }
                var groupName = string.Empty;
                // A member's own AliasName takes precedence over the group's Name. Only a null or
                // empty alias falls back to the group name.
                if (!string.IsNullOrEmpty(enMem.AliasName))
                {
                    groupName = enMem.AliasName;
                }
                else
                {
                    groupName = en2.Name;
                }
                // The property names of this anonymous object become the keys of the serialized
                // result. The group id goes out as its string form under _id, and permissions go
                // out as ints.
                return new
                {
                    _id = groupId.ToString(),
                    groupName,
                    en2.URLImage,
                    en2.isCovidGroup,
                    en2.isAutoAddTreatmentPatient,
                    en2.isLoadByPermission,
                    en2.isCreatePatientAccountQuickly,
                    enMem.RoleType,
                    DoctorPermissions = enMem.DoctorPermissions != null ? enMem.DoctorPermissions.Select(en => (int)en).ToList() : null,
                    en2.IsUsePharmacist,
                    en2.PaperSizePrintPrescription,
                    en2.IsUseApprovePrescription,
                    en2.isUseDividePatientRoom,
                    en2.IsUseReminder,
                    en2.IsUseCDSRule,
                    en2.IsUseMedicalOrder,
                    en2.IsUseWaitingPage,
                    en2.IsUseChat,
                    en2.IsUseVideoCall,
                    en2.IsUseGroupStatistic,
                    en2.IsUsePatientGroup,
                    en2.IsUserUpdateIdCategory,
                    en2.IsUserUpdateForm,
                    en2.IsUserUpdateMedicine,
                    en2.IsUseTreatmentProcess,
                    en2.isDoctorSelectRoom,
                    en2.IsChangePresciptionStatus,
                    en2.IsConnectToHIS,
                    en2.IsUseFormConclusion,
                    en2.IsUseClinicalInforPP,
                    en2.PrescriptionIsShowActiveIngredient,
                    en2.AutoConvert2InProgressVisit,
                    en2.SubClinicalSendType,
                    en2.PushSubclinicalToHIS
                };
            }
            return null;
        }

        public bool UpdateCurrentGroupId(User user)
        {
            try
            {
                var update = Builders<User>.Update.Set(t => t.CurrentGroupId, user.CurrentGroupId)
                    .Set(t => t.ModifiedDate, DateTime.Now);
                _context.Users.UpdateOne(t => t.Id == user.Id, update);
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UsersRepository));
                logger.Fatal(ex);
                throw ex;
            }
            return true;
        }

        public bool UpdateUserInfo(ObjectId userId, UserInfoRequest user)
        {
            ObjectId rankId = ObjectId.Empty;
            string rankName = "";
            if (!string.IsNullOrEmpty(user.DoctorRankId))
            {
                // An unparseable id leaves rankId as ObjectId.Empty, and an id with no matching
                // rank is reset to Empty. Either way the user is stored without a rank id.
                ObjectId.TryParse(user.DoctorRankId, out rankId);
                if (rankId != ObjectId.Empty)
                {
                    var rank = _context.DoctorRanks.AsQueryable().Where(t => t.Id.Equals(rankId)).FirstOrDefault();
                    if (rank != null)
                    {
                        rankName = rank.Name;
                    }
                    else
                    {
                        rankId = ObjectId.Empty;
                    }
                }
            }
            // Free-text DoctorRank overrides the name looked up from DoctorRankId. The resolved
            // rankId is still stored beside it.
            if (!string.IsNullOrEmpty(user.DoctorRank))
            {
                rankName = user.DoctorRank;
            }
            ObjectId roomId = ObjectId.Empty;
            string roomName = "";
            if (!string.IsNullOrEmpty(user.RoomId))
            {
                ObjectId.TryParse(user.RoomId, out roomId);
                if (roomId != ObjectId.Empty)
                {
                    var room = _context.RoomPatients.AsQueryable().Where(t => t.Id.Equals(roomId)).FirstOrDefault();
                    if (room != null)
                    {
                        roomName = room.RoomName;
                    }
                    else
                    {
                        roomId = ObjectId.Empty;
                    }
                }
            }
            try
            {
                var user1 = _context.Users.AsQueryable().Where(t => t.Id.Equals(userId)).FirstOrDefault();
                if (user1 != null)
                {
                    // Every listed field is overwritten with the request's value, so a field left
                    // null in the request clears the stored value.
                    var update = Builders<User>.Update
                        .Set(t => t.FullName, user.FullName)
                        .Set(t => t.Email, user.Email)
                        .Set(t => t.PhoneNo, user.Phone)
                        .Set(t => t.Address, user.Address)
                        .Set(t => t.Sex, user.Sex)
                        .Set(t => t.DOB, user.DOB)
                         .Set(t => t.DoctorRankId, rankId)
                         .Set(t => t.DoctorRankName, rankName)
                        .Set(t => t.RoomId, roomId)
                         .Set(t => t.RoomName, roomName)
                         .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Users.UpdateOne(t => t.Id == userId, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public bool UpdateUserRoom(ObjectId userId, string roomId)
        {
            ObjectId _roomId = ObjectId.Empty;
            string roomName = "";
            // Only a null or empty roomId returns false without writing. An unparseable or unknown
            // id still writes an empty room and empty name, and returns true.
            if (!string.IsNullOrEmpty(roomId))
            {
                ObjectId.TryParse(roomId, out _roomId);
                if (_roomId != ObjectId.Empty)
                {
                    var room = _context.RoomPatients.AsQueryable().Where(t => t.Id.Equals(_roomId)).FirstOrDefault();
                    if (room != null)
                    {
                        roomName = room.RoomName;
                    }
                    else
                    {
                        _roomId = ObjectId.Empty;
                    }
                }
                try
                {
                    var user1 = _context.Users.AsQueryable().Where(t => t.Id.Equals(userId)).FirstOrDefault();
                    if (user1 != null)
                    {
                        var update = Builders<User>.Update
                            .Set(t => t.RoomId, _roomId)
                             .Set(t => t.RoomName, roomName)
                             .Set(t => t.ModifiedDate, DateTime.Now);
                        _context.Users.UpdateOne(t => t.Id == userId, update);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return true;
            }
            else
            {
                return false;
            }

        }

        public bool UpdateAvatar(ObjectId userId, string avatar)
        {

            try
            {
                var user = _context.Users.AsQueryable().Where(t => t.Id.Equals(userId)).FirstOrDefault();
                if (user != null)
                {
                    var update = Builders<User>.Update.Set(t => t.ImageUrl, avatar)
                        .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Users.UpdateOne(t => t.Id == userId, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public User GetUserByCodeActive(string code)
        {
            // Matches users by their activation code and returns null when none matches.
            return _context.Users.AsQueryable().Where(t => t.CodeActive.Equals(code)).FirstOrDefault();
        }

        public bool UpdateConversationChannels(User user)
        {
            try
            {
                var update = Builders<User>.Update.Set(t => t.ConversationChannels, user.ConversationChannels)
                    .Set(t => t.ModifiedDate, DateTime.Now);
                _context.Users.UpdateOne(t => t.Id == user.Id, update);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public Patient GetFirstOrDefaultPatientByAccount(ObjectId userId)
        {
            return _context.Patients.AsQueryable().Where(t => t.UserId == userId && (t.IsDeleted == null || t.IsDeleted.HasValue && t.IsDeleted == false)).FirstOrDefault();
        }

    }
}
