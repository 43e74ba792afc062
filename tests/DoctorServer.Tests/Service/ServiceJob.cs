using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using MongoDB.Bson;

namespace DoctorServer.Tests.Service
{
    /// <summary>
    /// Base of the service job tests: the service runs under mono-service on the shipped config, the
    /// documents it reads are stored through the repositories in its database, and a message is
    /// published on its channel through PubSubLogProvider, as the web side does.
    /// </summary>
    public abstract class ServiceJob
    {
        protected readonly Stack Stack;
        protected readonly ObjectId GroupId = ObjectId.GenerateNewId();

        protected ServiceJob(Stack stack)
        {
            Stack = stack;
            stack.StartService();
        }

        protected static Microsoft.Extensions.Options.IOptions<AppSettings> Settings => Stack.Settings(Stack.ServiceDatabase);

        /// <summary>Stores a webhook of the group, active for the given events, pointing at the receiver.</summary>
        protected void AddWebhook(Receiver receiver, params string[] events) =>
            new GroupWebhookRepository(Settings).AddGroupWebhook(new GroupWebhook
            {
                GroupId = GroupId,
                Name = "test",
                Url = receiver.Url,
                SecretKey = "gwh_test",
                Events = events.Select(e => new WebhookEventConfig { EventName = e, EventActive = true }).ToList()
            });

        protected void Publish(int messageId, string eventName, string referenceId, string other = null, string otherReferenceId = null) =>
            PubSubLogProvider.Publish(new PubSubBaseMessage(messageId, eventName, GroupId.ToString(), referenceId, other, otherReferenceId));

        protected List<GroupWebhookHistory> Histories(string eventName)
        {
            var histories = new List<GroupWebhookHistory>();
            Stack.WaitUntil(() => (histories = new GroupWebhookHistoryRepository(Settings).GetList(GroupId, ObjectId.Empty, eventName, null, null)).Count > 0,
                "no webhook history for " + eventName);
            return histories;
        }
    }
}
