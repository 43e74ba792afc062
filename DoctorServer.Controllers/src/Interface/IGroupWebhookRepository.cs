/*
 * Declares create, update and delete for GroupWebhook records per group. It also covers
 * GenSecretKey, lookup by group and event name, and name checks within a group.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface IGroupWebhookRepository
    {
        bool AddGroupWebhook(GroupWebhook groupWebhook);

        bool UpdateGroupWebhook(GroupWebhook groupWebhook);

        bool DeleteGroupWebhook(ObjectId id);

        List<GroupWebhook> GetGroupWebhookByGroup(ObjectId id);

        string GenSecretKey();

        GroupWebhook GetById(ObjectId id);

        bool CheckExsitByName(ObjectId groupId, string name);

        /// <summary>
        /// The update-time check takes the webhook's own id as well as the group and the name.
        /// </summary>
        bool CheckExsitByNameWhenUpdate(ObjectId groupId, string name, ObjectId id);

        List<GroupWebhook> GetWebhookByGroupAndEvent(ObjectId groupId, string eventName);
    }
}
