/*
 * Integration tests for reminders, reminder templates, treatment processes assigned to patients
 * and scheduled events, each run in the Reminders database of the shared stack. The constructor
 * drops that database before every test and inserts one user, so each test starts empty apart from
 * the user whose name the reminder logs show. A helper builds reminders around a fixed UTC instant
 * with this instance's group and doctor ids. Each test drives one repository through create,
 * query, update and delete, asserting the filters, ordering, logging and notification flags it
 * applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Repositories;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Reminders, reminder samples, treatment processes and scheduled events.</summary>
    [Collection("stack")]
    public class ReminderAndProtocolTests
    {
        /// <summary>
        /// A database of its own, so dropping it in the constructor touches no other test class.
        /// </summary>
        private const string Db = "Reminders";
        private static readonly Microsoft.Extensions.Options.IOptions<AppSettings> Settings = Stack.Settings(Db);
        /// <summary>
        /// Fresh for each test instance, so group filters see only this test's documents.
        /// </summary>
        private readonly ObjectId group = ObjectId.GenerateNewId(), doctor = ObjectId.GenerateNewId();
        /// <summary>
        /// A fixed UTC instant at 09:00; the search test relies on that time falling after the
        /// start of its own day.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2030, 1, 10, 9, 0, 0, DateTimeKind.Utc);

        public ReminderAndProtocolTests(Stack stack)
        {
            // Dropping first means the counts and totals below see only this test's documents.
            new MongoClient(Stack.Mongo).DropDatabase(Db);
            // The logs name the user who made the change.
            new DatabaseContext(Settings).Users.InsertOne(new User { Id = doctor, FullName = "Minh" });
        }

        /// <summary>
        /// Each reminder gets a new patient id, so a per-patient query returns just that reminder;
        /// groupId lets a test place one in another group.
        /// </summary>
        private Reminder NewReminder(string patient, string title, DateTime at, ReminderStatus status, ObjectId? groupId = null) => new Reminder
        {
            GroupId = groupId ?? group, PatientId = ObjectId.GenerateNewId(), PatientName = patient, Title = title,
            DoctorName = "BS Minh", ActiveDate = at, Status = status, LastModifiedBy = doctor
        };

        [Fact]
        public void Reminders_are_listed_by_group_and_patient_and_each_change_is_logged_with_its_advance_notice()
        {
            var repo = new ReminderRepository(Settings);
            var a = NewReminder("Lê Hoa", "Đo huyết áp", Day, ReminderStatus.Doing);
            // 60 minutes of advance notice, which the creation log renders as one hour.
            a.MinutesBeforeReminder = 60;
            var b = NewReminder("Trần Bình", "Tái khám", Day.AddDays(2), ReminderStatus.New);
            repo.InsertReminder(a);
            repo.InsertReminder(b);

            // b, inserted second and dated two days later, is listed first.
            Assert.Equal(new[] { b.Id, a.Id }, repo.GetRemindersOfGroup(group, 0, 10, out int total).Select(r => r.Id));
            Assert.Equal(2, total);
            // a's patient id belongs to a alone, so the patient list holds only a.
            Assert.Equal(a.Id, Assert.Single(repo.GetRemindersOfPatient(a.PatientId, 0, 10, out _)).Id);

            a.Title = "Đo đường huyết";
            // 1440 minutes, which the update log phrases as one day.
            a.MinutesBeforeReminder = 1440;
            repo.UpdateReminder(a);
            Assert.Equal("Đo đường huyết", repo.GetReminder(a.Id).Title);
            // Delete takes the acting user for the log; afterwards GetReminder gives null, as it
            // does for an id that never existed.
            Assert.True(repo.DeleteReminder(a.Id, doctor));
            Assert.Null(repo.GetReminder(a.Id));
            Assert.Null(repo.GetReminder(ObjectId.GenerateNewId()));
            Assert.Equal(b.Id, Assert.Single(repo.GetRemindersOfGroup(group, 0, 10, out _)).Id);

            // The log outlives the deletion and holds one entry per change in order: creation,
            // update, deletion.
            var logs = repo.GetReminderLogById(a.Id);
            // Each entry's author is the inserted user's name, compared exactly, leading space
            // included.
            Assert.All(logs, l => Assert.Equal(" Minh", l.ModifiedBy));
            Assert.Collection(logs.Select(l => l.Content),
                created => Assert.EndsWith("<br/>Thông báo trước: 1 giờ.", created),
                updated => Assert.Contains("Tên công việc thành \"Đo đường huyết\"", updated),
                deleted => Assert.Equal("Xóa lời nhắc", deleted));
            // The update entry also records the new notice time: 1440 minutes shown as one day.
            Assert.Contains("Thời gian thông báo trước thành 1 ngày", logs[1].Content);
            // No advance notice: no notice line.
            Assert.DoesNotContain("Thông báo trước", Assert.Single(repo.GetReminderLogById(b.Id)).Content);
        }

        [Fact]
        public void A_reminder_is_picked_for_its_advance_notice_then_once_for_its_main_notice()
        {
            var repo = new ReminderRepository(Settings);
            // Notice of 30 minutes before ActiveDate; the test sets TimeRemindBefore to match, and
            // the advance-notice query is expected to select on it.
            var r = NewReminder("Lê Hoa", "Uống thuốc", Day, ReminderStatus.Doing);
            r.MinutesBeforeReminder = 30;
            r.TimeRemindBefore = Day.AddMinutes(-30);
            repo.InsertReminder(r);
            // A Done reminder at the same time, expected to be skipped by both queries.
            repo.InsertReminder(NewReminder("Trần Bình", "Đã xong", Day, ReminderStatus.Done));
            // The two-hour window covers both the notice time 30 minutes early and the due time.
            DateTime from = Day.AddHours(-1), to = Day.AddHours(1);

            // Until its notice is marked sent, the reminder is only in the advance-notice list,
            // not yet in the main list.
            Assert.Equal(r.Id, Assert.Single(repo.GetListReminderBefore(from, to)).Id);
            Assert.Empty(repo.GetListToReminder(from, to));

            // Marking the notice sent moves the reminder from the first list to the second.
            repo.UpdateIsRemindedBefore(r.Id);
            Assert.Empty(repo.GetListReminderBefore(from, to));
            Assert.Equal(r.Id, Assert.Single(repo.GetListToReminder(from, to)).Id);

            // Once the main notice is marked too, neither list returns it, so each notice is
            // picked once.
            repo.UpdateToIsReminded(r.Id);
            Assert.Empty(repo.GetListToReminder(from, to));
        }

        [Fact]
        public void Reminder_search_matches_text_literally_by_status_and_through_the_whole_To_day()
        {
            var repo = new ReminderRepository(Settings);
            // Parentheses in the name check that the search text is matched literally, not read as
            // a pattern.
            var a = NewReminder("Nguyễn (Văn) An", "Đo huyết áp", Day, ReminderStatus.Doing);
            var b = NewReminder("Nguyễn Văn Bình", "Tái khám", Day.AddDays(2), ReminderStatus.New);
            // The third reminder copies a but sits in another group, so every search below must
            // leave it out.
            foreach (var r in new[] { a, b, NewReminder("Nguyễn (Văn) An", "Đo huyết áp", Day, ReminderStatus.Doing, ObjectId.GenerateNewId()) })
                repo.InsertReminder(r);
            // Starts from a filter that matches everything in the group and lets each call change
            // one field.
            List<ObjectId> Search(Action<ReminderSearchFulltextFilter> set, out int total)
            {
                // Status -1 takes any status, since the first search below returns both reminders.
                var filter = new ReminderSearchFulltextFilter { GroupId = group, Status = -1, From = DateTime.MinValue, To = DateTime.MaxValue, Take = 10 };
                set(filter);
                return repo.SearchFulltextReminder(filter, 0, out total).Select(r => r.Id).ToList();
            }

            // With no narrowing, b, two days later, comes before a.
            Assert.Equal(new[] { b.Id, a.Id }, Search(f => { }, out int total));
            Assert.Equal(2, total);
            // Lower case with surrounding spaces still finds a, so the term is trimmed and matched
            // without regard to case.
            Assert.Equal(new[] { a.Id }, Search(f => f.PatientName = " (văn) ", out total));
            Assert.Equal(new[] { b.Id }, Search(f => f.Status = (int)ReminderStatus.New, out total));
            // To set to midnight of a's day still includes a at 09:00, so the upper bound covers
            // the whole To day.
            Assert.Equal(new[] { a.Id }, Search(f => f.To = Day.Date, out total));
            // From one hour after a's time drops a and keeps b.
            Assert.Equal(new[] { b.Id }, Search(f => f.From = Day.AddHours(1), out total));
            // Skip 1 drops b and returns a, while the total still counts both matches.
            Assert.Equal(new[] { a.Id }, Search(f => f.Skip = 1, out total));
            Assert.Equal(2, total);
        }

        [Fact]
        public void Work_reminder_samples_are_searched_within_their_group_and_hidden_once_deleted()
        {
            var repo = new WorkReminderSampleRepository(Settings);
            var pressure = new WorkReminderSample { GroupId = group, Title = "Đo huyết áp", MinutesBeforeReminder = 15 };
            var pill = new WorkReminderSample { GroupId = group, Title = "Uống thuốc" };
            // The third sample belongs to another group and must stay out of every result.
            foreach (var s in new[] { pressure, pill, new WorkReminderSample { GroupId = ObjectId.GenerateNewId(), Title = "Đo huyết áp" } })
                repo.InsertWorkReminderSample(s);
            // Searches titles within this instance's group, up to 10 rows.
            List<ObjectId> Search(string title) =>
                repo.SearchWorkReminderSample(new WorkReminderSampleFilter { GroupId = group, Title = title, Take = 10 }, 0, out _).Select(s => s.Id).ToList();

            // Upper case with spaces finds the accented title, so the match is trimmed and ignores
            // case.
            Assert.Equal(new[] { pressure.Id }, Search(" HUYẾT "));
            pressure.Detail = "Sáng và tối";
            repo.UpdateWorkReminderSample(pressure);
            Assert.Equal("Sáng và tối", repo.GetWorkReminderSample(pressure.Id).Detail);

            // A deleted sample is gone by id, and an empty title then lists only the remaining
            // sample.
            Assert.True(repo.DeleteWorkReminderSample(pill.Id));
            Assert.Null(repo.GetWorkReminderSample(pill.Id));
            Assert.Equal(new[] { pressure.Id }, Search(""));
        }

        [Fact]
        public void Treatment_processes_are_seen_by_their_privacy_and_only_enabled_ones_are_offered()
        {
            var repo = new TreatmentProcessRepository(Settings);
            ObjectId someone = ObjectId.GenerateNewId(), otherGroup = ObjectId.GenerateNewId();
            // Creates a process shared with one group, with the given privacy and creator.
            TreatmentProcess Plan(string title, PrivacyUse privacy, ObjectId creator, ObjectId groupId)
            {
                var plan = new TreatmentProcess { Title = title, PrivacyUse = privacy, CreatorId = creator, GroupIds = new List<ObjectId> { groupId } };
                repo.CreateTreatmentProcess(plan);
                return plan;
            }
            // For this doctor in this group: its own OnlyMe plan shows even from another group,
            // Group plans show only for this group, System plans show from any group; another
            // user's OnlyMe plan and another group's Group plan stay hidden.
            var mine = Plan("Tiểu đường của tôi", PrivacyUse.OnlyMe, doctor, otherGroup);
            var theirs = Plan("Tiểu đường riêng", PrivacyUse.OnlyMe, someone, group);
            var shared = Plan("Tiểu đường nhóm", PrivacyUse.Group, someone, group);
            Plan("Tiểu đường nhóm khác", PrivacyUse.Group, someone, otherGroup);
            var system = Plan("Huyết áp", PrivacyUse.System, someone, otherGroup);

            // With the last argument false the visibility rules apply: mine, shared and system,
            // total 3.
            var seen = repo.GetTreatmentProcessByFilter(null, 0, 10, out long total, doctor, group, false);
            Assert.Equal(new[] { mine.Id, shared.Id, system.Id }.OrderBy(i => i), seen.Select(p => p.Id).OrderBy(i => i));
            Assert.Equal(3, total);
            // The upper-case term matches only the one visible Group plan; the other group's plan
            // with the same word stays hidden.
            Assert.Equal(shared.Id, Assert.Single(repo.GetTreatmentProcessByFilter("NHÓM", 0, 10, out _, doctor, group, false)).Id);
            // With true the total becomes 5, every process created here, so visibility is not
            // applied; take 1 limits rows, not the total.
            repo.GetTreatmentProcessByFilter("NHÓM", 0, 1, out total, doctor, group, true);
            Assert.Equal(5, total);

            // Once system's status is set to true, GetAllTreatmentProcess leaves it out and offers
            // only mine and shared, with ids as strings.
            repo.UpdateStatus(system.Id, true);
            Assert.Equal(new[] { mine.Id, shared.Id }.Select(i => i.ToString()).OrderBy(i => i),
                repo.GetAllTreatmentProcess(doctor, group).Select(p => p.Id).OrderBy(i => i));

            mine.Title = "Tiểu đường typ 2";
            repo.UpdateTreatmentProcess(mine.Id, mine);
            Assert.Equal("Tiểu đường typ 2", repo.GetTreatmentProcessById(mine.Id).Title);
            // After deletion the process is no longer found by id.
            repo.DeleteTreatmentProcess(theirs.Id);
            Assert.Null(repo.GetTreatmentProcessById(theirs.Id));
        }

        [Fact]
        public void A_process_given_to_a_patient_creates_its_reminders_and_forms_until_the_treatment_ends()
        {
            var patient = new Patient { Id = ObjectId.GenerateNewId(), FullName = "Lê Thị Hoa", Code = "BN01", PhoneNo = "0901" };
            // The patient is stored directly; the reminder created by Add below carries this
            // patient's name.
            new DatabaseContext(Settings).Patients.InsertOne(patient);
            var webForm = ObjectId.GenerateNewId();
            var plan = new TreatmentProcess
            {
                Title = "Tiểu đường",
                ReminderSamples = new List<ReminderSample> { new ReminderSample { Title = "Đo đường huyết", ActiveDate = 3 } },
                ClinicalInfoForms = new List<ClinicalInfoForm> { new ClinicalInfoForm { ClinicalFormWeb = webForm, ClinicalFormMobile = ObjectId.Empty } }
            };
            new TreatmentProcessRepository(Settings).CreateTreatmentProcess(plan);
            var repo = new TreatmentProcessPatientRepository(Settings);
            // Start is midnight UTC of the day before, so the treatment is already active.
            var start = DateTime.UtcNow.Date.AddDays(-1);
            var given = new TreatmentProcessPatient
            {
                PatientId = patient.Id, TreatmentProcessId = plan.Id, TreatmentProcessName = plan.Title, GroupId = group, CreatorId = doctor,
                CreatorName = "BS Minh", ActiveDate = start, IsEndTreatmented = false,
                Logs = new List<ProcessLog> { new ProcessLog { Content = "Bắt đầu", DateModified = start } }
            };
            // Add stores the assignment and, as asserted below, creates one reminder per sample
            // dated start plus ActiveDate days (3 here) and copies the form ids.
            repo.Add(given);

            // A take of 0 still returns the generated reminder.
            var reminder = Assert.Single(new ReminderRepository(Settings).GetRemindersOfPatient(patient.Id, 0, 0, out _));
            // The reminder copies the patient's name and takes the assignment's creator as its
            // doctor.
            Assert.Equal(("Đo đường huyết", start.AddDays(3), "Lê Thị Hoa", doctor), (reminder.Title, reminder.ActiveDate, reminder.PatientName, reminder.DoctorId));
            var stored = repo.GetByPatientId(patient.Id);
            // The web form id is copied and the Empty mobile id dropped, leaving the mobile list
            // empty.
            Assert.Equal(new[] { webForm }, stored.ClinicalFormWeb);
            Assert.Empty(stored.ClinicalFormMobile);
            // An active assignment appears in the list to remind.
            Assert.Contains(repo.GetListToRemind(), p => p.Id == given.Id);

            given.Logs.Add(new ProcessLog { Content = "Đổi ngày", DateModified = start.AddDays(1) });
            repo.Update(given, given.Id);
            // Logs come back newest first.
            Assert.Equal(new[] { "Đổi ngày", "Bắt đầu" }, repo.GetLogsByPatientId(patient.Id).Select(l => l.Content));

            // Ending the treatment by patient id hides the assignment from GetByPatientId and from
            // the list to remind.
            repo.UpdateEndTreatment(patient.Id);
            Assert.Null(repo.GetByPatientId(patient.Id));
            Assert.DoesNotContain(repo.GetListToRemind(), p => p.Id == given.Id);
            Assert.Null(repo.GetById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public async Task Scheduled_events_are_listed_by_order_numbered_and_checked_for_clashes()
        {
            var repo = new ScheduledEventRepository(Settings);
            // With no events stored the next order number is 1.
            Assert.Equal(1, await repo.GetNextOrderNoAsync());
            // Created out of order so the listing has to sort.
            var second = await repo.CreateAsync(new ScheduledEvent { GroupId = group, OrderNo = 2, Title = "Huấn luyện tại cơ sở" });
            var first = await repo.CreateAsync(new ScheduledEvent { GroupId = group, OrderNo = 1, Title = "Phát triển tại cơ sở" });
            await repo.CreateAsync(new ScheduledEvent { GroupId = ObjectId.GenerateNewId(), OrderNo = 5, Title = "Nơi khác" });

            // Only this group's events, sorted by OrderNo rather than by insertion.
            Assert.Equal(new[] { first.Id, second.Id }, (await repo.GetAllAsync(group)).Select(e => e.Id));
            // The next number takes the highest across all groups plus one: 5 + 1 = 6.
            Assert.Equal(6, await repo.GetNextOrderNoAsync());
            Assert.True(await repo.ExistsByOrderNoAsync(2));
            // Passing an event's own id leaves it out of the check, so an event does not clash
            // with its own number.
            Assert.False(await repo.ExistsByOrderNoAsync(2, second.Id));

            var forms = new List<ObjectId> { ObjectId.GenerateNewId() };
            // UpdateFormsAsync returns the updated event, and the stored one matches.
            Assert.Equal(forms, (await repo.UpdateFormsAsync(first.Id, forms)).FormIds);
            Assert.Equal(forms, (await repo.GetByIdAsync(first.Id)).FormIds);
            // Updating an unknown id returns null.
            Assert.Null(await repo.UpdateAsync(ObjectId.GenerateNewId(), new ScheduledEvent { Title = "không có" }));

            // Delete returns false for an unknown id and true when an event was removed, after
            // which it no longer exists.
            Assert.False(await repo.DeleteAsync(ObjectId.GenerateNewId()));
            Assert.True(await repo.DeleteAsync(second.Id));
            Assert.False(await repo.ExistsAsync(second.Id));
        }
    }
}
