/*
 * Declares the contract for sending, updating and reading messages within a conversation channel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using MongoDB.Bson;

namespace DoctorServer.Controllers.Interface
{
    public interface IConversationRepository
    {
        /// <summary>
        /// Returns the created Conversation. Content, type, src and guid are all passed as plain
        /// strings.
        /// </summary>
        Conversation SendMessage(ObjectId senderId, ObjectId channelId, string content, string type, string src, string guid);

        bool Update(Conversation obj);

        /// <summary>
        /// Paged reads return the page chosen by skip and take, and report a total count through
        /// out total alongside it.
        /// </summary>
        List<Conversation> GetConversationByChannelId(ObjectId channelId, DateTime? fromDate, int skip, int take, out long total);

        List<Conversation> GetConversationByChannelIdAndLastMessage(ObjectId channelId, ObjectId lastId, int skip, int take, bool sortAsc, out long total);

        List<Conversation> GetConversationByChannelIdAndType(ObjectId channelId, ObjectId lastId, string type, int skip, int take, bool sortAsc, out long total);

        Task<List<SearchScoreResponse>> GetConversationMessageByKeyword(string keyword, int score);

        List<Conversation> GetAllConversationByType(string type);
    }
}
