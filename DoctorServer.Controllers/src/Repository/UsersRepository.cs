/*
 * Reads and writes user accounts in MongoDB through one DatabaseContext. It also reaches the
 * patients, group memberships, groups, rooms, doctor ranks and forgot-password codes linked to a
 * user. Many update methods first load the target by id and then send an UpdateOne that sets only
 * the named fields, usually with ModifiedDate. Most return true whether or not a document matched.
 * The user-code generators query Users for collisions and share one static Random under a lock.
 * GenerateRSACryptor builds a key pair and hand-encodes its public half in DER with the small
 * encoding helpers at the end.
 */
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
using System.Security.Cryptography;
using System.Text;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Every query goes through _context, so both constructors must produce a working
    /// DatabaseContext before any method is used.
    /// </summary>
    public class UsersRepository : IUsersRepository
    {
        /// <summary>
        /// Created by the constructor and never replaced, so each repository instance keeps the
        /// connection settings it was built with.
        /// </summary>
        private readonly DatabaseContext _context;
        /// <summary>
        /// Used when settings come from dependency injection; the AppSettings values decide which
        /// server and database are used.
        /// </summary>
        public UsersRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        public UsersRepository()
        {
            // Reads two appSettings keys; if either key is missing, the indexer returns null and
            // the ToString call throws, so the object is never built.
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }
        /// <summary>
        /// Nothing here checks that the email, username or phone is unused; CheckEmailExisted,
        /// CheckUsernameExisted and CheckPhoneExisted answer that separately. Returns true whenever
        /// InsertOne does not throw.
        /// </summary>
        public bool AddUser(User user)
        {
            _context.Users.InsertOne(user);
            return true;
        }

        public bool CheckEmailExisted(string Email)
        {
            // Exact match on the stored Email, so differing case counts as a different address.
            // GetUserByEmail, by contrast, lowers both sides.
            var result = _context.Users.AsQueryable().FirstOrDefault(t => t.Email.Equals(Email));
            if (result == null)
                return false;

            return true;
        }

        public bool DeleteToken(string token)
        {
            try
            {
                // Only the first user holding a token with this Value is touched; if no user holds
                // it, nothing is written and the method still returns true.
                var result = _context.Users.AsQueryable().Where(t => t.Tokens.Any(x => x.Value.Equals(token))).FirstOrDefault();
                if (result != null)
                {
                    var tokens = result.Tokens;
                    var itemToRemove = tokens.Where(t => t.Value.Equals(token)).FirstOrDefault();
                    // Removes just the first entry with that Value, then the whole edited list
                    // replaces Tokens on the stored document.
                    tokens.Remove(itemToRemove);
                    var update = Builders<User>.Update.Set(t => t.Tokens, tokens);
                    _context.Users.UpdateOne(t => t.Id == result.Id, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Returns users whose UserType list contains userType and whose fields contain
        /// lowerKeyword as a substring. The stored fields are lowered before the test, so a keyword
        /// with upper-case letters matches nothing. A null keyword throws on Contains.
        /// </summary>
        public List<User> GetList(string lowerKeyword, bool isAll, List<ObjectId> userIds, UserType userType)
        {
            try
            {
                var list = new List<User>();
                if (isAll)
                {
                    // A keyword with "@" is treated as an email fragment and tested only against
                    // Email; otherwise Email, FullName and Username are all searched, e.g. "an"
                    // matches FullName "Nguyen Van An".
                    if (lowerKeyword.Contains("@"))
                    {
                        list = _context.Users.AsQueryable().Where(t => t.UserType.Contains(userType) && t.Email.ToLower().Contains(lowerKeyword)).ToList();
                    }
                    else
                    {
                        list = _context.Users.AsQueryable().Where(t => t.UserType.Contains(userType) && (t.Email.ToLower().Contains(lowerKeyword) || t.FullName.ToLower().Contains(lowerKeyword) || t.Username.ToLower().Contains(lowerKeyword))).ToList();
                    }
                }
                else
                {
                    // Same two cases as above, but the result is also limited to ids in userIds;
                    // an empty userIds list gives an empty result.
                    if (lowerKeyword.Contains("@"))
                    {
                        list = _context.Users.AsQueryable().Where(t => t.UserType.Contains(userType) && t.Email.ToLower().Contains(lowerKeyword) && userIds.Contains(t.Id)).ToList();
                    }
                    else
                    {
                        list = _context.Users.AsQueryable().Where(t => t.UserType.Contains(userType) && userIds.Contains(t.Id) && (t.Email.ToLower().Contains(lowerKeyword) || t.FullName.ToLower().Contains(lowerKeyword) || t.Username.ToLower().Contains(lowerKeyword))).ToList();
                    }
                }
                return list;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// One query with an $in filter on Id; each matching document comes back once even if an id
        /// is repeated, and ids with no user are skipped.
        /// </summary>
        public List<User> GetAllByIds(List<ObjectId> objectIds)
        {
            var filter = Builders<User>.Filter.In(v => v.Id, objectIds);
            return _context.GetListObjectByQuery<User>(filter, "User");
        }

        /// <summary>
        /// Sends one query per id and appends hits in the order of objectIds. Repeated ids give
        /// repeated users, and unknown ids are skipped, e.g. [a, x, a] with x unknown gives [userA,
        /// userA].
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
            // A negative value (cast to int) means no type filter and returns every user;
            // otherwise the filter keeps users whose UserType array holds this single value.
            if ((int)userType >= 0)
            {

                var userTypes = new List<UserType>();
                userTypes.Add(userType);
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
            // A patient counts as live when IsDeleted is null or false, so older documents without
            // the flag are included.
            return _context.Patients.AsQueryable().Where(t => t.UserId == userId && (t.IsDeleted == null || t.IsDeleted.HasValue && t.IsDeleted == false)).ToList();
        }

        /// <summary>
        /// Null or empty returns null without a query; otherwise both sides are lowered, so "Admin"
        /// and "admin" find the same account.
        /// </summary>
        public User GetUserByUserName(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return null;
            }
            userName = userName.ToLower();
            return _context.Users.AsQueryable().FirstOrDefault(t => t.Username.ToLower() == userName);
        }

        /// <summary>
        /// Same query as GetUserID; both return null when no user has this id.
        /// </summary>
        public User GetUserByUserId(ObjectId userId)
        {
            return _context.Users.AsQueryable().Where(t => t.Id.Equals(userId)).FirstOrDefault();
        }

        public User GetUserID(ObjectId userId)
        {
            var result = _context.Users.AsQueryable().FirstOrDefault(t => t.Id.Equals(userId));
            return result;
        }

        /// <summary>
        /// The whole Tokens list on the stored document is replaced by user.Tokens; other fields of
        /// user are ignored. Returns true even when no user has that id.
        /// </summary>
        public bool SaveToken(User user)
        {

            try
            {
                var user1 = _context.Users.AsQueryable().Where(t => t.Id.Equals(user.Id)).FirstOrDefault();
                if (user1 != null)
                {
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

        /// <summary>
        /// Only Email and ModifiedDate are written, and Email is stored as given, without lowering.
        /// </summary>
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

        /// <summary>
        /// Sets AccountStatus to Active unconditionally; the user argument only supplies the id.
        /// </summary>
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

        /// <summary>
        /// Keeps at most one FCM token per device type in the user's FcmTokens list. An empty token
        /// removes every entry of that type, and a non-empty one updates the existing entry or adds
        /// a new one. With tokens [{1,"a"},{2,"b"}], (1,"") gives [{2,"b"}], (2,"c") gives
        /// [{1,"a"},{2,"c"}] and (3,"d") appends {3,"d"}.
        /// </summary>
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
                        // Entries to delete are copied to a separate list first because removing
                        // from FcmTokens while enumerating it would throw.
                        if (string.IsNullOrEmpty(token))
                        {
                            var items = user.FcmTokens.Where(en => en.DeviceType == deviceType).ToList();
                            foreach (var item in items)
                            {
                                user.FcmTokens.Remove(item);
                            }
                        }

                        // Skipped in effect when token is empty, since the condition then never
                        // holds; only the first entry of the device type is overwritten.
                        foreach (var fcmToken in user.FcmTokens)
                        {
                            if (fcmToken.DeviceType == deviceType && !string.IsNullOrEmpty(token))
                            {
                                fcmToken.Token = token;
                                isExisted = true;
                                break;
                            }
                        }
                        if (!isExisted && !string.IsNullOrEmpty(token))
                        {
                            user.FcmTokens.Add(new FcmToken() { DeviceType = deviceType, Token = token });
                        }

                        // The list is written back even when nothing changed, e.g. removing a
                        // device type that had no entry.
                        var update = Builders<User>.Update.Set(t => t.FcmTokens, user.FcmTokens);
                        _context.Users.UpdateOne(t => t.Id == userId, update);
                    }
                    else
                    {
                        // A user with no list and an empty token gets no write at all; the list is
                        // created only when there is a token to store.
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

        /// <summary>
        /// Two lookups: the patient by id, then the user named by its UserId. Returns null when the
        /// patient is missing, and also when its UserId matches no user.
        /// </summary>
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

        /// <summary>
        /// Email must not be null, as ToLower is called on it directly.
        /// </summary>
        public User GetUserByEmail(string Email)
        {
            var users = _context.Users.AsQueryable();
            Email = Email.ToLower();
            // The value is matched against either Email or Username, both lowered, so a login name
            // may be given in place of an email.
            return users.FirstOrDefault(t => t.Email.ToLower() == Email || t.Username.ToLower() == Email);
        }

        /// <summary>
        /// Exact ObjectId match; returns the first user linked to this MSAId, or null.
        /// </summary>
        public User GetUserByMSAId(ObjectId msaId)
        {
            return _context.Users.AsQueryable().Where(en => en.MSAId == msaId).FirstOrDefault();
        }

        public bool AddCodeForgotPassword(CodeForgotPassword code)
        {
            _context.CodeForgotPasswords.InsertOne(code);
            return true;
        }

        /// <summary>
        /// Only code.Id is used: the stored code with that id is marked inactive and stamped, so a
        /// code is spent after use. An unknown id writes nothing and still returns true.
        /// </summary>
        public bool UpdateCodeForgotPassword(CodeForgotPassword code)
        {

            try
            {
                var user = _context.CodeForgotPasswords.AsQueryable().Where(t => t.Id.Equals(code.Id)).FirstOrDefault();
                if (user != null)
                {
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

        /// <summary>
        /// Returns the first record with exactly this Code whether or not it is still Active; the
        /// caller has to check Active and any expiry.
        /// </summary>
        public CodeForgotPassword GetCodeForgotPasswordByCode(string code)
        {
            return _context.CodeForgotPasswords.AsQueryable().FirstOrDefault(t => t.Code == code);
        }

        /// <summary>
        /// Writes ActiveExpireDate without first checking that the user exists; an unknown id
        /// matches nothing. Failures are logged as fatal before being rethrown.
        /// </summary>
        public bool UpdateExpireDate(User user)
        {
            try
            {
                var update = Builders<User>.Update.Set(t => t.ActiveExpireDate, user.ActiveExpireDate)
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

        /// <summary>
        /// Finds a user by lowered Username or creates one. The stored Username is compared as
        /// stored, so it matches only if it was saved in lower case, as this method itself does.
        /// </summary>
        public User CheckExistAndAddNew(string Username, string FullName, string phone, string email)
        {
            var u = _context.Users.AsQueryable().Where(t => t.Username.Equals(Username.ToLower())).FirstOrDefault();
            if (u != null)
            {
                // For an existing user only FirstName is overwritten with FullName; phone and
                // email are left alone. The returned object still holds the values read before
                // this update.
                var update = Builders<User>.Update.Set(t => t.FirstName, FullName);
                _context.Users.UpdateOne(t => t.Id == u.Id, update);
                return u;
            }
            else
            {
                // A new user gets the lowered username, FullName in both FullName and FirstName,
                // and the phone and email as given; other fields keep the User defaults.
                var newUser = new User();
                newUser.Username = Username.ToLower();
                newUser.FullName = FullName;
                newUser.FirstName = FullName;
                newUser.PhoneNo = phone;
                newUser.Email = email;
                _context.Users.InsertOne(newUser);
                return newUser;
            }
        }

        /// <summary>
        /// The user must exist, as u is dereferenced without a check. Returns null for no current
        /// group, no membership record in that group, or no permission list.
        /// </summary>
        public List<int> GetUserCurrentGroupPermissions(ObjectId userId)
        {
            var u = _context.Users.AsQueryable().FirstOrDefault(t => t.Id.Equals(userId));
            var groupId = u.CurrentGroupId;
            if (groupId == ObjectId.Empty)
            {
                return null;
            }
            var enMem = _context.GroupMembers.AsQueryable().Where(t => t.GroupId == groupId && t.UserId == userId).FirstOrDefault();
            if (enMem != null)
            {
                if (enMem.DoctorPermissions == null)
                {
                    return null;
                }
                // Each permission enum value is returned as its underlying int, e.g. for use in
                // responses.
                return enMem.DoctorPermissions.Select(en => (int)en).ToList();
            }
            return null;
        }

        /// <summary>
        /// Returns an anonymous object describing the user's current group, merging member-level
        /// fields with the group's settings. It returns null when there is no current group, or
        /// when either the membership or the group is missing. The user must exist, as u is
        /// dereferenced without a check.
        /// </summary>
        public object GetUserCurrentGroup(ObjectId userId)
        {
            var u = _context.Users.AsQueryable().FirstOrDefault(t => t.Id.Equals(userId));
            var groupId = u.CurrentGroupId;
            if (groupId == ObjectId.Empty)
            {
                return null;
            }
            var enMem = _context.GroupMembers.AsQueryable().Where(t => t.GroupId == groupId && t.UserId == userId).FirstOrDefault();
            var en2 = _context.Groups.AsQueryable().Where(g => g.Id == groupId).FirstOrDefault();
            if (enMem != null && en2 != null)
            {
                // A group with Status -1 is hidden from every member except those whose RoleType
                // is Admin.
                if (en2.Status == -1 && enMem.RoleType != RoleType.Admin)
                {
                    return null;
                }
                // The member's own AliasName, when set, is shown in place of the group's Name.
                var groupName = string.Empty;
                if (!string.IsNullOrEmpty(enMem.AliasName))
                {
                    groupName = enMem.AliasName;
                }
                else
                {
                    groupName = en2.Name;
                }
                // _id is sent as a string, and DoctorPermissions as ints or null; the other values
                // are copied straight from the membership and the group.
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

        /// <summary>
        /// Writes CurrentGroupId without checking the user exists or that the user belongs to that
        /// group; GetUserCurrentGroup returns null later if there is no membership.
        /// </summary>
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

        /// <summary>
        /// Overwrites every listed profile field from the request, null or empty values included.
        /// Rank and room ids are resolved first, so only ids found in DoctorRanks or RoomPatients
        /// are stored; anything else becomes ObjectId.Empty.
        /// </summary>
        public bool UpdateUserInfo(ObjectId userId, UserInfoRequest user)
        {
            ObjectId rankId = ObjectId.Empty;
            string rankName = "";
            if (!string.IsNullOrEmpty(user.DoctorRankId))
            {
                // A string that does not parse leaves rankId as ObjectId.Empty, so the lookup
                // below is skipped.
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
            // A free-text DoctorRank takes priority over the looked-up name, even when
            // DoctorRankId matched, e.g. an id for rank "A" with DoctorRank "B" stores that id
            // with name "B".
            if (!string.IsNullOrEmpty(user.DoctorRank))
            {
                rankName = user.DoctorRank;
            }
            // Resolved like the rank, except that there is no free-text override for the room
            // name.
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
                    // Both the id and the name fields are written together, so the stored name
                    // always comes from the same lookup as the id or from the request.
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

        /// <summary>
        /// Null or empty roomId returns false without any write.
        /// </summary>
        public bool UpdateUserRoom(ObjectId userId, string roomId)
        {
            ObjectId _roomId = ObjectId.Empty;
            string roomName = "";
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
                        // An id that does not parse or matches no room clears the user's room to
                        // ObjectId.Empty and an empty name, and the method still returns true.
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

        /// <summary>
        /// Stores avatar in ImageUrl as given; returns true even when the user is missing.
        /// </summary>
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

        /// <summary>
        /// Exact match on CodeActive; returns the first user with that code or null.
        /// </summary>
        public User GetUserByCodeActive(string code)
        {
            return _context.Users.AsQueryable().Where(t => t.CodeActive.Equals(code)).FirstOrDefault();
        }

        /// <summary>
        /// Replaces the whole ConversationChannels list with the one on user, with no existence
        /// check.
        /// </summary>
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

        /// <summary>
        /// Same live-patient filter as GetListPatientByAccount, returning only the first match or
        /// null.
        /// </summary>
        public Patient GetFirstOrDefaultPatientByAccount(ObjectId userId)
        {
            return _context.Patients.AsQueryable().Where(t => t.UserId == userId && (t.IsDeleted == null || t.IsDeleted.HasValue && t.IsDeleted == false)).FirstOrDefault();
        }

        /// <summary>
        /// Key size, in bits, of the pairs made by GenerateRSACryptor.
        /// </summary>
        private const int RSAKeySize = 2048;
        /// <summary>
        /// How many random suffixes GenerateUserCodeRandom tries before it widens the suffix.
        /// </summary>
        private const int MaxRandomCodeAttempts = 20;
        /// <summary>
        /// Shared by all instances; Random is not thread-safe, so every use goes through
        /// _randomLock.
        /// </summary>
        private static readonly Random _random = new Random();
        private static readonly object _randomLock = new object();

        /// <summary>
        /// Case-insensitive, like GetUserByUserName; the value is trimmed first. Null or blank
        /// returns false without querying. Every account counts, whatever its AccountStatus.
        /// </summary>
        public bool CheckUsernameExisted(string Username)
        {
            if (string.IsNullOrWhiteSpace(Username))
            {
                return false;
            }
            var userName = Username.Trim().ToLower();
            var result = _context.Users.AsQueryable().FirstOrDefault(t => t.Username.ToLower() == userName);
            if (result == null)
                return false;

            return true;
        }

        /// <summary>
        /// Exact match on PhoneNo after trimming the value, like CheckEmailExisted. Null or blank
        /// returns false without querying.
        /// </summary>
        public bool CheckPhoneExisted(string PhoneNo)
        {
            if (string.IsNullOrWhiteSpace(PhoneNo))
            {
                return false;
            }
            var phone = PhoneNo.Trim();
            var result = _context.Users.AsQueryable().FirstOrDefault(t => t.PhoneNo == phone);
            if (result == null)
                return false;

            return true;
        }

        /// <summary>
        /// Sets AccountStatus to Inactive and stamps ModifiedDate. The document is kept, and the
        /// stored login tokens are left as they are. Returns the number of users matched: 1 when
        /// the user exists (also when it was already inactive), 0 for an unknown id.
        /// </summary>
        public int DisableUser(ObjectId UID)
        {
            try
            {
                var update = Builders<User>.Update.Set(t => t.AccountStatus, AccountStatus.Inactive)
                    .Set(t => t.ModifiedDate, DateTime.Now);
                var result = _context.Users.UpdateOne(t => t.Id == UID, update);
                // MatchedCount is a long; it is at most 1 here, since UpdateOne touches a single
                // document.
                return (int)result.MatchedCount;
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UsersRepository));
                logger.Fatal(ex);
                throw;
            }
        }

        /// <summary>
        /// Finds the account whose Username matches (trimmed, case-insensitive, like
        /// GetUserByUserName) and whose stored "Password" element equals Password exactly. User
        /// has no Password property, so the element is read from the raw document (it lands in
        /// ExtraElements on load). Accounts without a stored password never match: passwords of
        /// MSA accounts are checked by the account service (TokenRepository.Login), not here.
        /// AccountStatus is not filtered; callers decide what a locked account may do. Null or
        /// empty arguments return null without querying.
        /// </summary>
        public User GetAccountByUserLogin(string Username, string Password)
        {
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrEmpty(Password))
            {
                return null;
            }
            try
            {
                var userName = Username.Trim().ToLower();
                // The typed Username test and the untyped "Password" element test are joined with
                // & into one query, so both must hold on the same document.
                var filter = Builders<User>.Filter.Where(t => t.Username.ToLower() == userName)
                    & Builders<User>.Filter.Eq("Password", Password);
                return _context.Users.Find(filter).FirstOrDefault();
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UsersRepository));
                logger.Fatal(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a code for User.Code from the Vietnamese name parts: the given name (Lastname,
        /// "Tên"), then the initials of the family name (Firstname, "Họ") and of each middle name
        /// word, then YOB when it is positive. Accents are removed and the result is upper-case
        /// ASCII letters and digits; for example Nguyễn Văn An, 1990 gives "ANNV1990". When the
        /// code is already used by a user, a counter is appended ("ANNV19901", "ANNV19902", ...)
        /// until it is free. With no usable name the code starts with "USER".
        /// </summary>
        public string GenerateUserCode(string Firstname, string MiddleName, string Lastname, int YOB)
        {
            var words = new List<string>();
            words.AddRange(SplitNameWords(Firstname));
            words.AddRange(SplitNameWords(MiddleName));
            var givenWords = SplitNameWords(Lastname);
            string prefix;
            // e.g. Lastname "Thi Mai", Firstname "Tran" gives "THIMAIT": the given name stays
            // whole and only the other words are reduced to initials.
            if (givenWords.Count > 0)
            {
                // A multi-word given name is kept whole; only the family and middle names are
                // shortened to initials.
                prefix = string.Concat(givenWords) + string.Concat(words.Select(w => w.Substring(0, 1)));
            }
            else if (words.Count > 0)
            {
                // No given name: the last remaining word plays its part.
                prefix = words[words.Count - 1] + string.Concat(words.Take(words.Count - 1).Select(w => w.Substring(0, 1)));
            }
            else
            {
                prefix = "USER";
            }
            // A YOB of 0 or below adds nothing, e.g. "ANNV" rather than "ANNV0".
            var baseCode = prefix + (YOB > 0 ? YOB.ToString() : string.Empty);

            var code = baseCode;
            var counter = 1;
            // Each test is a separate count query, and the counter starts at 1, so the first retry
            // for "ANNV1990" is "ANNV19901".
            while (CheckUserCodeExisted(code))
            {
                code = baseCode + counter;
                counter++;
            }
            return code;
        }

        /// <summary>
        /// Builds a code for User.Code from a full name and a birth date: the last word of
        /// FullName (the given name), the initials of the other words, DOB as ddMMyy, then four
        /// random digits. Accents are removed and the result is upper-case ASCII letters and
        /// digits; for example "Nguyễn Văn An", 12/05/1990 gives "ANNV120590" plus four digits
        /// such as "ANNV1205904821". The random part is drawn again while the code is used by a
        /// user; after MaxRandomCodeAttempts tries it grows to six digits. With no usable name
        /// the code starts with "USER".
        /// </summary>
        public string GenerateUserCodeRandom(string FullName, DateTime DOB)
        {
            var words = SplitNameWords(FullName);
            string prefix;
            if (words.Count > 0)
            {
                // e.g. "Tran Thi Mai" gives "MAITT": the last word followed by the initials of the
                // words before it.
                prefix = words[words.Count - 1] + string.Concat(words.Take(words.Count - 1).Select(w => w.Substring(0, 1)));
            }
            else
            {
                prefix = "USER";
            }
            // The invariant culture keeps the date digits in Western numerals whatever the server
            // culture, e.g. 12/05/1990 becomes "120590".
            var baseCode = prefix + DOB.ToString("ddMMyy", System.Globalization.CultureInfo.InvariantCulture);

            // The suffix keeps its leading zeros, so "0042" is a valid four-digit draw.
            var digits = 4;
            var attempts = 0;
            while (true)
            {
                var code = baseCode + NextRandomDigits(digits);
                if (!CheckUserCodeExisted(code))
                {
                    return code;
                }
                attempts++;
                // Once widened, digits stays at 6; each further block of MaxRandomCodeAttempts
                // misses just resets the counter, and the loop only ends when a free code is
                // found.
                if (attempts >= MaxRandomCodeAttempts)
                {
                    // The four-digit space for this name and date is crowded; widen the suffix.
                    digits = 6;
                    attempts = 0;
                }
            }
        }

        /// <summary>
        /// Makes a fresh RSA key pair of RSAKeySize bits, in the same text forms as the
        /// MSARSAInfo constants: PrivateKeyXML is the full key as an RSAKeyValue XML string (the
        /// form Utilities.RSADecrypt and AppSettings.PrivateKeyXML use), and PublicKeyPEM is the
        /// public key as base64 DER SubjectPublicKeyInfo, without the BEGIN/END lines or line
        /// breaks. Nothing is stored.
        /// </summary>
        public RSACryptor GenerateRSACryptor()
        {
            try
            {
                // The provider is disposed when the block ends; the returned strings are built
                // before that, so they stay usable.
                using (var rsa = new RSACryptoServiceProvider(RSAKeySize))
                {
                    // false exports only the modulus and exponent, which are all
                    // EncodeSubjectPublicKeyInfo needs.
                    var publicParameters = rsa.ExportParameters(false);
                    return new RSACryptor
                    {
                        PrivateKeyXML = rsa.ToXmlString(true),
                        PublicKeyPEM = Convert.ToBase64String(EncodeSubjectPublicKeyInfo(publicParameters))
                    };
                }
            }
            catch (Exception ex)
            {
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UsersRepository));
                logger.Fatal(ex);
                throw;
            }
        }

        /// <summary>
        /// True when some user already has this Code (exact match; generated codes are upper-case).
        /// </summary>
        private bool CheckUserCodeExisted(string code)
        {
            // Counts every user with this exact Code; any count above 0 means the code is taken.
            return _context.Users.CountDocuments(t => t.Code == code) > 0;
        }

        /// <summary>
        /// Splits a name on white space and turns each word into upper-case ASCII letters and
        /// digits: accents are removed with Utilities.ConvertStringTextToUnsign (đ becomes D) and
        /// any other character is dropped. Words
        /// left empty are skipped. Null gives an empty list.
        /// </summary>
        private static List<string> SplitNameWords(string name)
        {
            var result = new List<string>();
            if (string.IsNullOrWhiteSpace(name))
            {
                return result;
            }
            // A null separator array splits on any white-space character, and RemoveEmptyEntries
            // drops the gaps left by repeated spaces.
            foreach (var word in name.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                var cleaned = ToCodeText(word);
                if (cleaned.Length > 0)
                {
                    result.Add(cleaned);
                }
            }
            return result;
        }

        /// <summary>
        /// Turns one word into the upper-case ASCII letters and digits that make up a code part; an
        /// empty result tells SplitNameWords to skip the word.
        /// </summary>
        private static string ToCodeText(string text)
        {
            // A null result from the conversion is treated as an empty word.
            var unsign = Utilities.Utilities.ConvertStringTextToUnsign(text) ?? string.Empty;
            var sb = new StringBuilder();
            // Anything the conversion could not map to ASCII (other scripts, punctuation) is
            // dropped. String.Normalize is not used: it may be unavailable in
            // globalization-invariant mode.
            foreach (var c in unsign)
            {
                // The c < 128 test keeps only ASCII, since char.IsLetterOrDigit alone would also
                // accept letters from other scripts.
                if (c < 128 && char.IsLetterOrDigit(c))
                {
                    sb.Append(char.ToUpperInvariant(c));
                }
            }
            return sb.ToString();
        }

        private static string NextRandomDigits(int digits)
        {
            var sb = new StringBuilder(digits);
            lock (_randomLock)
            {
                for (var i = 0; i < digits; i++)
                {
                    // Next(10) yields 0 to 9, so adding it to '0' gives a digit character.
                    sb.Append((char)('0' + _random.Next(10)));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// DER SubjectPublicKeyInfo for an RSA public key: SEQUENCE { AlgorithmIdentifier
        /// rsaEncryption with NULL parameters, BIT STRING { RSAPublicKey { modulus, exponent } } }.
        /// Written by hand because the library targets netstandard2.0, which lacks
        /// ExportSubjectPublicKeyInfo.
        /// </summary>
        private static byte[] EncodeSubjectPublicKeyInfo(RSAParameters parameters)
        {
            // Built from the inside out: the two INTEGERs go into the RSAPublicKey SEQUENCE, which
            // is then wrapped in the BIT STRING and the outer SEQUENCE below.
            var rsaPublicKey = DerEncode(0x30, Concat(DerUnsignedInteger(parameters.Modulus), DerUnsignedInteger(parameters.Exponent)));
            // 1.2.840.113549.1.1.1 (rsaEncryption) followed by NULL parameters.
            var algorithmIdentifier = new byte[] { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };
            // The leading 0 of the BIT STRING content is the count of unused bits.
            var bitString = DerEncode(0x03, Concat(new byte[] { 0x00 }, rsaPublicKey));
            // The outer SEQUENCE holds the algorithm identifier followed by the BIT STRING; its
            // length is encoded by DerEncode like every other element.
            return DerEncode(0x30, Concat(algorithmIdentifier, bitString));
        }

        private static byte[] DerUnsignedInteger(byte[] value)
        {
            // Strips leading zero bytes but always keeps the last byte, e.g. {0x00, 0x01} becomes
            // {0x01}; an empty array never enters the loop.
            var start = 0;
            while (start < value.Length - 1 && value[start] == 0)
            {
                start++;
            }
            var trimmed = value.Skip(start).ToArray();
            // An empty input ends up as the single byte 0, the DER form of zero.
            if (trimmed.Length == 0)
            {
                trimmed = new byte[] { 0x00 };
            }
            // A set high bit would read as negative, so a 0 byte is put in front.
            if ((trimmed[0] & 0x80) != 0)
            {
                trimmed = Concat(new byte[] { 0x00 }, trimmed);
            }
            // e.g. the exponent {0x01, 0x00, 0x01} becomes 02 03 01 00 01. A 256-byte modulus with
            // its top bit set gains a 0 byte, giving 257 content bytes and the header 02 82 01 01.
            return DerEncode(0x02, trimmed);
        }

        private static byte[] DerEncode(byte tag, byte[] content)
        {
            var length = content.Length;
            byte[] lengthBytes;
            // Lengths up to 127 fit in one byte (short form); 0 gives the single byte 00.
            if (length < 0x80)
            {
                lengthBytes = new byte[] { (byte)length };
            }
            else
            {
                // Long form: the length's bytes, most significant first, are preceded by 0x80 plus
                // their count, e.g. 257 becomes 82 01 01.
                var bytes = new List<byte>();
                while (length > 0)
                {
                    bytes.Insert(0, (byte)(length & 0xFF));
                    length >>= 8;
                }
                bytes.Insert(0, (byte)(0x80 | bytes.Count));
                lengthBytes = bytes.ToArray();
            }
            return Concat(new byte[] { tag }, lengthBytes, content);
        }

        private static byte[] Concat(params byte[][] parts)
        {
            // The result is sized to the total of all parts, and each part is copied in argument
            // order right after the previous one.
            var result = new byte[parts.Sum(p => p.Length)];
            var offset = 0;
            foreach (var part in parts)
            {
                Buffer.BlockCopy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }
            return result;
        }

    }
}
