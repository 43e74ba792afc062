/*
 * Tests each sync job from end to end. A test stores documents through the service's own
 * repositories, registers a webhook for one event that points at a local receiver, and publishes
 * that event's message. It then checks the HTTP request the receiver got and the webhook history
 * the service wrote. The constructor stores a doctor user whose id travels in the CurrentUser JSON
 * of most messages, so request bodies can be checked against it. The helpers at the end wait until
 * stored documents can be read back before a test publishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DoctorServer.Tests.Service
{
    /// <summary>The jobs that sync visits, patients and prescriptions to HIS/LIS.</summary>
    [Collection("stack")]
    public class SyncJobsTests : ServiceJob
    {
        /// <summary>
        /// This is the key the receiver records for most jobs; the ADT job sends the webhook's
        /// secret key instead, and the LIS job sends no key.
        /// </summary>
        private const string ApiKey = "local-hl7-api-key";
        /// <summary>
        /// A new doctor is stored for each test instance; the jobs must resolve its id, full name
        /// and username back to this user.
        /// </summary>
        private readonly User doctor;

        public SyncJobsTests(Stack stack) : base(stack) => doctor = AddUser("Trần Bình");

        /// <summary>
        /// Passed as the message's "other" part; the jobs take the acting user from currentUser,
        /// which is why later asserts expect the doctor's id as UserId or exporter.
        /// </summary>
        private string CurrentUser => JsonConvert.SerializeObject(new { currentUser = doctor.Id.ToString() });

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Prescription_export_posts_the_request_and_a_valid_reply_marks_it_exported(bool valid)
        {
            // The receiver's reply decides the branch: with a valid Result the service marks the
            // prescription Exported and keeps the returned code, and with an invalid one the
            // status stays Approved.
            using var his = new Receiver { Reply = _ => JsonConvert.SerializeObject(new Result(valid, "HIS-7")) };
            AddWebhook(his, "MedicationCreated");
            var visit = AddVisit(v => v.PatientCode = "BN03");
            var prescription = AddPrescription(visit, ObjectId.GenerateNewId());

            Publish(1002, "MedicationCreated", prescription.Id.ToString(), CurrentUser);

            var request = his.WaitFor(1)[0];
            var body = JObject.Parse(request.Body);
            Assert.EndsWith("/api/PmrExport/Export", request.Path);
            Assert.Equal(ApiKey, request.ApiKey);
            Assert.Equal(prescription.Id.ToString(), (string)body["prescriptionId"]);
            Assert.Equal("BN03", (string)body["PatientCode"]);
            // The single medication line of AddPrescription appears with its code as Pmrcode,
            // amount 10, and the urgent priority serialized as 1.
            Assert.Equal(("PARA500", 10, 1), ((string)body["ListMedicines"][0]["Pmrcode"], (int)body["ListMedicines"][0]["Amount"], (int)body["ListMedicines"][0]["Priority"]));
            Assert.Equal(200, Histories("MedicationCreated")[0].HTTPCode);
            var prescriptions = new PrecriptionRepository(Settings);
            if (valid)
            {
                // The status changes only after the reply is handled, so it is polled rather than
                // read once.
                Stack.WaitUntil(() => prescriptions.GetPrecriptionById(prescription.Id).Status == PrescriptionStatus.Exported, "prescription not marked exported");
                var stored = prescriptions.GetPrecriptionById(prescription.Id);
                // Export saves the former Approved status in OldStatus, takes the exporter from
                // CurrentUser, and takes ExportCode from the reply.
                Assert.Equal((PrescriptionStatus.Approved, doctor.Id, doctor.GetFullName(), "HIS-7"), (stored.OldStatus, stored.ExporterId, stored.ExporterName, stored.ExportCode));
            }
            else Assert.Equal(PrescriptionStatus.Approved, prescriptions.GetPrecriptionById(prescription.Id).Status);
        }

        [Fact]
        public void Prescription_is_posted_as_a_FHIR_bundle_and_a_valid_reply_marks_it_exported()
        {
            using var his = new Receiver { Reply = _ => JsonConvert.SerializeObject(new Result(true, "FHIR-1")) };
            AddWebhook(his, "CreatePrescriptionHL7");
            var patient = AddPatient("BN14");
            // The visit is linked to a stored patient so that the bundle can carry a Patient
            // resource with the patient's code and birth date.
            var prescription = AddPrescription(AddVisit(v => v.PatientId = patient.Id), patient.Id);

            Publish(1012, "CreatePrescriptionHL7", prescription.Id.ToString(), CurrentUser);

            var request = his.WaitFor(1)[0];
            var bundle = JObject.Parse(request.Body);
            Assert.Equal(ApiKey, request.ApiKey);
            Assert.Equal(("Bundle", "collection"), ((string)bundle["resourceType"], (string)bundle["type"]));
            var resources = bundle["entry"].Select(e => e["resource"]).ToList();
            // The entry order is fixed and the index lookups below depend on it: 0 is Encounter, 1
            // is Patient, 4 is MedicationRequest and 5 is Practitioner.
            Assert.Equal(new[] { "Encounter", "Patient", "List", "SupplyDelivery", "MedicationRequest", "Practitioner" }, resources.Select(r => (string)r["resourceType"]));
            Assert.Equal(patient.Code, (string)resources[1]["identifier"][1]["value"]);
            // AddPatient stores the birth date with a noon time part, and only the calendar date
            // reaches birthDate.
            Assert.Equal("1985-03-02", (string)resources[1]["birthDate"]);
            // The Encounter narrative wraps the visit reason that AddVisit sets by default inside
            // an XHTML div.
            Assert.Equal("<div xmlns=\"http://www.w3.org/1999/xhtml\">Khám sức khỏe</div>", (string)resources[0]["text"]["div"]);
            // The medication's Amount of 10 comes out as a decimal quantity of 10, with the
            // medication code as the first identifier.
            Assert.Equal(("PARA500", 10m), ((string)resources[4]["identifier"][0]["value"], (decimal)resources[4]["dispenseRequest"]["quantity"]["value"]));
            Assert.Equal(doctor.Id.ToString(), (string)resources[5]["identifier"][0]["value"]);
            var prescriptions = new PrecriptionRepository(Settings);
            Stack.WaitUntil(() => prescriptions.GetPrecriptionById(prescription.Id).Status == PrescriptionStatus.Exported, "prescription not marked exported");
            Assert.Equal("FHIR-1", prescriptions.GetPrecriptionById(prescription.Id).ExportCode);
        }

        [Fact]
        public void Visit_conclusion_is_posted_with_the_current_user() =>
            AssertVisitField(1004, "UpdateVisitConclusion", v => v.Conclusion = "Viêm họng cấp", "Conclusion", "Viêm họng cấp");

        [Fact]
        public void Visit_clinical_info_is_posted_with_the_current_user() =>
            AssertVisitField(1014, "UpdateVisitClinicalInfo", v => v.ClinicalInfomation = "Sốt 2 ngày", "ClinicalInfomation", "Sốt 2 ngày");

        /// <summary>
        /// Shared by the visit-field facts: it stores a visit changed by set, publishes eventName
        /// with CurrentUser, and expects the visit id, Status 0, the doctor's id as UserId, and
        /// value under field.
        /// </summary>
        private void AssertVisitField(int messageId, string eventName, Action<Visit> set, string field, string value)
        {
            using var his = new Receiver();
            AddWebhook(his, eventName);
            var visit = AddVisit(set);

            Publish(messageId, eventName, visit.Id.ToString(), CurrentUser);

            var request = his.WaitFor(1)[0];
            var body = JObject.Parse(request.Body);
            Assert.Equal(ApiKey, request.ApiKey);
            Assert.Equal((visit.Id.ToString(), 0, doctor.Id.ToString(), value), ((string)body["VisitId"], (int)body["Status"], (string)body["UserId"], (string)body[field]));
            Assert.Equal(200, Histories(eventName)[0].HTTPCode);
        }

        [Fact]
        public void Visit_log_is_posted_as_a_VisitLogRequest()
        {
            using var his = new Receiver();
            AddWebhook(his, "SyncLog");
            var visit = AddVisit();
            // The whole log travels serialized as the message's other part; in the body,
            // ModifiedBy appears as UserDisplay and the other fields keep their names.
            var log = new VisitLogString { UserId = doctor.Id.ToString(), ModifiedBy = "Bs Bình", Content = "Sửa chẩn đoán", ReferInfo = "Diagnose", Type = 2, CreatedDate = DateTime.Now };

            Publish(1005, "SyncLog", visit.Id.ToString(), JsonConvert.SerializeObject(log));

            var request = his.WaitFor(1)[0];
            var body = JObject.Parse(request.Body);
            Assert.Equal(ApiKey, request.ApiKey);
            Assert.Equal((visit.Id.ToString(), "Sửa chẩn đoán", "Diagnose", 2, "Bs Bình", doctor.Id.ToString()),
                ((string)body["VisitId"], (string)body["Content"], (string)body["ReferInfo"], (int)body["Type"], (string)body["UserDisplay"], (string)body["UserId"]));
            Assert.Equal(200, Histories("SyncLog")[0].HTTPCode);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HIS_order_info_names_the_approving_doctor_and_technician_unless_the_result_is_deleted(bool deleted)
        {
            using var his = new Receiver();
            AddWebhook(his, "HISOrderInfo");
            var technician = AddUser("KTV Lan");
            var results = new SubClinicalVisitRepository(Settings);
            // The approving doctor is given as the upper-cased username and the technician as the
            // plain username, so the doctor's id asserted below shows that the lookup matched
            // despite the case change.
            var result = new SubClinicalResult { SubClinicalVisitId = ObjectId.GenerateNewId(), AppprovedDoctorId = doctor.Username.ToUpper(), TechnicianId = technician.Username, IsDeleted = deleted };
            // AddSubClinicalResult returns the new id as a string; the result is polled until it
            // is readable before the message is published.
            var id = ObjectId.Parse(results.AddSubClinicalResult(result));
            Stack.WaitUntil(() => results.GetSubClinicalResultById(id) != null, "result not stored");

            Publish(1007, "HISOrderInfo", id.ToString());

            var request = his.WaitFor(1)[0];
            var body = JObject.Parse(request.Body);
            Assert.Equal(ApiKey, request.ApiKey);
            Assert.Equal((result.SubClinicalVisitId.ToString(), technician.Id.ToString()), ((string)body["SubClinicalVisitId"], (string)body["SupporterPmrId"]));
            // A deleted result still names the technician, but the performer and StatusService
            // come out null; otherwise StatusService is 2.
            Assert.Equal(deleted ? null : doctor.Id.ToString(), (string)body["PerformerDoctorPmrId"]);
            Assert.Equal(deleted ? null : 2, (int?)body["StatusService"]);
            Assert.Equal(200, Histories("HISOrderInfo")[0].HTTPCode);
        }

        [Theory]
        [InlineData(1008, "UpdateVisit")]
        [InlineData(1009, "UpdatePatient")]
        [InlineData(1020, "UpdateDoctorInfoHIS")]
        public void Update_visit_patient_and_doctor_forward_the_message_body(int messageId, string eventName)
        {
            using var his = new Receiver();
            AddWebhook(his, eventName);
            var patient = AddPatient("BN10");
            var visit = AddVisit(v => v.PatientId = patient.Id);
            var other = JsonConvert.SerializeObject(new { Id = ObjectId.GenerateNewId().ToString(), Field = "PhoneNo", Value = "0987654321" });

            // UpdatePatient is keyed by the patient id and the other two events by the visit id;
            // all three send the other JSON unchanged as the request body.
            Publish(messageId, eventName, (messageId == 1009 ? patient.Id : visit.Id).ToString(), other);

            var request = his.WaitFor(1)[0];
            Assert.Equal((other, ApiKey), (request.Body, request.ApiKey));
            Assert.Equal(200, Histories(eventName)[0].HTTPCode);
        }

        [Fact]
        public void Patient_is_sent_as_ADT_A08_with_its_latest_or_given_visit_or_as_ADT_A01_without_one()
        {
            using var his = new Receiver();
            AddWebhook(his, "UpdatePatientVisitHL7");
            // The group's default vital-sign entries map BodyHeight and BodyWeight to these
            // observation type ids, and the job finds the height and weight observations through
            // them.
            ObjectId heightType = ObjectId.GenerateNewId(), weightType = ObjectId.GenerateNewId();
            var groups = new GroupRepository(Settings);
            var group = groups.CheckExistAndAddNew(GroupId, "PK " + GroupId);
            group.DefaultObservationVitalSigns = new List<DefaultObservationVitalSign>
            {
                new DefaultObservationVitalSign { Name = "BodyHeight", OTId = heightType.ToString() },
                new DefaultObservationVitalSign { Name = "BodyWeight", OTId = weightType.ToString() },
            };
            var newId = ObjectId.Empty;
            // SaveGroup has to succeed, or the job would not find the vital-sign mapping.
            Assert.True(groups.SaveGroup(group, ref newId));
            var patient = AddPatient("BN13");
            // The patient has two visits, the older one dated 30 days back; when no visit is
            // given, the job must pick the latest by date.
            var older = AddVisit(v => { v.PatientId = patient.Id; v.ReferenceCode = "V-OLD"; v.VisitDate = DateTime.Now.AddDays(-30); });
            var latest = AddVisit(v => { v.PatientId = patient.Id; v.ReferenceCode = "V-NEW"; });
            var observations = new ObservationRepository(Settings, new ObservationTypeRepository(Settings, new OTGroupRepository(Settings)));
            observations.AddObservation(new HisObservation { VisitId = latest.Id, OTId = heightType, DataType = DataType.Number, ValueInteger = 170 });
            // ValueInteger is a float field, so it holds 65.5 as given.
            observations.AddObservation(new HisObservation { VisitId = latest.Id, OTId = weightType, DataType = DataType.Number, ValueInteger = 65.5f });

            Publish(1011, "UpdatePatientVisitHL7", patient.Id.ToString());

            var request = his.WaitFor(1)[0];
            Assert.Equal("gwh_test", request.ApiKey); // this job sends the webhook's secret key
            var a08 = Segments(request.Body);
            // Segments splits on the field separator, so the MSH separator counts as MSH-1 and
            // index 8 is MSH-9, the message type; in other segments, index n is field n.
            Assert.StartsWith("MSH|^~\\&|PMR|PMR|PACS|", string.Join("|", a08["MSH"][0]));
            Assert.Equal("ADT^A08^ADT_A01", a08["MSH"][0][8]);
            var pid = a08["PID"][0];
            Assert.Equal(("1", "BN13", "BN13", "Nguyễn Văn B", "19850302", "M", "12 Lý Thường Kiệt, Hoàn Kiếm", "0912345678"), (pid[1], pid[3], pid[4], pid[5], pid[7], pid[8], pid[11], pid[13]));
            var pv1 = a08["PV1"][0];
            // The PV1 fields checked are the set id 1, patient class O, the later visit's
            // reference code, and its date formatted to the second.
            Assert.Equal(("1", "O", "V-NEW", latest.VisitDate.ToString("yyyyMMddHHmmss")), (pv1[1], pv1[2], pv1[19], pv1[44]));
            // Height 170 is sent as 1.7 in m and weight 65.5 is sent unchanged in kg; the OBX set
            // ids count from 1 in this order.
            Assert.Equal(new[] { "OBX|1|NM|^BODY HEIGHT||1.7|^m|||||F", "OBX|2|NM|^BODY WEIGHT||65.5|^kg|||||F" }, a08["OBX"].Select(f => string.Join("|", f)));
            // IN1 carries the patient's BHYTCode, ValidDate and ExpireDate, each date formatted as
            // yyyyMMdd.
            Assert.Equal(("HS4010123", "20260101", "20261231"), (a08["IN1"][0][2], a08["IN1"][0][12], a08["IN1"][0][13]));

            // A visit id in the last argument makes the job use that visit instead of the latest;
            // WaitFor(2)[1] is the second request the receiver got.
            Publish(1011, "UpdatePatientVisitHL7", patient.Id.ToString(), null, older.Id.ToString());
            Assert.Equal("V-OLD", Segments(his.WaitFor(2)[1].Body)["PV1"][0][19]);

            // A patient with no visit yields ADT A01 instead of A08, with the patient id in PID-1
            // and the phone number in PID-40.
            var newcomer = AddPatient("BN13B");
            Publish(1011, "UpdatePatientVisitHL7", newcomer.Id.ToString());

            var a01 = Segments(his.WaitFor(3)[2].Body);
            Assert.Equal("ADT^A01^ADT_A01", a01["MSH"][0][8]);
            Assert.Equal((newcomer.Id.ToString(), "BN13B", "0912345678"), (a01["PID"][0][1], a01["PID"][0][3], a01["PID"][0][40]));
            // Every history written for the three messages must record HTTP 200, not just the
            // first one.
            Assert.All(Histories("UpdatePatientVisitHL7"), h => Assert.Equal(200, h.HTTPCode));
        }

        /// <summary>The ER7 segments of a {message: base64} body, by name, each split into its fields.</summary>
        private static Dictionary<string, List<string[]>> Segments(string body) =>
            Utilities.Utilities.Base64Decode((string)JObject.Parse(body)["message"]).Split('\r')
                .Select(s => s.Split('|')).GroupBy(f => f[0]).ToDictionary(g => g.Key, g => g.ToList());

        [Fact]
        public void Visit_diseases_are_posted_as_their_codes()
        {
            using var his = new Receiver();
            AddWebhook(his, "UpdateVisitDisease");
            // Only the disease codes are sent, in list order, and the names are dropped.
            var visit = AddVisit(v => v.Diseases = new List<DiseaseView> { new DiseaseView { Code = "J02", Name = "Viêm họng" }, new DiseaseView { Code = "I10", Name = "Tăng huyết áp" } });

            Publish(1015, "UpdateVisitDisease", visit.Id.ToString(), CurrentUser);

            var request = his.WaitFor(1)[0];
            var body = JObject.Parse(request.Body);
            Assert.Equal(ApiKey, request.ApiKey);
            // This job labels its body with Field set to VisitInfo.
            Assert.Equal((visit.Id.ToString(), "VisitInfo"), ((string)body["VisitId"], (string)body["Field"]));
            Assert.Equal(new[] { "J02", "I10" }, body["Diseases"].Values<string>());
            Assert.Equal(200, Histories("UpdateVisitDisease")[0].HTTPCode);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Patient_is_posted_to_LIS_under_the_LIS_id(bool withBirthDate)
        {
            using var lis = new Receiver();
            AddWebhook(lis, "UpdatePatientToLIS");
            // With withBirthDate false, DOB is null, so BirthYear must come out null instead of
            // failing.
            var patient = AddPatient("BN17", withBirthDate);

            // The LIS id passed as the last argument becomes the body's Id; the patient's own id
            // is not sent there.
            Publish(1018, "UpdatePatientToLIS", patient.Id.ToString(), null, "LIS-17");

            var request = lis.WaitFor(1)[0];
            var body = JObject.Parse(request.Body);
            // LIS requests carry no API key at all.
            Assert.Null(request.ApiKey);
            // Sex.Male is sent as 1, and the address is joined with the district name after a
            // comma.
            Assert.Equal(("LIS-17", "Nguyễn Văn B", 1, withBirthDate ? 1985 : (int?)null, "12 Lý Thường Kiệt, Hoàn Kiếm", "0912345678"),
                ((string)body["Id"], (string)body["Name"], (int)body["Sex"], (int?)body["BirthYear"], (string)body["Address"], (string)body["PhoneNo"]));
            Assert.Equal(200, Histories("UpdatePatientToLIS")[0].HTTPCode);
        }

        [Fact]
        public void Vital_signs_of_the_visit_are_posted_with_their_LOINC_codes()
        {
            using var his = new Receiver();
            AddWebhook(his, "UpdateVisitVitalSign");
            var visit = AddVisit();
            var observations = new ObservationRepository(Settings, new ObservationTypeRepository(Settings, new OTGroupRepository(Settings)));
            // Only the two vital_signs observations are sent; the Laboratory one below is left
            // out, and each OTCode becomes CodeMap with LOINC as CodeSystem.
            observations.AddObservation(new HisObservation { VisitId = visit.Id, OTCode = "8867-4", ObservationCategory = ObservationCategory.vital_signs, DataType = DataType.Number, ValueInteger = 72 });
            observations.AddObservation(new HisObservation { VisitId = visit.Id, OTCode = "8310-5", ObservationCategory = ObservationCategory.vital_signs, DataType = DataType.Number, ValueInteger = 36.5f });
            observations.AddObservation(new HisObservation { VisitId = visit.Id, OTCode = "2345-7", ObservationCategory = ObservationCategory.Laboratory, DataType = DataType.Number, ValueInteger = 5.4f });

            Publish(1019, "UpdateVisitVitalSign", visit.Id.ToString(), CurrentUser);

            var request = his.WaitFor(1)[0];
            var body = JObject.Parse(request.Body);
            Assert.Equal(ApiKey, request.ApiKey);
            Assert.Equal((visit.Id.ToString(), "VitalSign", doctor.Id.ToString()), ((string)body["VisitId"], (string)body["field"], (string)body["UserId"]));
            Assert.Equal(new[] { "8867-4 LOINC 72", "8310-5 LOINC 36.5" },
                body["Observations"].Select(o => $"{o["CodeMap"]} {o["CodeSystem"]} {((float)o["Value"]).ToString(System.Globalization.CultureInfo.InvariantCulture)}"));
            Assert.Equal(200, Histories("UpdateVisitVitalSign")[0].HTTPCode);
        }

        /// <summary>
        /// Each call gets a username made unique by a fresh ObjectId, and the helper waits until
        /// the user is readable so that jobs can resolve it.
        /// </summary>
        private User AddUser(string fullName)
        {
            var users = new UsersRepository(Settings);
            var user = new User { Id = ObjectId.GenerateNewId(), Username = "user" + ObjectId.GenerateNewId(), FullName = fullName };
            users.AddUser(user);
            Stack.WaitUntil(() => users.GetUserByUserId(user.Id) != null, "user not stored");
            return user;
        }

        /// <summary>
        /// Address and district are stored apart, and the jobs join them; withBirthDate false
        /// leaves DOB null.
        /// </summary>
        private Patient AddPatient(string code, bool withBirthDate = true)
        {
            var patient = new Patient
            {
                Code = code, FullName = "Nguyễn Văn B", Sex = Sex.Male, DOB = withBirthDate ? new DateTime(1985, 3, 2, 12, 0, 0) : null, PhoneNo = "0912345678",
                Address = "12 Lý Thường Kiệt", DistrictName = "Hoàn Kiếm", BHYTCode = "HS4010123",
                ValidDate = new DateTime(2026, 1, 1, 12, 0, 0), ExpireDate = new DateTime(2026, 12, 31, 12, 0, 0)
            };
            new PatientRepository(Settings).CreatePatient(patient);
            return patient;
        }

        private Visit AddVisit(Action<Visit> set = null)
        {
            var visit = new Visit { Id = ObjectId.GenerateNewId(), GroupId = GroupId, DoctorId = doctor.Id, PatientName = "Nguyễn Văn B", VisitDate = DateTime.Now, VisitReason = "Khám sức khỏe" };
            // The overrides run before CreateVisit, so they are stored along with the defaults.
            set?.Invoke(visit);
            var observationTypes = new ObservationTypeRepository(Settings, new OTGroupRepository(Settings));
            var visits = new VisitRepository(Settings, new GroupMemberRepository(Settings), new DoctorRepository(Settings), new DiseaseRepository(Settings), new GroupRepository(Settings),
                new TreatmentPatientGroupRepository(Settings, new ObservationRepository(Settings, observationTypes), observationTypes), new PatientRepository(Settings), new UsersRepository(Settings));
            visits.CreateVisit(visit, "test");
            // The service reads the visit from the database, so the test waits until the
            // repository returns it.
            Stack.WaitUntil(() => visits.GetVisit(visit.Id) != null, "visit not stored");
            return visit;
        }

        /// <summary>
        /// Stores an Approved prescription with one urgent PARA500 line of amount 10, which the
        /// export tests assert.
        /// </summary>
        private Prescription AddPrescription(Visit visit, ObjectId patientId) =>
            new PrecriptionRepository(Settings).AddPrecription(new Prescription
            {
                VisitId = visit.Id, PatientId = patientId, Status = PrescriptionStatus.Approved, DoctorComment = "Uống sau ăn", RecipientName = "Nguyễn Văn B",
                MedicationRequests = new List<MedicationPrescriptionDetailRequest>
                {
                    new MedicationPrescriptionDetailRequest { Id = ObjectId.GenerateNewId(), MedicationCode = "PARA500", MedicationName = "Paracetamol 500mg", UnitName = "viên", Amount = 10, Priority = MedicationRequestPriority.urgent, Text = "Ngày 2 lần" }
                }
            }).Result;
    }
}
