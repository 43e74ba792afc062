/*
 * Declares the user account contract: creation, activation, password-reset codes and uniqueness
 * checks for username, email and phone. It also covers lookups by id, user name, email, MSA id,
 * patient or login, token and FCM token storage, group and permission queries, and profile
 * updates. Most writes return a bool.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IUsersRepository
    {
        bool AddUser(User user);
        bool AddCodeForgotPassword(CodeForgotPassword code);
        bool UpdateCodeForgotPassword(CodeForgotPassword code);
        bool UpdateExpireDate(User user);
        CodeForgotPassword GetCodeForgotPasswordByCode(string code);
        User GetUserByCodeActive( string code);
        bool UpdateEmail(User user);
        bool ActiveAccount(User user);
        /// <summary>
        /// Returns an int rather than a bool like the other writes.
        /// </summary>
        int DisableUser(ObjectId UID);
        User GetUserID(ObjectId userId);
        User GetUserByUserName(string userName);
        User GetUserByEmail(string Email);
        User GetUserByUserId(ObjectId userId);
        User GetUserByMSAId(ObjectId msaId);
        /// <summary>
        /// Looks up an account from a username and password pair in one call.
        /// </summary>
        User GetAccountByUserLogin(string Username, string Password);
        /// <summary>
        /// Two code generators: this one builds from the name parts and year of birth, and the next
        /// from a full name and a date of birth.
        /// </summary>
        string GenerateUserCode(string Firstname, string MiddleName, string Lastname, int YOB);
        string GenerateUserCodeRandom(string FullName, DateTime DOB);
        bool CheckUsernameExisted(string Username);
        bool CheckEmailExisted(string Email);
        bool CheckPhoneExisted(string PhoneNo);
        RSACryptor GenerateRSACryptor();
        bool SaveToken(User user);
        bool DeleteToken(string token);
        List<User> GetAllByIds(List<ObjectId> objectIds);
        List<User> GetAllForeachByIds(List<ObjectId> objectIds);
        List<User> GetAllByUserType(UserType userType);
        List<Patient> GetListPatientByAccount(ObjectId userId);
        Patient GetFirstOrDefaultPatientByAccount(ObjectId userId);
        List<User> GetList(string keyword, bool isAll, List<ObjectId> userIds, UserType userType);
        bool SaveFcmToken(ObjectId userId, byte deviceType, string token);
        User GetUserByPatientId(ObjectId patientId);
        User CheckExistAndAddNew(string Username, string FullName, string phone, string email);
        /// <summary>
        /// Returns object, so callers must cast or serialize it. Permissions for the same group
        /// come back as int codes from the next method.
        /// </summary>
        object GetUserCurrentGroup(ObjectId userId);
        List<int> GetUserCurrentGroupPermissions(ObjectId userId);
        bool UpdateCurrentGroupId(User user);
        bool UpdateUserInfo(ObjectId userId, UserInfoRequest user);
        bool UpdateAvatar(ObjectId userId, string avatar);
        bool UpdateUserRoom(ObjectId userId, string roomId);
        bool UpdateConversationChannels(User user);
    }
}
