/*
 * Declares appending and querying GroupWebhookHistory entries. GetList filters by group, trigger,
 * event name, URL and a nullable int status.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface IGroupWebhookHistoryRepository
    {
        bool AddHistory(GroupWebhookHistory groupWebhookHistory);

        List<GroupWebhookHistory> GetByTriggerId(ObjectId triggerId);

        List<GroupWebhookHistory> GetList(ObjectId groupId, ObjectId triggerId, string eventName, int? status, string url);
    }
}
