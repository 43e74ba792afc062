/*
 * Exercises the appointment and medical-order repositories against a database named "Appointments"
 * obtained through the shared Stack settings. Every test makes its own ids with
 * ObjectId.GenerateNewId, so tests do not see each other's appointments or orders. A staff user is
 * inserted before each test because the repositories turn LastModified and executor ids into that
 * user's username or full name when they write logs and order history. An appointment whose
 * LastModified is ObjectId.Empty is logged under a fixed customer label instead.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Appointments with their logs, medical orders and the orders of a visit.</summary>
    [Collection("stack")]
    public class AppointmentTests
    {
        /// <summary>
        /// One settings object for the context and both repositories, so a document written through
        /// one is read back through another.
        /// </summary>
        private static readonly Microsoft.Extensions.Options.IOptions<AppSettings> Settings = Stack.Settings("Appointments");
        /// <summary>
        /// The raw context seeds users and visits directly, without going through a repository.
        /// </summary>
        private readonly DatabaseContext db = new DatabaseContext(Settings);
        private readonly MedicalAppointmentRepository appointments = new MedicalAppointmentRepository(Settings);
        private readonly MedicalOrderRepository orders = new MedicalOrderRepository(Settings);
        /// <summary>
        /// xUnit builds one instance per test, so each test inserts its own staff user with a fresh
        /// id. The username "cskh" is what appointment logs show, and the full name is what order
        /// history shows.
        /// </summary>
        private readonly User staff = new User { Id = ObjectId.GenerateNewId(), Username = "cskh", FullName = "Phạm D" };

        /// <summary>
        /// The injected Stack is not used in the body; construction only seeds the staff user.
        /// </summary>
        public AppointmentTests(Stack stack) => db.Users.InsertOne(staff);

        /// <summary>
        /// Builds a Pending appointment for today at 09:05. lastModified decides whose name the
        /// booking log carries: ObjectId.Empty gives the customer label, and staff.Id gives "cskh".
        /// </summary>
        private MedicalAppointment Appointment(ObjectId group, string name, ObjectId lastModified) => new MedicalAppointment
        {
            Id = ObjectId.GenerateNewId(), GroupId = group, FullName = name, PhoneNo = "0901", DateAppointment = DateTime.Today,
            HourAppointment = 9, MinuteAppointment = 5, Request = "khám", Status = AppointmentStatus.Pending, LastModified = lastModified
        };

        [Fact]
        public void Appointments_are_found_by_patient_name_with_their_booking_log_and_a_visit_joins_only_one()
        {
            // Both appointments share one group, so the name filter alone has to tell them apart.
            var group = ObjectId.GenerateNewId();
            var online = Appointment(group, "Trần Thị B", ObjectId.Empty);
            var byPhone = Appointment(group, "Lê Văn C", staff.Id);
            Assert.True(appointments.InsertAppointment(online));
            Assert.True(appointments.InsertAppointment(byPhone));

            // "Trần" matches only the first appointment within the group, so exactly one row comes
            // back and count is 1.
            Assert.Equal(online.Id, Assert.Single(appointments.GetListByGroup(group, "Trần", null, null, 0, 10, out long count)).Id);
            Assert.Equal(1, count);
            // Inserting an appointment writes exactly one log entry. Its text shows the date as
            // dd/MM/yyyy and the time as HH:mm, so hour 9 and minute 5 read "09:05".
            var log = Assert.Single(appointments.GetById(online.Id).Logs);
            Assert.Equal("Khách hàng", log.ModifiedBy);
            Assert.Contains(DateTime.Today.ToString("dd/MM/yyyy") + " lúc 09:05", log.Content);
            Assert.Equal("cskh", Assert.Single(appointments.GetAppointmentLogById(byPhone.Id)).ModifiedBy);

            var visit = ObjectId.GenerateNewId();
            Assert.True(appointments.AddVisitToAppointment(visit, online.Id));
            // A visit already attached to one appointment is refused for a second one, and an
            // unknown appointment id also gives false.
            Assert.False(appointments.AddVisitToAppointment(visit, byPhone.Id));
            Assert.False(appointments.AddVisitToAppointment(ObjectId.GenerateNewId(), ObjectId.GenerateNewId()));
            Assert.Equal(visit, appointments.GetById(online.Id).VisitId);
        }

        [Fact]
        public void An_update_by_staff_logs_each_changed_field_from_old_to_new()
        {
            var a = Appointment(ObjectId.GenerateNewId(), "Trần Thị B", ObjectId.Empty);
            appointments.InsertAppointment(a);
            a.PhoneNo = "0999";
            a.Status = AppointmentStatus.Booked;
            a.HourAppointment = 10;
            // With LastModified set to the staff id, the update log is signed "CSKH: " followed by
            // the username.
            a.LastModified = staff.Id;

            Assert.True(appointments.UpdateAppointment(a));

            // Picks the staff-made entry, because the insert log was written under the customer
            // label.
            var log = appointments.GetAppointmentLogById(a.Id).Single(l => l.ModifiedBy == "CSKH: cskh").Content;
            Assert.Contains("SĐT từ 0901 sang 0999", log);
            Assert.Contains("trạng thái từ Chờ xác minh sang Đã xác nhận", log);
            // Hour 9 to 10 with minute 5 kept reads "09:05" to "10:05". The name was not changed,
            // so it is absent from the log.
            Assert.Contains("giờ khám từ 09:05 sang 10:05", log);
            Assert.DoesNotContain("Họ tên", log);
            // The stored phone is polled through Stack.WaitUntil rather than read once.
            Stack.WaitUntil(() => appointments.GetById(a.Id).PhoneNo == "0999", "the update was not stored");
        }

        [Fact]
        public async Task Medical_orders_are_offered_by_privacy_found_by_keyword_and_type_and_a_deleted_one_is_gone()
        {
            // The tag is appended to every order name, so keyword searches match only this test's
            // orders.
            ObjectId group = ObjectId.GenerateNewId(), tag = ObjectId.GenerateNewId();
            // A null inGroup leaves GroupIds null instead of creating an empty list.
            MedicalOrder O(string name, OrderType type, OrderPrivacy privacy, ObjectId? inGroup = null) => new MedicalOrder
            { Id = ObjectId.GenerateNewId(), Name = name + " " + tag, Type = type, Privacy = privacy, GroupIds = inGroup == null ? null : new() { inGroup.Value } };
            var forAll = O("Đo huyết áp", OrderType.OtherOrder, OrderPrivacy.All);
            var forGroup = O("Chụp X quang", OrderType.PacsOrder, OrderPrivacy.Internal, group);
            var forOther = O("Xét nghiệm máu", OrderType.LisOrder, OrderPrivacy.Internal, ObjectId.GenerateNewId());
            foreach (var o in new[] { forAll, forGroup, forOther }) Assert.True(await orders.AddOrder(o));

            // A group is offered the All-privacy orders and the Internal orders that list it, but
            // not Internal orders of another group.
            var offered = orders.GetMedicalOrderByGroupId(group).Select(o => o.Id).ToList();
            Assert.Contains(forAll.Id, offered);
            Assert.Contains(forGroup.Id, offered);
            Assert.DoesNotContain(forOther.Id, offered);
            // The keyword is given in lower case and still finds "Chụp X quang", so the name match
            // ignores case.
            Assert.Equal(forGroup.Id, Assert.Single(orders.GetList(new OrderFilter { keyword = "chụp x quang " + tag, take = 10 }, out long total)).Id);
            // The tag alone matches all three orders, and the LIS type narrows the result to one.
            Assert.Equal(forOther.Id, Assert.Single(orders.GetList(new OrderFilter { keyword = tag.ToString(), type = OrderType.LisOrder, take = 10 }, out total)).Id);
            Assert.True(await orders.DeleteOrder(forAll));
            Assert.Null(orders.GetById(forAll.Id));
            // Replacing an unknown id inserts it, and reports no modification.
            Assert.False(await orders.UpdateOrder(O("Mới", OrderType.OtherOrder, OrderPrivacy.All)));
        }

        /// <summary>
        /// The visit is seeded directly so that AddMedicalOrder2Visit has a group and patient to
        /// copy onto the order.
        /// </summary>
        [Fact]
        public async Task Orders_of_a_visit_take_its_group_and_patient_start_pending_and_record_each_status_change()
        {
            var visit = new Visit { Id = ObjectId.GenerateNewId(), GroupId = ObjectId.GenerateNewId(), PatientId = ObjectId.GenerateNewId(), VisitDate = DateTime.Now };
            db.Visits.InsertOne(visit);
            var xray = new MedicalOrder { Id = ObjectId.GenerateNewId(), Name = "Chụp X quang", Type = OrderType.PacsOrder, Privacy = OrderPrivacy.All };
            await orders.AddOrder(xray);
            Assert.True(await orders.AddMedicalOrder2Visit(visit.Id, xray.Id, "X quang ngực", "", staff.Id, DateTime.Today.AddHours(10), staff.Id));
            // An order with ObjectId.Empty as its catalogue id is accepted as well.
            Assert.True(await orders.AddMedicalOrder2Visit(visit.Id, ObjectId.Empty, "Khác", "", staff.Id, DateTime.Today.AddDays(1), staff.Id));

            var ordered = orders.GetMedicalOrderByVisitId(visit.Id).Single(o => o.Name == "X quang ngực");
            // The placed order takes its group and patient from the visit and its type from the
            // catalogue order, and it starts Pending.
            Assert.Equal((visit.GroupId, visit.PatientId, OrderType.PacsOrder, MedicalOrderStatus.Pending), (ordered.GroupId, ordered.PatientId, ordered.Type, ordered.Status));
            Assert.True(await orders.UpdateMedicalOrder2Visit(ordered.Id, MedicalOrderStatus.Completed, DateTime.Today.AddHours(11), "xong", staff.Id));

            var done = orders.GetMedicalOrderByPatientId(visit.PatientId).Single(o => o.Id == ordered.Id);
            // One status change gives one history entry: the Completed label, the executor's full
            // name from GetFullName, and the order id as text in Request.
            var history = Assert.Single(done.OrderResponse);
            Assert.Equal(("Đã thực hiện", staff.GetFullName(), ordered.Id.ToString()), (history.OrderStatus, history.Who, history.Request));
            // Any time of a day picks that whole day.
            var filter = new OrderFilterByGroupId { GroupId = visit.GroupId, Status = MedicalOrderStatus.Completed, ExecutorId = staff.Id, ExecuteDate = DateTime.Today.AddHours(23), Take = 10 };
            // Completed at 11:00 and filtered with 23:00 of the same day, the order is still
            // found, and total counts the single match.
            Assert.Equal(ordered.Id, Assert.Single(orders.GetListMedicalOrderVisitByGroupId(filter, out long total)).Id);
            Assert.Equal(1, total);
        }
    }
}
