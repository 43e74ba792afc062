/*
 * Integration tests for ordering lab and imaging services: the service catalogue, service groups,
 * services ordered for a visit with their price and cancellation, their results, and the
 * waiting-room queue, all in the SubClinical database of the shared stack. That database is not
 * dropped, so names and codes carry a per-instance tag and visits get fresh ids, keeping queries
 * off other tests' rows. Services are ordered for a visit through the same call the web side
 * makes, whose insert finishes in the background, so the helper polls until the row is readable
 * before a test goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Lab and imaging orders, their groups, the orders of a visit and their results, the waiting room.</summary>
    [Collection("stack")]
    public class SubClinicalTests
    {
        /// <summary>
        /// One settings object for all instances, pointing at the SubClinical database.
        /// </summary>
        private static readonly Microsoft.Extensions.Options.IOptions<AppSettings> Settings = Stack.Settings("SubClinical");
        private readonly DatabaseContext db = new DatabaseContext(Settings);
        private readonly SubClinicalOrderRepository orders = new SubClinicalOrderRepository(Settings);
        private readonly SubClinicalVisitRepository visitOrders = new SubClinicalVisitRepository(Settings);
        /// <summary>
        /// Appended to names and codes so text and code searches match only this instance's
        /// documents.
        /// </summary>
        private readonly string tag = ObjectId.GenerateNewId().ToString();

        /// <summary>
        /// Taking the fixture makes xUnit start the stack before any test runs.
        /// </summary>
        public SubClinicalTests(Stack stack) { }

        /// <summary>
        /// Builds but does not store a catalogue entry; the id is set up front and the code map
        /// list starts empty so callers can add to it.
        /// </summary>
        private SubClinicalOrder Order(string name, string code, SubClinicalType type) =>
            new SubClinicalOrder { Id = ObjectId.GenerateNewId(), Name = name + " " + tag, Code = code + tag, Type = type, ListCodeMapSystem = new() };

        /// <summary>Orders a catalogue entry for a visit as the web side does (the insert is not awaited there).</summary>
        private SubClinicalVisit OrderFor(ObjectId visit, SubClinicalOrder order, ObjectId doctor, string name, string status, string system = "PMRPACS")
        {
            // The quantity 2 and price 150000 are the figures the discount test computes from;
            // name, status and target system vary per test.
            var ordered = visitOrders.AddSubClinicalToVisit(visit, order.Id, doctor, name, 2, 150000, "P1", SubClinicalVisitUtility.OnCreate,
                status, SubClinicalVisitSync.NotSync, "REF" + ObjectId.GenerateNewId(), system, 1);
            // Polls until the row is readable, because the insert is not awaited.
            Stack.WaitUntil(() => visitOrders.GetById(ordered.Id) != null, "the ordered sub-clinical was not stored");
            return ordered;
        }

        [Fact]
        public async Task Orders_are_found_by_unsigned_name_or_mapped_code_and_a_code_clashes_only_with_another_order()
        {
            var echo = Order("Siêu âm bụng", "SA", SubClinicalType.CĐHA);
            // Maps this order to a code in another system, which the code lookups below use.
            echo.ListCodeMapSystem.Add(new CodeMapSystem { OtherSystem = "HIS", OtherSubClinicalCode = "H" + tag });
            var blood = Order("Xét nghiệm máu", "XN", SubClinicalType.XN);
            await orders.AddSubClinicalOrder(echo);
            await orders.AddSubClinicalOrder(blood);

            // The unaccented lower-case name finds the accented order.
            Assert.Equal(echo.Id, Assert.Single(orders.SearchSubclinicalOrderByCodeAndName("sieu am bung " + tag)).Id);
            // A lower-case mapped code finds it too.
            Assert.Equal(echo.Id, Assert.Single(orders.SearchSubclinicalOrderByCodeAndName("h" + tag)).Id);
            // Exact lookup by mapped code and system name.
            Assert.Equal(echo.Id, orders.GetListSubclinicalOrderByCodes("H" + tag, "HIS").Id);
            // The code check ignores case and the order whose id is passed: true when another
            // order holds the code, false for the order's own code.
            Assert.True(orders.CheckExistByCode("sa" + tag, blood.Id.ToString()));
            Assert.False(orders.CheckExistByCode("sa" + tag, echo.Id.ToString()));
            // A string that is not an ObjectId yields an order with an empty id, not null or an
            // exception.
            Assert.Equal(ObjectId.Empty, orders.GetById("not-an-id").Id);
            Assert.True(orders.RemoveSubClinical(blood.Id.ToString()));
            // A second removal of the same order returns false.
            Assert.False(orders.RemoveSubClinical(blood.Id.ToString()));
        }

        [Fact]
        public async Task Active_filter_follows_the_toggled_flag_and_the_type()
        {
            var echo = Order("Siêu âm tim", "SAT", SubClinicalType.CĐHA);
            await orders.AddSubClinicalOrder(echo);
            await orders.AddSubClinicalOrder(Order("Xét nghiệm đường", "XND", SubClinicalType.XN));

            // The upper-case tag still matches; active and the imaging type keep only echo.
            Assert.Equal(echo.Id, Assert.Single(orders.GetListByKeywordAndIsActive(tag.ToUpper(), true, (int)SubClinicalType.CĐHA)).Id);
            // UpdateStatus toggles the flag: echo turns inactive, found with false and no type
            // filter, and drops out of the active imaging list.
            Assert.True(orders.UpdateStatus(echo.Id));
            Assert.Equal(echo.Id, Assert.Single(orders.GetListByKeywordAndIsActive(tag, false, null)).Id);
            Assert.Empty(orders.GetListByKeywordAndIsActive(tag, true, (int)SubClinicalType.CĐHA));
        }

        [Fact]
        public void Order_groups_show_shared_ones_and_my_own_and_a_deleted_one_is_gone()
        {
            var groups = new SubClinicalOrderGroupRepository(Settings);
            ObjectId group = ObjectId.GenerateNewId(), me = ObjectId.GenerateNewId(), other = ObjectId.GenerateNewId();
            SubClinicalOrderGroup G(string name, ObjectId creator, SubClinicalOrderGroupPrivacy privacy) =>
                new SubClinicalOrderGroup { Id = ObjectId.GenerateNewId(), GroupId = group, CreatorId = creator, OrderGroupName = name, Privacy = privacy };
            var shared = G("Tổng quát", other, SubClinicalOrderGroupPrivacy.InGroup);
            var mine = G("Của tôi", me, SubClinicalOrderGroupPrivacy.OnlyMe);
            foreach (var g in new[] { shared, mine, G("Riêng", other, SubClinicalOrderGroupPrivacy.OnlyMe) }) groups.InsertSubClinicalOrderGroup(g);

            // The current user sees the group shared InGroup and its own OnlyMe group, but not
            // another user's OnlyMe group.
            var seen = groups.GetSubClinicalOrderGroups(group, me, 0, 10, out int total);
            Assert.Equal(new[] { shared.Id, mine.Id }.OrderBy(i => i), seen.Select(g => g.Id).OrderBy(i => i));
            Assert.Equal(2, total);
            // An upper-case partial name matches the accented group name.
            var search = new SubClinicalOrderGroupFilter { GroupId = group, CurUserId = me, OrderGroupName = "TỔNG", Take = 10 };
            Assert.Equal(shared.Id, Assert.Single(groups.SearchSubClinicalOrderGroup(search, 0, out total)).Id);
            Assert.True(groups.DeleteSubClinicalOrderGroup(shared.Id));
            Assert.Null(groups.GetSubClinicalOrderGroup(shared.Id));
        }

        [Fact]
        public void Orders_of_a_visit_are_listed_counted_for_frequent_use_and_a_cancel_keeps_the_HL7_status_to_revert_to()
        {
            var ct = Order("CT", "CT", SubClinicalType.CĐHA);
            db.SubClinicalOrders.InsertOne(ct);
            // The user is stored so the ordered item's creator name can come from its username.
            var doctor = new User { Id = ObjectId.GenerateNewId(), Username = "bs." + tag };
            db.Users.InsertOne(doctor);
            var visit = ObjectId.GenerateNewId();
            var head = OrderFor(visit, ct, doctor.Id, "CT sọ", "SC");
            OrderFor(visit, ct, doctor.Id, "CT bụng", "CM");

            // Both ordered items of the visit are listed.
            Assert.Equal(2, visitOrders.GetByVisitId(visit).Count);
            Assert.Equal("bs." + tag, visitOrders.GetById(head.Id).CreatorName);
            // Counts orders per catalogue entry: 2 for the two items just ordered from this entry.
            Assert.Equal(2, orders.GetSubClinicalFrequencyUse(SubClinicalType.CĐHA).Single(f => f.SubClinicalOrderId == ct.Id).Count);

            // Cancelling takes the sync state to set and hides the item from the visit's list; it
            // is read back with GetByIdAndDeleted.
            Assert.True(visitOrders.RemoveSubClinicalToVisit(visitOrders.GetById(head.Id), SubClinicalVisitSync.Waiting));
            Assert.Single(visitOrders.GetByVisitId(visit));
            var cancelled = visitOrders.GetByIdAndDeleted(head.Id);
            // Status becomes CA while OldStatus keeps SC for a later revert.
            Assert.Equal(("CA", "SC"), (cancelled.Status, cancelled.OldStatus));
            // Revert restores the saved status and the item is found again by id.
            Assert.True(visitOrders.RevertRemoveSubClinicalToVisit(cancelled, SubClinicalVisitSync.Sync));
            Assert.Equal("SC", visitOrders.GetById(head.Id).Status);
            Assert.Null(visitOrders.GetById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public void Push2Pacs_lists_PACS_orders_by_name_doctor_and_date_and_Update2Pacs_only_scheduled_or_in_progress_ones()
        {
            var mri = Order("MRI", "MRI", SubClinicalType.CĐHA);
            db.SubClinicalOrders.InsertOne(mri);
            ObjectId visit = ObjectId.GenerateNewId(), doctor = ObjectId.GenerateNewId();
            // Scheduled, in-progress and completed items for PACS, plus a scheduled item with the
            // same name for another system.
            var scheduled = OrderFor(visit, mri, doctor, "MRI gối " + tag, "SC");
            var inProgress = OrderFor(visit, mri, doctor, "MRI cổ " + tag, "IP");
            OrderFor(visit, mri, doctor, "MRI vai " + tag, "CM");
            OrderFor(visit, mri, doctor, "MRI gối " + tag, "SC", "HIS");

            var filter = new FilterPush2PacsRequest { Name = "mri gối " + tag, DoctorId = doctor, Push2Pacs = false, FromDate = DateTime.Now.AddHours(-1), ToDate = DateTime.Now.AddHours(1), Take = 10 };
            // Only the PACS item with the matching name comes back; the HIS item of the same name
            // is left out.
            Assert.Equal(scheduled.Id, Assert.Single(visitOrders.FilterPush2Pacs(filter, out int total)).Id);
            Assert.Equal(1, total);
            // For the visit, the SC and IP items are selected; the CM item and the HIS item are
            // left out.
            var toUpdate = visitOrders.FilterUpdate2Pacs(new FilterUpdate2PacsRequest { VisitId = visit }).Select(s => s.Id).OrderBy(i => i);
            Assert.Equal(new[] { scheduled.Id, inProgress.Id }.OrderBy(i => i), toUpdate);
        }

        [Fact]
        public void Discount_is_the_given_amount_or_else_the_percent_of_amount_times_price()
        {
            var us = Order("Siêu âm", "US", SubClinicalType.CĐHA);
            db.SubClinicalOrders.InsertOne(us);
            var visit = ObjectId.GenerateNewId();
            var byPercent = OrderFor(visit, us, ObjectId.Empty, "a", "SC");
            var byAmount = OrderFor(visit, us, ObjectId.Empty, "b", "SC");

            // With no price or discount given, the discount is derived from the percent.
            Assert.True(visitOrders.UpdateSubClinicalVisit(byPercent.Id, null, null, 10));
            // When a discount amount is given it is stored as is and the 10 percent is not
            // applied.
            Assert.True(visitOrders.UpdateSubClinicalVisit(byAmount.Id, 100000, 5000, 10));
            Assert.Equal(30000, visitOrders.GetById(byPercent.Id).Discount); // 2 x 10% x 150000
            Assert.Equal((100000L, 5000L), (visitOrders.GetById(byAmount.Id).Price.Value, visitOrders.GetById(byAmount.Id).Discount.Value));
        }

        [Fact]
        public async Task Results_keep_one_per_ordered_item_are_found_by_text_and_a_cancelled_one_is_hidden()
        {
            // Creates the text index on Conlusion that the result text search needs.
            db.GetCollection("SubClinicalResult").Indexes.CreateOne(new CreateIndexModel<BsonDocument>(Builders<BsonDocument>.IndexKeys.Text("Conlusion")));
            ObjectId visit = ObjectId.GenerateNewId(), item = ObjectId.GenerateNewId(), order = ObjectId.GenerateNewId();
            SubClinicalResult Result(string conclusion) => new SubClinicalResult
            { Id = ObjectId.GenerateNewId(), VisitId = visit, SubClinicalVisitId = item, SubClinicalOrderId = order, Conlusion = conclusion, ReportIdFromPacs = "R" + tag };
            // Returns the stored result's id as a string; the insert is awaited by polling.
            string first = visitOrders.AddSubClinicalResult(Result("bình thường"));
            Stack.WaitUntil(() => visitOrders.GetSubClinicalResultBySubclinicalVSId(item) != null, "the result was not stored");

            // A second result for the same ordered item returns the first id, so the item keeps
            // one result, now with the new conclusion.
            Assert.Equal(first, visitOrders.AddSubClinicalResult(Result("viêm phổi " + tag)));
            Assert.Equal("viêm phổi " + tag, Assert.Single(visitOrders.GetSubClinicalResult(visit)).Conlusion);
            // A word from the conclusion finds the visit.
            Assert.Equal(visit, Assert.Single(await visitOrders.GetVisitBySubClinicalResultText(tag, 0, 0, 10)).Id);
            // An unknown report id deletes nothing and returns an empty string; the matching one
            // returns the result id and the result disappears.
            Assert.Equal("", visitOrders.DeleteSubClinicalResult(order, visit, "unknown report"));
            Assert.Equal(first, visitOrders.DeleteSubClinicalResult(order, visit, "R" + tag));
            Assert.Empty(visitOrders.GetSubClinicalResult(visit));
        }

        [Fact]
        public void Waiting_room_queue_orders_by_number_and_leaves_out_visits_with_tests_still_running()
        {
            var waiting = new WaitingPageConfigRepository(Settings);
            var screen = new WaitingPageConfig { Id = ObjectId.GenerateNewId(), UserId = ObjectId.GenerateNewId(), Name = "Phòng 1" };
            Assert.True(waiting.AddConfig(screen));
            // Polls because the added config is not readable at once.
            Stack.WaitUntil(() => waiting.GetConfigByUser(screen.UserId).Count == 1, "the config was not stored");
            screen.Name = "Phòng 2";
            Assert.True(waiting.UpdateConfig(screen));
            Assert.Equal("Phòng 2", Assert.Single(waiting.GetConfigByUser(screen.UserId)).Name);

            ObjectId room = ObjectId.GenerateNewId(), doctor = ObjectId.GenerateNewId();
            // Builds arrived visits for today in one room for one doctor, with an optional queue
            // number and received flag.
            Visit V(int? number, bool received, int hour) => new Visit
            { Id = ObjectId.GenerateNewId(), RoomId = room, DoctorId = doctor, VisitDate = DateTime.Today.AddHours(hour), IsReceived = received, Status = VisitStatus.Arrived, Service = new VisitService { OrderNumber = number } };
            // Expected queue: numbered visits by number 1, 2, 3, then the one without a number;
            // the visit with an SC test is left out, while the received visit whose test is CM
            // stays.
            Visit second = V(2, false, 8), first = V(1, false, 9), noNumber = V(null, false, 7), backWithResults = V(3, true, 6), testing = V(4, false, 10);
            db.Visits.InsertMany(new[] { second, first, noNumber, backWithResults, testing });
            db.SubClinicalVisits.InsertOne(new SubClinicalVisit { Id = ObjectId.GenerateNewId(), VisitId = testing.Id, Status = "SC" });
            db.SubClinicalVisits.InsertOne(new SubClinicalVisit { Id = ObjectId.GenerateNewId(), VisitId = backWithResults.Id, Status = "CM" });

            // One doctor, one room, today's date, page 1 with 10 rows.
            var queue = waiting.GetListVisitWaiting(new List<ObjectId> { doctor }, room, null, DateTime.Today, 1, 10, out int total);
            Assert.Equal(new[] { first.Id, second.Id, backWithResults.Id, noNumber.Id }, queue.Select(v => v.Id));
            Assert.Equal(4, total);
            // An empty doctor list with an empty room id gives an empty queue.
            Assert.Empty(waiting.GetListVisitWaiting(new List<ObjectId>(), ObjectId.Empty, null, null, 1, 10, out total));
        }
    }
}
