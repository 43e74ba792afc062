/*
 * Declares the contract for conversation channels and the per-user UserConversations entries that
 * tie users to channels, keyed by MongoDB ObjectId. Single-channel lookups go by name, by visit,
 * by id, by patient and type, or by patient and doctor. Update methods report success as a bool,
 * and unread and seen state is kept per user and channel. One member is asynchronous: it pages
 * SearchScoreResponse items with skip and take.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;

namespace DoctorServer.Controllers.Interface
{
    public interface IConversationChannelRepository
    {
        ConversationChannel CreateChannel(ConversationChannel channel);

        ConversationChannel GetChannelByName(string name);
        ConversationChannel GetChannelByVisitId(ObjectId visitId);
        List<ConversationChannel> GetConversationChannels(List<ObjectId> objectIds);
        List<ConversationChannel> GetTopConversationChannels(List<ObjectId> objectIds, int top);
        ConversationChannel GetChannelById(ObjectId id);

        ConversationChannel GetChannelByPatientIdAndType(ObjectId patientId, ConversationType type);
        ConversationChannel GetChannelByPatientUserIdAndDoctorId(ObjectId patientId, ObjectId doctorId);
        ConversationChannel GetChannelByPatientIdAndDoctorId(ObjectId patientId, ObjectId doctorId);

        bool UpdateChannelLastMessage(ConversationChannel channel);

        bool UpdateChannelMember(ConversationChannel channel);

        bool SetUserIdByPatientId(ObjectId patientId, User user);

        bool MigrateConversationToConversationInfo();

        int UnReadMessage(ObjectId userId);

        bool Seen(ObjectId channelId, ObjectId userId);

        bool AddUnReadMessage(ObjectId userId, ObjectId channelId);
        bool AddUserConversation(ObjectId userId, ObjectId channelId);

        UserConversations GetUserConversationByUserId(ObjectId userId, ObjectId channelId);
        UserConversations GetUserConversationById(ObjectId id);

        List<UserConversations> GetUserConversations(ObjectId userId);

        bool RemoveUserConversationById(ObjectId id);

        bool RemoveUserConversationByUserId(ObjectId userId, ObjectId channelId);
        /// <summary>
        /// The objectIds parameter carries SearchScoreResponse items, not ObjectIds. The awaited
        /// result is a list of the same type, windowed by skip and take.
        /// </summary>
        Task<List<Models.Response.SearchScoreResponse>> GetVisitByConversationChannelIds(List<Models.Response.SearchScoreResponse> objectIds, int skip, int take);
    }
}
