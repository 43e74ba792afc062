/*
 * Declares adding a chat message and listing the messages that belong to one visit.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IChatMessageRepository
    {
        bool AddChat(ChatMessage chatMessage);
        List<ChatMessage> GetChatByVisitId(ObjectId visitId);
    }
}
