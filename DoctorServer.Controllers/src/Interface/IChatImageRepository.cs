/*
 * Declares saving a chat image and reading back every image stored for one visit.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IChatImageRepository
    {
        bool SaveImage(ChatImage chatImage);
        List<ChatImage> GetChatImageByVisitId(ObjectId visitId);
    }
}
