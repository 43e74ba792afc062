/*
 * Stores and queries group webhook documents in a MongoDB collection reached through a
 * DatabaseContext, which the constructors build either from injected settings or from app config.
 * Callers can add webhooks, fetch them by id or by group, filter them by subscribed event, update
 * them field by field and delete them. The name checks let callers reject a duplicate name within
 * a group before inserting or renaming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Options;
using DoctorServer.Models;
using DoctorServer.Controllers.Interface;
using MongoDB.Driver;
using MongoDB.Bson;
using System.Configuration;

namespace DoctorServer.Controllers.Repository
{
    public class GroupWebhookRepository : IGroupWebhookRepository
    {
        const String GroupWebhookPrefix = "gwh_";
        DatabaseContext context;

        public GroupWebhookRepository(IOptions<AppSettings> settings)
        {
            context = new DatabaseContext(settings);
        }

        /// <summary>
        /// When either config key is missing, context stays null and any later method call throws a
        /// NullReferenceException.
        /// </summary>
        public GroupWebhookRepository()
        {
            if (ConfigurationManager.AppSettings["MongoConnectionString"] != null &&
                ConfigurationManager.AppSettings["MongoDatabase"] != null)
            {
                context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            }
        }
        public bool AddGroupWebhook(GroupWebhook groupWebhook)
        {
            context.GroupWebhooks.InsertOne(groupWebhook);
            return true;
        }

        public bool CheckExsitByName(ObjectId groupId, string name)
        {
            // Both names are lowered, so "Alerts" and "alerts" count as the same name within one
            // group.
            var result = context.GroupWebhooks.AsQueryable().FirstOrDefault(t => t.GroupId == groupId && t.Name.ToLower() == name.ToLower());

            if (result == null)
                return false;

            return true;
        }

        public bool CheckExsitByNameWhenUpdate(ObjectId groupId, string name, ObjectId id)
        {
            // The Id test excludes the webhook being updated, so it does not clash with its own
            // name; names here compare exactly, without lowering.
            var result = context.GroupWebhooks.AsQueryable().FirstOrDefault(t => t.GroupId == groupId && t.Name == name && t.Id != id);

            if (result == null)
                return false;

            return true;
        }

        public bool DeleteGroupWebhook(ObjectId id)
        {
            // IsAcknowledged reports that the server accepted the write, so it is true even when
            // no document matched the id.
            return context.GroupWebhooks.DeleteOne(Builders<GroupWebhook>.Filter.Eq("Id", id)).IsAcknowledged;
        }

        public string GenSecretKey()
        {
            // The "N" format gives 32 hex digits without hyphens, so a key is the four-character
            // prefix plus 32 characters, 36 in all.
            return GroupWebhookPrefix + Guid.NewGuid().ToString("N");
        }

        public GroupWebhook GetById(ObjectId id)
        {
            return context.GroupWebhooks.AsQueryable().Where(t => t.Id == id).FirstOrDefault();
        }

        public List<GroupWebhook> GetGroupWebhookByGroup(ObjectId id)
        {
            return context.GroupWebhooks.AsQueryable().Where(t => t.GroupId == id).ToList();
        }

        public List<GroupWebhook> GetWebhookByGroupAndEvent(ObjectId groupId, string eventName)
        {
            // Matches webhooks in the group whose Events list holds an entry with exactly that
            // name that is also marked active.
            return context.GroupWebhooks.AsQueryable().Where(t => t.GroupId == groupId && t.Events.Any(t => t.EventName == eventName && t.EventActive == true)).ToList();
        }

        public List<GroupWebhook> GetWebhookByGroupAndEventAcrive(ObjectId groupId, string eventName)
        {
            return context.GroupWebhooks.AsQueryable().Where(t => t.GroupId == groupId && t.Events.Any(t => t.EventName == eventName && t.EventActive == true)).ToList();
        }

        public bool UpdateGroupWebhook(GroupWebhook groupWebhook)
        {
            // Only the listed fields are overwritten on the document with the same Id, and true is
            // returned whether or not any document matched.
            var filter = Builders<GroupWebhook>.Filter.Eq(s => s.Id, groupWebhook.Id);
            var update = Builders<GroupWebhook>.Update.Set(s => s.Name, groupWebhook.Name)
                        .Set(s => s.SecretKey, groupWebhook.SecretKey)
                        .Set(s => s.Url, groupWebhook.Url)
                        .Set(s => s.Events, groupWebhook.Events)
                        .Set(s => s.GroupId, groupWebhook.GroupId)
                        .Set(s => s.CreatorId, groupWebhook.CreatorId)
                        .Set(s => s.ModifiedId, groupWebhook.ModifiedId)
                        .Set(s => s.ModifiedDate, groupWebhook.ModifiedDate);
            context.GroupWebhooks.UpdateOne(filter, update);
            return true;
        }
    }
}
