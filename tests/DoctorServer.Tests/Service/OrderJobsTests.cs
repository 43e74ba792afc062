/*
 * Runs the background service end to end and checks what it sends and stores for lab and imaging
 * orders. Each test seeds a group, doctor, patient, visit and sub-clinical orders, points webhooks
 * at local HTTP receivers, and publishes an event. It then decodes the HL7 v2 the service sent,
 * and checks the trigger and history it recorded and the order state it kept from the reply.
 * Receivers act as PACS, LIS, HIS and the push endpoint, and Ack builds their canned replies by
 * echoing the control id of the message they got. Settings, GroupId, Publish, AddWebhook and
 * Histories come from the base class, and the visit is seeded once per test instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.OMI;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DoctorServer.Tests.Service
{
    /// <summary>
    /// Lab and imaging orders sent to PACS and LIS as HL7 v2, and what the
    /// service stores from their replies.
    /// </summary>
    [Collection("stack")]
    public class OrderJobsTests : ServiceJob
    {
        /// <summary>
        /// Used both to add the orders and to read back what the service stored on them.
        /// </summary>
        private readonly SubClinicalVisitRepository orders = new(Settings);
        /// <summary>
        /// Set by the first SeedOrder call and reused by later calls and by the assertions.
        /// </summary>
        private Patient patient;
        private User doctor;
        private Visit visit;
        private SubClinicalOrder catalogue;

        public OrderJobsTests(Stack stack) : base(stack) { }

        [Fact]
        public void Pacs_order_is_sent_as_OMI_O23_and_an_AA_ack_marks_it_pushed()
        {
            // PACS answers with an AA ack, as base64 HL7 inside a JSON body.
            using var pacs = new Receiver { Reply = Ack("AA", base64: true) };
            AddWebhook(pacs, "PacsOrderCreated");
            var order = SeedOrder("SC");

            // Publishes message id 1000, with the order id as the reference.
            Publish(1000, "PacsOrderCreated", order.Id.ToString());

            // Waits for the first request and decodes the HL7 from the "message" field of its
            // body.
            var hl7 = Hl7(pacs.WaitFor(1)[0].Body);
            // The order's ReferenceID is used as the message control id.
            Assert.Contains($"|OMI^O23^OMI_O23|{order.ReferenceID}|", hl7);
            Assert.Contains($"\r\nPID|1||{patient.Code}|{patient.Code}|{patient.FullName}||19800503|F|", hl7);
            // The order is new (NW) and is sent with its SC status.
            Assert.Contains($"\r\nORC|NW|{order.ReferenceID}|||SC|", hl7);
            Assert.Contains($"\r\nOBR|1|{order.ReferenceID}||{catalogue.Code}^{catalogue.Name}|", hl7);
            // The stored height of 170 is sent as 1.7 m, while the weight of 65 is sent as 65 kg.
            Assert.Contains("\r\nOBX|1|NM|^BODY HEIGHT||1.7|m|", hl7);
            Assert.Contains("\r\nOBX|2|NM|^BODY WEIGHT||65|kg|", hl7);
            // The history is found through the trigger recorded for this order under message id
            // 1000, and it keeps the PACS reply.
            var history = AssertHistory("PacsOrderCreated", order.Id, 1000);
            Assert.Contains("MSA|AA", history.ResponseData);
            // An AA reply sets Push2Pacs on the order.
            Assert.True(orders.GetById(order.Id).Push2Pacs);
        }

        [Fact]
        public void Order_of_a_group_without_height_and_weight_settings_is_sent_with_zero_height_and_weight()
        {
            using var pacs = new Receiver { Reply = Ack("AA", base64: true) };
            AddWebhook(pacs, "PacsOrderCreated");
            // The group gets no DefaultObservationVitalSigns, so the height and weight readings
            // cannot be mapped to a type.
            var order = SeedOrder("SC", vitalSettings: false);

            Publish(1000, "PacsOrderCreated", order.Id.ToString());

            var hl7 = Hl7(pacs.WaitFor(1)[0].Body);
            Assert.Contains("\r\nOBX|1|NM|^BODY HEIGHT||0|m|", hl7);
            Assert.Contains("\r\nOBX|2|NM|^BODY WEIGHT||0|kg|", hl7);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Refused_pacs_order_is_marked_ER_and_deleted_the_doctor_notified_and_HIS_told(bool doctorKnown)
        {
            // PACS refuses the order with AE.
            using var pacs = new Receiver { Reply = Ack("AE", base64: true) };
            using var his = new Receiver();
            using var push = PushReceiver();
            AddWebhook(pacs, "PacsOrderCreated");
            AddWebhook(his, "UpdateSubclinicalStatus");
            // With doctorKnown false, the doctor's id is on the visit and the order, but no user
            // with that id is stored.
            var order = SeedOrder("SC", doctorKnown: doctorKnown);

            Publish(1000, "PacsOrderCreated", order.Id.ToString());

            // HIS is told about the refusal as JSON that carries the order id and the status ER.
            var status = JObject.Parse(his.WaitFor(1)[0].Body);
            Assert.Equal(order.Id.ToString(), (string)status["SubClinicalVisitId"]);
            Assert.Equal("ER", (string)status["Status"]);
            // The stored order ends with status ER and with IsDeleted set.
            var stored = orders.GetByIdWithoutStatus(order.Id);
            Assert.Equal("ER", stored.Status);
            Assert.True(stored.IsDeleted);
            // The doctor's notification is checked only when the doctor was stored as a user.
            if (doctorKnown) AssertNotified(push, NotificationType.AddClinicalResultFail);
        }

        [Fact]
        public void Lis_order_is_sent_as_OML_O21_NW_and_an_AA_ack_schedules_an_order_from_HIS()
        {
            // LIS answers with the plain HL7 ack, without the JSON and base64 wrapping.
            using var lis = new Receiver { Reply = Ack("AA", base64: false) };
            AddWebhook(lis, "LisOrderCreated");
            // The order starts with status IP.
            var order = SeedOrder("IP");

            Publish(1001, "LisOrderCreated", order.Id.ToString(), "DEL_FROM_HIS");

            var hl7 = Hl7(lis.WaitFor(1)[0].Body);
            // For LIS, the visit's TestSampleId is the control id, not the order's ReferenceID.
            Assert.Contains($"|OML^O21^OML_O21|{visit.TestSampleId}|", hl7);
            Assert.Contains($"\r\nPID|1||{patient.Code}|{patient.Code}|{patient.FullName}||19800503|F|", hl7);
            // The ORC carries SC, although the stored order is still IP at this point.
            Assert.Contains($"\r\nORC|NW|{visit.TestSampleId}|||SC|", hl7);
            // OBR-2 carries the order's own id instead of its ReferenceID.
            Assert.Contains($"\r\nOBR|1|{order.Id}||{catalogue.Code}^{catalogue.Name}|", hl7);
            // After the AA ack, the order's status moves from IP to SC.
            Stack.WaitUntil(() => orders.GetById(order.Id)?.Status == "SC", "the acknowledged order was not scheduled");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Pacs_cancel_is_sent_as_ORC_CA_an_accept_tells_HIS_CA_a_refusal_restores_the_order_and_notifies(bool accepted)
        {
            using var pacs = new Receiver { Reply = Ack(accepted ? "AA" : "AR", base64: true) };
            using var his = new Receiver();
            using var push = PushReceiver();
            AddWebhook(pacs, "PacsOrderCancelled");
            AddWebhook(his, "UpdateSubclinicalStatus");
            // The order is removed through the repository with the Waiting sync state before the
            // cancel event is published.
            var order = SeedOrder("SC", cancelled: true);

            Publish(1003, "PacsOrderCancelled", order.Id.ToString(), "AUTO");

            var hl7 = Hl7(pacs.WaitFor(1)[0].Body);
            Assert.Contains($"\r\nORC|CA|{order.ReferenceID}|||CA|", hl7);
            // Splitting the OBR on '|' puts the segment name at index 0, so index 16 is OBR-16,
            // whose first component must be the doctor's id.
            var obr = hl7.Split("\r\n").Single(s => s.StartsWith("OBR|")).Split('|');
            Assert.Equal(doctor.Id.ToString(), obr[16].Split('^')[0]);
            AssertHistory("PacsOrderCancelled", order.Id, 1003);
            if (accepted)
            {
                // An accepted cancel is passed on to HIS as CA, and the order stays deleted.
                Assert.Equal("CA", (string)JObject.Parse(his.WaitFor(1)[0].Body)["Status"]);
                Assert.True(orders.GetByIdWithoutStatus(order.Id).IsDeleted);
            }
            else
            {
                // A refused cancel brings the order back with status SC and notifies the doctor
                // with DeleleCLSFail.
                Assert.Equal("SC", orders.GetById(order.Id)?.Status);
                AssertNotified(push, NotificationType.DeleleCLSFail);
                // This is checked right after the notification arrives, without further waiting.
                Assert.Empty(his.Requests);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Lis_cancel_is_sent_as_OML_O21_CA_an_accept_tells_HIS_CA_a_refusal_restores_the_order_and_tells_HIS_CF(bool accepted)
        {
            using var lis = new Receiver { Reply = Ack(accepted ? "AA" : "AR", base64: false) };
            using var his = new Receiver();
            AddWebhook(lis, "LisOrderCancelled");
            AddWebhook(his, "UpdateSubclinicalStatus");
            var order = SeedOrder("SC", cancelled: true);

            Publish(1013, "LisOrderCancelled", order.Id.ToString(), "DEL_FROM_HIS");

            var hl7 = Hl7(lis.WaitFor(1)[0].Body);
            Assert.Contains($"|OML^O21^OML_O21|{visit.TestSampleId}|", hl7);
            // The cancel is keyed by the visit's TestSampleId, both as the control id and in the
            // ORC.
            Assert.Contains($"\r\nORC|CA|{visit.TestSampleId}|", hl7);
            // Unlike PACS, a refused LIS cancel is still reported to HIS, as CF.
            Assert.Equal(accepted ? "CA" : "CF", (string)JObject.Parse(his.WaitFor(1)[0].Body)["Status"]);
            var stored = orders.GetByIdWithoutStatus(order.Id);
            Assert.Equal(accepted, stored.IsDeleted);
            // Accepted: deleted with status CA. Refused: not deleted and back to SC.
            Assert.Equal(accepted ? "CA" : "SC", stored.Status);
            AssertHistory("LisOrderCancelled", order.Id, 1013);
        }

        [Fact]
        public void Initial_diagnosis_goes_to_HIS_and_as_ORC_RF_to_PACS_for_each_open_order()
        {
            using var his = new Receiver();
            using var pacs = new Receiver { Reply = Ack("AA", base64: true) };
            AddWebhook(his, "UpdateVisitDiagnoseInit");
            AddWebhook(pacs, "UpdateVisitDiagnoseInit2Pacs");
            // Seeds three orders of the visit and leaves the CM one out of the expected set, which
            // keeps the SC and IP orders.
            var open = new[] { SeedOrder("SC"), SeedOrder("CM"), SeedOrder("IP") }.Where(o => o.Status != "CM").ToList();

            // The event carries the visit id, not an order id.
            Publish(1016, "UpdateVisitDiagnoseInit", visit.Id.ToString());

            var diagnosis = JObject.Parse(his.WaitFor(1)[0].Body);
            Assert.Equal(visit.Id.ToString(), (string)diagnosis["VisitId"]);
            Assert.Equal(visit.DiagnoseInit, (string)diagnosis["DiagnoseInit"]);
            AssertHistory("UpdateVisitDiagnoseInit", visit.Id, 1016);
            // Waits until one PACS history exists for each of the two expected orders.
            Stack.WaitUntil(() => Histories("UpdateVisitDiagnoseInit2Pacs").Count == 2, "expected a PACS history per open order");
            Assert.Equal(2, pacs.Requests.Count);
            // Pairs orders with requests by position, which expects the service to send them in
            // the order the orders were added.
            foreach (var (order, request) in open.Zip(pacs.Requests))
            {
                var hl7 = Hl7(request.Body);
                // The ORC carries SC for both orders, including the one stored as IP.
                Assert.Contains($"\r\nORC|RF|{order.ReferenceID}|||SC|", hl7);
                Assert.Contains($"||{visit.DiagnoseInit}|||", hl7);
                Assert.Contains("\r\nOBX|1|NM|^BODY HEIGHT||1.7|m|", hl7);
                Assert.Contains("\r\nOBX|2|NM|^BODY WEIGHT||65|kg|", hl7);
                // The PACS histories are filed under each order's id with message id 1017, not the
                // 1016 that was published.
                AssertHistory("UpdateVisitDiagnoseInit2Pacs", order.Id, 1017);
            }
        }

        [Fact]
        public void Result_is_sent_to_PACS_as_ORU_R01()
        {
            using var pacs = new Receiver { Reply = Ack("AA", base64: true) };
            AddWebhook(pacs, "UpdateSubClinicalResult2Pacs");
            var order = SeedOrder("CM");
            // The conclusion holds a CR LF line break, so the test can check how it is escaped.
            var result = new UpdateSubclinicalResult2PacsResponse { Doctor = "bs.an", DoctorName = "Trần Văn An", Conclusion = "Không thấy bất thường\r\nKhông có dịch", Description = "Nhu mô não bình thường" };

            // The result goes in as JSON, and "ACC-R1" is the value the ORU must carry as its
            // control id and in OBR.
            Publish(1021, "UpdateSubClinicalResult2Pacs", order.Id.ToString(), JsonConvert.SerializeObject(result), "ACC-R1");

            var hl7 = Hl7(pacs.WaitFor(1)[0].Body);
            Assert.Contains("|ORU^R01^ORU_R01|ACC-R1|", hl7);
            // Here PID-3 carries the patient's id rather than the code, and no birth date is sent.
            Assert.Contains($"\r\nPID|1||{patient.Id}|{patient.Code}|{patient.FullName}|||F|", hl7);
            Assert.Contains($"\r\nOBR||ACC-R1||{catalogue.Code}^{catalogue.Name}|", hl7);
            // The interpreting doctor is sent as username^full name.
            Assert.Contains("\r\nPRT||AD||PI^Primary Interpreter^^^^^^^^^^^^HL70443|bs.an^Trần Văn An|", hl7);
            // The CR LF in the conclusion is sent as the HL7 escape \X0A\, so the line break stays
            // inside one field.
            Assert.Contains("\r\nOBX||TX|55110-1^Conclusion^LN|8648|Không thấy bất thường\\X0A\\Không có dịch|", hl7);
            Assert.Contains("\r\nOBX||TX|19005-8^ResultText^LN|8648|Nhu mô não bình thường|", hl7);
            Assert.Equal(200, AssertHistory("UpdateSubClinicalResult2Pacs", order.Id, 1021).HTTPCode);
        }

        /// <summary>Stores the group (with its height and weight types unless told not to), doctor (unless
        /// told not to), patient, visit and its observations once, then one order of the visit as the web
        /// side adds it (and removes it).</summary>
        private SubClinicalVisit SeedOrder(string status, bool cancelled = false, bool vitalSettings = true, bool doctorKnown = true)
        {
            // Only the first call of a test instance seeds the shared records; later calls only
            // add another order.
            if (visit == null)
            {
                // These ids are never stored as observation types; the group settings refer to
                // them as strings, and the readings below use them.
                ObjectId height = ObjectId.GenerateNewId(), weight = ObjectId.GenerateNewId();
                var groups = new GroupRepository(Settings);
                var group = groups.CheckExistAndAddNew(GroupId, "Phòng khám " + GroupId);
                // Without these entries the service sends zero for height and weight.
                if (vitalSettings) group.DefaultObservationVitalSigns = new() { new() { Name = "BodyHeight", OTId = height.ToString() }, new() { Name = "BodyWeight", OTId = weight.ToString() } };
                var groupId = GroupId;
                groups.SaveGroup(group, ref groupId);
                var users = new UsersRepository(Settings);
                doctor = new User { Id = ObjectId.GenerateNewId(), Username = "bs.an", FullName = "Trần Văn An", ImageUrl = "an.png" };
                // The doctor object is always built, so its id is on the visit and the orders even
                // when no user is stored for it.
                if (doctorKnown) users.AddUser(doctor);
                var patients = new PatientRepository(Settings);
                // The code is built from GroupId, so each test's patient has its own code.
                patients.CreatePatient(patient = new Patient { Id = ObjectId.GenerateNewId(), Code = "BN" + GroupId, FullName = "Nguyễn Thị Bình", DOB = new DateTime(1980, 5, 3), Sex = Sex.Female, PhoneNo = "0901234567" });
                var types = new ObservationTypeRepository(Settings, new OTGroupRepository(Settings));
                var observations = new ObservationRepository(Settings, types);
                visit = new Visit
                {
                    Id = ObjectId.GenerateNewId(), GroupId = GroupId, PatientId = patient.Id, PatientCode = patient.Code, PatientName = patient.FullName,
                    PatientSex = Sex.Female, DoctorId = doctor.Id, VisitDate = DateTime.Now, DiagnoseInit = "Đau đầu kéo dài", ClinicalInfomation = "Chóng mặt",
                    Conclusion = "", RoomName = "P101", TestSampleId = "TS" + GroupId
                };
                new VisitRepository(Settings, new GroupMemberRepository(Settings), new DoctorRepository(Settings), new DiseaseRepository(Settings), groups,
                    new TreatmentPatientGroupRepository(Settings, observations, types), patients, users).CreateVisit(visit, doctor.Username);
                // A height stored as 170 is sent as 1.7 m, and a weight of 65 is sent as 65 kg.
                observations.AddObservation(new HisObservation { PatientId = patient.Id, VisitId = visit.Id, OTId = height, ValueInteger = 170 });
                observations.AddObservation(new HisObservation { PatientId = patient.Id, VisitId = visit.Id, OTId = weight, ValueInteger = 65 });
                catalogue = new SubClinicalOrder { Id = ObjectId.GenerateNewId(), Code = "CT-SN", Name = "Chụp CT sọ não", Modality = "CT" };
                // Blocks on the asynchronous add, so the catalogue entry exists before any order
                // refers to it.
                new SubClinicalOrderRepository(Settings).AddSubClinicalOrder(catalogue).Wait();
            }
            // Each order gets a new ReferenceID and the status it was asked for.
            var order = orders.AddSubClinicalVisit(new SubClinicalVisit
            {
                Id = ObjectId.GenerateNewId(), VisitId = visit.Id, SubClinicalOrderId = catalogue.Id, DoctorId = doctor.Id, Name = catalogue.Name,
                ReferenceSystem = "PMRPACS", ReferenceID = "ACC" + ObjectId.GenerateNewId(), Status = status, ExecutionPlace = "Phòng CT 1"
            });
            // Removes the order through the repository with the Waiting sync state, as the web
            // side does before a cancel event.
            if (cancelled) orders.RemoveSubClinicalToVisit(order, SubClinicalVisitSync.Waiting);
            return order;
        }

        /// <summary>A PACS/LIS reply acknowledging (or refusing) the message it got, by its control id
        /// (MSH-10): base64 HL7 in {"message"} as PACS answers, the plain HL7 ack as LIS answers.</summary>
        private static Func<string, string> Ack(string code, bool base64) => body =>
        {
            // The MSH segment split on '|' puts "MSH" at index 0 and the encoding characters
            // (MSH-2) at index 1, so index 9 is MSH-10, the control id echoed in MSA.
            var ack = $"MSH|^~\\&|REMOTE|REMOTE|PMR|PMR|{DateTime.Now:yyyyMMddHHmmss}||ACK^O23^ACK|{Guid.NewGuid():N}|P|2.7\rMSA|{code}|{Hl7(body).Split('|')[9]}";
            // PACS replies are wrapped as base64 in the "message" field of JSON, and LIS replies
            // are sent as plain text.
            return base64 ? JsonConvert.SerializeObject(new BaseRESTfulMessage { message = Convert.ToBase64String(Encoding.UTF8.GetBytes(ack)) }) : ack;
        };

        /// <summary>
        /// Reads the "message" field of the JSON body and decodes it from base64 as UTF-8 text.
        /// </summary>
        private static string Hl7(string body) => Encoding.UTF8.GetString(Convert.FromBase64String((string)JObject.Parse(body)["message"]));

        /// <summary>The event's history, written under the trigger recorded for this order and message.</summary>
        private GroupWebhookHistory AssertHistory(string eventName, ObjectId referenceId, int messageId)
        {
            // Finds the triggers whose ReferenceId is the given id.
            var triggers = new GroupWebhookTriggerRepository(Settings).FindByReference(referenceId);
            // There must be exactly one history of this event under those triggers; a second one
            // makes SingleOrDefault throw.
            var history = Histories(eventName).SingleOrDefault(h => triggers.Any(t => t.Id == h.TriggerId));
            Assert.NotNull(history);
            var trigger = triggers.Single(t => t.Id == history.TriggerId);
            // The trigger must carry the expected message id and event name, and this test's
            // group.
            Assert.Equal((messageId, eventName, GroupId), (trigger.WebhookMessageID, trigger.EventName, trigger.GroupId));
            return history;
        }

        /// <summary>The doctor's notification is stored with its type and pushed to PushNotificationUrl.</summary>
        private void AssertNotified(Receiver push, NotificationType type)
        {
            // Waits for a push request that carries the doctor's id, then expects exactly one
            // stored notification of the given type.
            Stack.WaitUntil(() => push.Requests.Any(r => r.Body.Contains(doctor.Id.ToString())), "no notification push for the doctor");
            Assert.Single(new NotificationRepository(Settings).GetNotificationByUserId(doctor.Id, type, 0, 10, out _));
        }

        /// <summary>The notification receiver on the port of PushNotificationUrl, waiting while another run holds it.</summary>
        private static Receiver PushReceiver()
        {
            Receiver receiver = null;
            // Keeps retrying while opening the listener on port 5080 throws HttpListenerException,
            // and the last argument sets how long it may keep trying.
            Stack.WaitUntil(() =>
            {
                try { receiver = new Receiver(5080); return true; }
                catch (HttpListenerException) { return false; }
            }, "port 5080 stayed busy", 60);
            return receiver;
        }
    }
}
