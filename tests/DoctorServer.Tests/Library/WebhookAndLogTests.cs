/*
 * Covers webhook setup, webhook triggers and call history, publishing on the Redis channel, the
 * medical log and user notifications, with each repository built from settings as the web side
 * builds them. All tests share one database name from the stack. Each test instance uses a new
 * group id, and fresh user and reference ids, so its queries count only its own rows. Most tests
 * write through a repository and read back through that repository's query methods. The publish
 * test instead subscribes to the Redis channel itself and decodes the JSON that arrives.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using MongoDB.Bson;
using Newtonsoft.Json;
using StackExchange.Redis;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>
    /// Webhook setup and event publishing, the medical log and notifications, through the
    /// repositories as the web side creates them.
    /// </summary>
    [Collection("stack")]
    public class WebhookAndLogTests
    {
        /// <summary>
        /// These options name the database that every repository in this class uses.
        /// </summary>
        private static readonly Microsoft.Extensions.Options.IOptions<AppSettings> Settings = Stack.Settings("WebhooksAndLogs");
        /// <summary>
        /// A new id for each test instance, because xUnit creates one instance per test.
        /// </summary>
        private readonly ObjectId group = ObjectId.GenerateNewId();

        public WebhookAndLogTests(Stack stack) { }

        /// <summary>
        /// Builds one event entry of a webhook, with the event name and whether it is active.
        /// </summary>
        private static WebhookEventConfig Event(string name, bool active) => new WebhookEventConfig { EventName = name, EventActive = active };

        [Fact]
        public void GroupWebhookRepository_finds_a_groups_webhooks_by_active_event()
        {
            var webhooks = new GroupWebhookRepository(Settings);
            // This webhook gets a generated secret key and two events, of which only UpdateVisit
            // is active.
            var his = new GroupWebhook { Id = ObjectId.GenerateNewId(), GroupId = group, Name = "HIS", Url = "http://his.local/", SecretKey = webhooks.GenSecretKey(), Events = new List<WebhookEventConfig> { Event("UpdateVisit", true), Event("UpdatePatient", false) } };
            var pacs = new GroupWebhook { Id = ObjectId.GenerateNewId(), GroupId = group, Name = "PACS", Url = "http://pacs.local/", Events = new List<WebhookEventConfig> { Event("UpdatePatient", true) } };
            webhooks.AddGroupWebhook(his);
            webhooks.AddGroupWebhook(pacs);
            // Same name and event, but in another group, so none of the queries below for this
            // group may return it.
            webhooks.AddGroupWebhook(new GroupWebhook { Id = ObjectId.GenerateNewId(), GroupId = ObjectId.GenerateNewId(), Name = "HIS", Events = new List<WebhookEventConfig> { Event("UpdateVisit", true) } });

            // The key is the "gwh_" prefix followed by 32 lower-case hex digits.
            Assert.Matches("^gwh_[0-9a-f]{32}$", his.SecretKey);
            // Only webhooks whose matching event is active are returned, so HIS comes back for
            // UpdateVisit and PACS does not.
            Assert.Equal(new[] { his.Id }, webhooks.GetWebhookByGroupAndEvent(group, "UpdateVisit").Select(w => w.Id));
            Assert.Equal(new[] { pacs.Id }, webhooks.GetWebhookByGroupAndEvent(group, "UpdatePatient").Select(w => w.Id));
            Assert.Empty(webhooks.GetWebhookByGroupAndEvent(group, "UpdateSubclinicalStatus"));
            // Counts every webhook of the group whatever its events: HIS and PACS, but not the one
            // in the other group.
            Assert.Equal(2, webhooks.GetGroupWebhookByGroup(group).Count);

            // The stored name "HIS" is found by "his", so the name check ignores case.
            Assert.True(webhooks.CheckExsitByName(group, "his"));
            // The webhook's own id is left out of the update check, so HIS does not clash with
            // itself but does clash when PACS is renamed to it.
            Assert.False(webhooks.CheckExsitByNameWhenUpdate(group, "HIS", his.Id));
            Assert.True(webhooks.CheckExsitByNameWhenUpdate(group, "HIS", pacs.Id));

            his.Events[1].EventActive = true;
            webhooks.UpdateGroupWebhook(his);
            // Once the second event is active and saved, both webhooks match UpdatePatient; both
            // lists are sorted because the order of the result is not checked.
            Assert.Equal(new[] { his.Id, pacs.Id }.OrderBy(x => x), webhooks.GetWebhookByGroupAndEvent(group, "UpdatePatient").Select(w => w.Id).OrderBy(x => x));
            // Delete returns true, and the webhook can no longer be fetched.
            Assert.True(webhooks.DeleteGroupWebhook(pacs.Id));
            Assert.Null(webhooks.GetById(pacs.Id));
        }

        [Fact]
        public void GroupWebhookTriggerRepository_finds_triggers_by_reference_or_other_reference()
        {
            var triggers = new GroupWebhookTriggerRepository(Settings);
            ObjectId order = ObjectId.GenerateNewId(), otherOrder = ObjectId.GenerateNewId();
            var byId = new GroupWebhookTrigger { Id = ObjectId.GenerateNewId(), GroupId = group, EventName = "CreatePACSOrder", WebhookMessageID = 1000, ReferenceId = order };
            // ReferenceId points at the other order, but OtherReferenceId holds a text that
            // contains the first order's id.
            var byHisId = new GroupWebhookTrigger { Id = ObjectId.GenerateNewId(), GroupId = group, EventName = "CancelPACSOrder", WebhookMessageID = 1003, ReferenceId = otherOrder, OtherReferenceId = "HIS-" + order };
            triggers.AddWebhookTrigger(byId);
            triggers.AddWebhookTrigger(byHisId);

            // With only an id, matching uses ReferenceId alone, so the second trigger is not
            // found.
            Assert.Equal(new[] { byId.Id }, triggers.FindByReference(order).Select(t => t.Id));
            // The second argument also matches OtherReferenceId, which adds the second trigger.
            Assert.Equal(new[] { byId.Id, byHisId.Id }.OrderBy(x => x), triggers.FindByReference(order, "HIS-" + order).Select(t => t.Id).OrderBy(x => x));
            Assert.Empty(triggers.FindByReference(ObjectId.GenerateNewId(), ""));
        }

        [Fact]
        public void GroupWebhookHistoryRepository_lists_the_last_weeks_calls_by_status_url_and_trigger()
        {
            var histories = new GroupWebhookHistoryRepository(Settings);
            var trigger = ObjectId.GenerateNewId();
            // The first call is one minute old, the second has no CreatedDate set here, and the
            // third is eight days old, outside the week the test name refers to; the first URL
            // uses upper-case "HIS".
            GroupWebhookHistory ok = new GroupWebhookHistory { GroupId = group, TriggerId = trigger, EventName = "UpdateVisit", Url = "http://HIS.local/api", HTTPCode = 200, CreatedDate = DateTime.Now.AddMinutes(-1) },
                failed = new GroupWebhookHistory { GroupId = group, TriggerId = ObjectId.GenerateNewId(), EventName = "UpdateVisit", Url = "http://pacs.local/api", HTTPCode = 500 },
                old = new GroupWebhookHistory { GroupId = group, TriggerId = trigger, EventName = "UpdateVisit", Url = "http://his.local/api", HTTPCode = 200, CreatedDate = DateTime.Now.AddDays(-8) };
            foreach (var h in new[] { ok, failed, old }) histories.AddHistory(h);

            // The eight-day-old call is left out; the failed call is expected before the recent
            // one.
            Assert.Equal(new[] { failed.Id, ok.Id }, histories.GetList(group, ObjectId.Empty, "UpdateVisit", null, null).Select(h => h.Id));
            Assert.Equal(new[] { failed.Id }, histories.GetList(group, ObjectId.Empty, null, 500, null).Select(h => h.Id));
            // "his.local" matches the URL written with upper-case "HIS", so the URL filter ignores
            // case; the old call with the same host is still left out by its age.
            Assert.Equal(new[] { ok.Id }, histories.GetList(group, ObjectId.Empty, null, null, "his.local").Select(h => h.Id));
            // The old call shares this trigger but is too old, so only the recent one comes back.
            Assert.Equal(new[] { ok.Id }, histories.GetList(group, trigger, null, null, null).Select(h => h.Id));
            Assert.Empty(histories.GetList(group, ObjectId.Empty, "UpdatePatient", null, null));
            // GetByTriggerId has no age limit here and returns both calls of the trigger, the
            // recent one and the eight-day-old one.
            Assert.Equal(2, histories.GetByTriggerId(trigger).Count);
        }

        [Fact]
        public void PubSubLogProvider_publishes_the_message_as_JSON_on_its_channel()
        {
            // Uses its own connection, which is disposed at the end of the test.
            using var redis = ConnectionMultiplexer.Connect(Stack.Redis);
            var received = new ConcurrentQueue<string>();
            // Every message on the channel is queued, including messages from other runs.
            redis.GetSubscriber().Subscribe(RedisChannel.Literal(Stack.Channel), (_, message) => received.Enqueue(message));
            // A unique reference picks this test's message out of whatever else arrives on the
            // channel.
            var reference = ObjectId.GenerateNewId().ToString();

            // As the web side does: Subscribe (a second call keeps the first channel), then Publish.
            PubSubLogProvider.Subscribe(Stack.Redis, Stack.Channel);
            PubSubLogProvider.Publish(new PubSubBaseMessage(1010, "UpdateSubclinicalStatus", group.ToString(), reference, "CM", "HIS-1"));

            Stack.WaitUntil(() => received.Any(m => m.Contains(reference)), "no message on " + Stack.Channel);
            // Deserializes the first queued message that carries this test's reference.
            var message = JsonConvert.DeserializeObject<PubSubBaseMessage>(received.First(m => m.Contains(reference)));
            // The reference is not compared because it was already used to find the message.
            Assert.Equal((1010, "UpdateSubclinicalStatus", group.ToString(), "CM", "HIS-1"), (message.MessageID, message.EventName, message.GroupId, message.Orther, message.OrtherReferenceId));
        }

        [Fact]
        public void LogRepository_writes_readable_entries_and_lists_them_by_group_patient_and_actor()
        {
            var users = new UsersRepository(Settings);
            var members = new GroupMemberRepository(Settings);
            var log = new LogRepository(Settings, new NotificationRepository(Settings), members);
            User actor = new User { Id = ObjectId.GenerateNewId(), Username = "actor", FullName = "Trần An" }, target = new User { Id = ObjectId.GenerateNewId(), Username = "target", FullName = "Lê Bình" };
            users.AddUser(actor);
            users.AddUser(target);
            // The group is created under one name, and SettingGroup then sets the display name;
            // the log sentences use that display name, "Tim mạch".
            new GroupRepository(Settings).CheckExistAndAddNew(group, "Cardiology");
            members.AddGroupMember(actor.Id, actor.Id, group, RoleType.GroupOwner);
            new GroupRepository(Settings).SettingGroup(group, actor.Id, ObjectId.Empty, "Tim mạch");
            var patient = new Patient { Id = ObjectId.GenerateNewId(), Code = "BN001" };
            new DatabaseContext(Settings).Patients.InsertOne(patient);
            // Starts the query window one second before the first write, so all three entries fall
            // inside it.
            var from = DateTime.Now.AddSeconds(-1);

            // An add-patient entry that carries the patient code as its label.
            log.InsertMedicalLog(group, ObjectId.Empty, patient.Id, actor.Id, null, null, patient.Id, "BN001", LogAction.AddPatient2Group);
            // An edit entry that carries the old and new phone values, which appear in its
            // sentence.
            log.InsertMedicalLog(group, ObjectId.Empty, patient.Id, actor.Id, "0901", "0902", patient.Id, "phone", LogAction.EditPatient);
            // A member removal with an empty patient id in the Group module, naming the removed
            // user.
            log.InsertMedicalLog(group, ObjectId.Empty, ObjectId.Empty, actor.Id, null, null, target.Id, "Lê Bình", LogAction.RemoveMember, LogModule.Group);

            var entries = log.GetListLog(group, ObjectId.Empty, ObjectId.Empty, from, DateTime.Now);
            // Each sentence is built from the actor's name, the patient code or the target's name,
            // the group's display name and, for the edit, the field and its old and new values;
            // the double spaces are part of the expected text.
            Assert.Equal(new[]
            {
                "Bác sĩ  Trần An đã thêm người bệnh BN001 vào nhóm Tim mạch",
                "Bác sĩ  Trần An đã sửa  phone của người bệnh BN001 từ 0901 thành 0902",
                "Bác sĩ  Trần An đã xóa bác sĩ  Lê Bình ra khỏi nhóm Tim mạch",
            }, entries.OrderBy(e => e.DateCreated).Select(e => e.DisplayLog));
            // Filtering by patient leaves out the member-removal entry, which has no patient, so 2
            // remain.
            Assert.Equal(2, log.GetListLog(group, ObjectId.Empty, patient.Id, from, DateTime.Now).Count);
            Assert.Equal(2, log.CountListLog(group, ObjectId.Empty, patient.Id, from, DateTime.Now));
            // A window from two days ago to one day ago holds none of the entries.
            Assert.Equal(0, log.CountListLog(group, ObjectId.Empty, ObjectId.Empty, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1)));

            // Page 1 of size 1 is the middle entry, EditPatient, whichever way the three entries
            // are sorted, and total still counts all 3 entries by this actor.
            var page = log.GetMedicalLogByUser(actor.Id, 1, 1, out var total);
            Assert.Equal(3, total);
            Assert.Equal(LogAction.EditPatient, Assert.Single(page).Action);
        }

        [Fact]
        public void NotificationRepository_pages_a_users_notifications_newest_first_and_marks_them_read()
        {
            var notifications = new NotificationRepository(Settings);
            var user = ObjectId.GenerateNewId();
            // Unread at 2 hours old, unread at 1 hour old, and already viewed at 3 hours old.
            Notification older = new Notification { UserId = user, Type = NotificationType.Visit, ContentHtml = "older", DateLog = DateTime.Now.AddHours(-2) },
                newer = new Notification { UserId = user, Type = NotificationType.InviteGroup, ContentHtml = "newer", DateLog = DateTime.Now.AddHours(-1) },
                seen = new Notification { UserId = user, Type = NotificationType.Visit, ContentHtml = "seen", Viewed = true, DateLog = DateTime.Now.AddHours(-3) };
            // The fourth notification belongs to another user and must not be counted below.
            foreach (var n in new[] { older, newer, seen, new Notification { UserId = ObjectId.GenerateNewId() } }) Assert.True(notifications.InsertNotification(n));
            Assert.False(notifications.InsertNotification(null));

            // The cast to bool? picks the overload that filters on the viewed state: two unread,
            // newest first.
            var unread = notifications.GetNotificationByUserId(user, (bool?)false, 0, 10, out var total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "newer", "older" }, unread.Select(n => n.ContentHtml));
            Assert.True(unread.All(n => n.IsNew));
            // The type overload does not filter on the viewed state, so the Visit type gives the
            // older and the seen notification, total 2; a page of size 1 holds the newer of them,
            // "older".
            var visits = notifications.GetNotificationByUserId(user, NotificationType.Visit, 0, 1, out total);
            Assert.Equal((2, "older"), (total, Assert.Single(visits).ContentHtml));
            Assert.Equal(new[] { "newer" }, notifications.GetNotificationByUserIdAnDate(user, (int)NotificationType.InviteGroup, DateTime.Now.AddDays(-1), DateTime.Now, 0, 10, out total).Select(n => n.ContentHtml));
            // -1 as the type returns all three of the user's notifications from the last day.
            Assert.Equal(3, notifications.GetNotificationByUserIdAnDate(user, -1, DateTime.Now.AddDays(-1), DateTime.Now, 0, 10, out total).Count);

            Assert.Equal(2, notifications.CountNotificationByUserId(user, false));
            notifications.ReadAllNotification(user);
            // ReadAllNotification marks every notification of the user as read, so no unread ones
            // are left and IsNew becomes false.
            Assert.Equal(0, notifications.CountNotificationByUserId(user, false));
            Assert.False(notifications.GetNotificationById(newer.Id).IsNew);

            newer.ContentHtml = "edited";
            Assert.True(notifications.UpdateNotification(newer));
            Assert.Equal("edited", notifications.GetNotificationById(newer.Id).ContentHtml);
            // Updating an id that was never stored returns false.
            Assert.False(notifications.UpdateNotification(new Notification { Id = ObjectId.GenerateNewId() }));
        }
    }
}
