/*
 * Integration tests for the prescription repository, covering lines, approval statuses, export,
 * listing by visit, saving, filtering, samples and share tokens, and for the medication and
 * medication-group repositories. Settings are built directly here and include a Secret. The
 * prescription repository uses that secret to sign tokens, and the TokenRepository built from the
 * same Settings validates them. The constructor does not drop the "Prescriptions" database. Each
 * test therefore works with fresh patient, visit, group and medication ids, or with a search word
 * containing a fresh id, so its queries return only what it stored itself.
 */
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Interface;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Prescriptions, their lines, samples, export and token; the medication catalogue.</summary>
    [Collection("stack")]
    public class PrescriptionTests
    {
        /// <summary>
        /// Signing secret for every repository built from Settings. The token test builds a second
        /// repository with a different secret.
        /// </summary>
        private const string Secret = "prescription-token-secret-of-32+chars";
        private static readonly IOptions<AppSettings> Settings = Options.Create(new AppSettings
        { MongoConnectionString = Stack.Mongo, MongoDatabase = "Prescriptions", Secret = Secret });
        /// <summary>
        /// The other four constructor arguments are null. These tests call only
        /// ValidateSharePrescription on this repository.
        /// </summary>
        private readonly TokenRepository tokens = new TokenRepository(Settings, null, null, null, null);
        private readonly PrecriptionRepository prescriptions;
        private readonly MedicationGroupRepository medicationGroups = new MedicationGroupRepository(Settings);
        private readonly MedicationRepository medications;
        private readonly User approver = new User { Id = ObjectId.GenerateNewId(), FullName = "Nguyễn Văn A" };

        public PrescriptionTests(Stack stack)
        {
            // The prescription repository receives the same TokenRepository that the token test
            // later uses for validation.
            prescriptions = new PrecriptionRepository(Settings, tokens, new TreatmentPatientGroupRepository(Settings, null, null));
            // Medication search uses the same medicationGroups instance, so group links made
            // through it affect which medications are visible.
            medications = new MedicationRepository(Settings, medicationGroups, new GroupMemberRepository(Settings));
        }

        /// <summary>
        /// Stores a prescription with a fresh id and the given status, New by default, and returns
        /// the task of the stored prescription.
        /// </summary>
        private Task<Prescription> Add(ObjectId patientId, ObjectId visitId, PrescriptionStatus status = PrescriptionStatus.New) =>
            prescriptions.AddPrecription(new Prescription { Id = ObjectId.GenerateNewId(), PatientId = patientId, VisitId = visitId, Status = status });

        [Fact]
        public async Task Prescription_with_a_line_once_approved_is_listed_for_its_patient()
        {
            ObjectId patient = ObjectId.GenerateNewId(), visit = ObjectId.GenerateNewId();
            var approved = await Add(patient, visit);
            // A second prescription for the same patient and visit, with status New and no lines.
            await Add(patient, visit);
            var line = await prescriptions.AddMedicationRequest(approved.Id, new MedicationPrescriptionDetailRequest { MedicationName = "Paracetamol", Amount = 10 });
            // Approving records the approver on the prescription.
            Assert.True(await prescriptions.UpdatePrescriptionApprovingStatus(approved.Id, PrescriptionStatus.Approved, null, approver));

            // The flagged listing returns only the approved prescription. Its Id, its line ids and
            // ApproverId are strings.
            var listed = Assert.Single(await prescriptions.GetPrecriptionsByPatientId(patient, true));
            Assert.Equal(approved.Id.ToString(), listed.Id);
            Assert.Equal(line.Id.ToString(), Assert.Single(listed.MedicationRequests).Id);
            Assert.Equal(approver.Id.ToString(), listed.ApproverId);
            // The synchronous overload also returns only the approved prescription, but with its
            // ObjectId Id.
            Assert.Equal(approved.Id, Assert.Single(prescriptions.GetPrecriptionsByPatientId(patient)).Id);
            // Listing by visit returns both prescriptions, whatever their status.
            Assert.Equal(2, (await prescriptions.GetPrecriptionsByVisitId(visit)).Count);

            // An unknown prescription: the line is handed back but stored nowhere.
            var unknown = ObjectId.GenerateNewId();
            await prescriptions.AddMedicationRequest(unknown, new MedicationPrescriptionDetailRequest { MedicationName = "X" });
            // Adding a line to an unknown id does not create a prescription.
            Assert.Null(prescriptions.GetPrecriptionById(unknown));
        }

        [Theory]
        [InlineData(PrescriptionStatus.New, false)]
        [InlineData(PrescriptionStatus.Querying, true)]
        [InlineData(PrescriptionStatus.Approved, true)]
        [InlineData(PrescriptionStatus.ApprovedWaitingForExam, true)]
        [InlineData(PrescriptionStatus.Denied, true)]
        public async Task Approving_status_records_the_submitter_the_approver_or_the_denial(PrescriptionStatus status, bool written)
        {
            var visit = ObjectId.GenerateNewId();
            var p = await Add(ObjectId.GenerateNewId(), visit);

            // New yields false and writes nothing. Every other status yields true.
            Assert.Equal(written, await prescriptions.UpdatePrescriptionApprovingStatus(p.Id, status, "thiếu liều", approver));

            var stored = prescriptions.GetPrecriptionById(p.Id);
            Assert.Equal(written ? status : PrescriptionStatus.New, stored.Status);
            // Only Querying records the caller as SubmittedById.
            Assert.Equal(status == PrescriptionStatus.Querying ? approver.Id : ObjectId.Empty, stored.SubmittedById);
            bool decided = status is PrescriptionStatus.Approved or PrescriptionStatus.ApprovedWaitingForExam or PrescriptionStatus.Denied;
            // Approved, ApprovedWaitingForExam and Denied record the caller as ApproverId.
            Assert.Equal(decided ? approver.Id : ObjectId.Empty, stored.ApproverId);
            // The reason is stored only for Denied. For example, Denied keeps "thiếu liều", while
            // Approved leaves DeniedReason null.
            Assert.Equal(status == PrescriptionStatus.Denied ? "thiếu liều" : null, stored.DeniedReason);
            // Only Approved counts as approved in a visit. ApprovedWaitingForExam counts as 0 in
            // both queries.
            Assert.Equal(status == PrescriptionStatus.Approved ? 1 : 0, await prescriptions.CountApprovedPrescriptionInVisit(visit));
            Assert.Equal(status == PrescriptionStatus.Approved ? 1 : 0, (await prescriptions.GetApprovedPrecriptionsByVisitId(visit)).Count);
        }

        [Fact]
        public async Task Export_marks_up_to_exported_records_the_exporter_and_keeps_later_statuses()
        {
            var approved = await Add(ObjectId.GenerateNewId(), ObjectId.GenerateNewId(), PrescriptionStatus.Approved);
            var received = await Add(ObjectId.GenerateNewId(), ObjectId.GenerateNewId(), PrescriptionStatus.Received);
            var exporter = ObjectId.GenerateNewId();

            foreach (var p in new[] { approved, received })
                Assert.True(prescriptions.ExportPdfUrl(new Prescription { Id = p.Id, PDFPath = "/pdf/" + p.Id, ExporterId = exporter, ExporterName = "Kho" }));

            var exported = prescriptions.GetPrecriptionById(approved.Id);
            // The Approved prescription becomes Exported and receives the exporter and the PDF
            // path.
            Assert.Equal((PrescriptionStatus.Exported, exporter, "/pdf/" + approved.Id), (exported.Status, exported.ExporterId, exported.PDFPath));
            var kept = prescriptions.GetPrecriptionById(received.Id);
            // The Received prescription keeps its status and gets no exporter, but its PDF path is
            // still written.
            Assert.Equal((PrescriptionStatus.Received, ObjectId.Empty, "/pdf/" + received.Id), (kept.Status, kept.ExporterId, kept.PDFPath));
            // The same export again changes nothing; an unknown prescription is not exported.
            Assert.False(prescriptions.ExportPdfUrl(new Prescription { Id = approved.Id, PDFPath = "/pdf/" + approved.Id, ExporterId = exporter, ExporterName = "Kho" }));
            Assert.False(prescriptions.ExportPdfUrl(new Prescription { Id = ObjectId.GenerateNewId() }));
        }

        [Fact]
        public async Task Visit_listing_shows_live_prescriptions_with_lines_and_each_status_change_keeps_the_previous_status()
        {
            var visit = new Visit { Id = ObjectId.GenerateNewId(), VisitDate = System.DateTime.Today };
            // The visit is written straight into the collection so that the listing can read its
            // VisitDate.
            new DatabaseContext(Settings).Visits.InsertOne(visit);
            var p = await Add(ObjectId.GenerateNewId(), visit.Id, PrescriptionStatus.Saved);
            await prescriptions.AddMedicationRequest(p.Id, new MedicationPrescriptionDetailRequest { MedicationName = "Paracetamol" });
            // A New prescription without lines in the same visit is left out of the listing.
            await Add(p.PatientId, visit.Id); // no lines: not listed

            // The listing's DTO carries the prescription id as a string and the visit's date.
            var listed = Assert.Single(await prescriptions.GetByVisitId(visit.Id));
            Assert.Equal((p.Id.ToString(), visit.VisitDate), (listed.Id, listed.VisitDate));
            // This approval records `approver` as ApproverId, which the export afterwards leaves
            // in place.
            Assert.True(await prescriptions.ConvertToExport(p.Id, PrescriptionStatus.Approved, "ok", approver));
            Assert.True(await prescriptions.ExportPrescription(new Prescription { Id = p.Id, Status = PrescriptionStatus.Exported, ExportCode = "E1" }));
            var stored = prescriptions.GetPrecriptionById(p.Id);
            // After the export, Status is Exported and OldStatus holds Approved, the status it had
            // just before.
            Assert.Equal((PrescriptionStatus.Exported, PrescriptionStatus.Approved, "E1", approver.Id), (stored.Status, stored.OldStatus, stored.ExportCode, stored.ApproverId));

            string share = prescriptions.SharePrescription(p.Id);
            // The share string starts with the prescription id followed by a dash.
            Assert.StartsWith(p.Id + "-", share);
            // A second call returns the identical string.
            Assert.Equal(share, prescriptions.SharePrescription(p.Id));
            Assert.True(await prescriptions.DeletePrescription(p.Id));
            // After deletion the visit listing is an empty list.
            Assert.Empty(await prescriptions.GetByVisitId(visit.Id));
            // For an unknown visit the listing is null rather than empty.
            Assert.Null(await prescriptions.GetByVisitId(ObjectId.GenerateNewId()));
            // Sharing an unknown prescription returns an empty string.
            Assert.Equal("", prescriptions.SharePrescription(ObjectId.GenerateNewId()));
        }

        [Fact]
        public async Task Save_inserts_a_prescription_without_id_then_updates_it_and_keeps_one_forbid_modify_record()
        {
            var p = new Prescription { VisitId = ObjectId.GenerateNewId(), DoctorComment = "a", MedicationRequests = new() };
            Assert.True(await prescriptions.SavePrescription(p));
            // Saving a prescription without an id gives the passed object a new Id, which the
            // second save then updates.
            Assert.NotEqual(ObjectId.Empty, p.Id);
            (p.DoctorComment, p.PrescriptionContent, p.PrescriptionPrintData) = ("b", "content", "print");
            Assert.True(await prescriptions.SavePrescription(p));

            var saved = prescriptions.GetPrecriptionById(p.Id);
            Assert.Equal(("b", "content", "print"), (saved.DoctorComment, saved.PrescriptionContent, saved.PrescriptionPrintData));
            // Even after two saves, exactly one record exists for this prescription id as a
            // string.
            var forbid = Assert.Single(new DatabaseContext(Settings).ForbidModifyPrecriptionEntity.Find(e => e.PrescriptId == p.Id.ToString()).ToList());
            // That record has Key "prescriptId" and Status 1.
            Assert.Equal(("prescriptId", 1), (forbid.Key, forbid.Status));
        }

        [Fact]
        public async Task Filter_finds_prescriptions_by_medication_text_status_and_patient_and_counts_them()
        {
            ObjectId patient = ObjectId.GenerateNewId(), visit = ObjectId.GenerateNewId();
            var withPara = await Add(patient, visit, PrescriptionStatus.Approved);
            await prescriptions.AddMedicationRequest(withPara.Id, new MedicationPrescriptionDetailRequest { MedicationCode = "PARA500", Content = "Paracetamol 500mg" });
            var other = await Add(patient, visit, PrescriptionStatus.Saved);
            await prescriptions.AddMedicationRequest(other.Id, new MedicationPrescriptionDetailRequest { MedicationCode = "AMOX", Content = "Amoxicillin" });
            // A window of one hour either side of now, around the time both prescriptions were
            // stored.
            var from = System.DateTime.Now.AddHours(-1);
            var to = System.DateTime.Now.AddHours(1);
            var patients = new System.Collections.Generic.List<ObjectId> { patient };

            // Status -1 applies no status filter. The lower-case "paracetamol" matches the line
            // content "Paracetamol 500mg", so the search ignores case.
            var found = prescriptions.FilterPrecriptions("paracetamol", ObjectId.Empty, from, to, -1, patients, null, 0, 10, out int total);
            Assert.Equal(withPara.Id, Assert.Single(found).Id);
            Assert.Equal(1, total);
            // Status (int)PrescriptionStatus.Saved keeps only the Saved prescription.
            found = prescriptions.FilterPrecriptions(null, ObjectId.Empty, from, to, (int)PrescriptionStatus.Saved, patients, null, 0, 10, out total);
            Assert.Equal(other.Id, Assert.Single(found).Id);
            prescriptions.FilterPrecriptions(null, ObjectId.Empty, from, to, -1, patients, null, 0, 1, out total);
            // With 1 as the last argument, total is still 2, so it counts every match and not just
            // the returned rows.
            Assert.Equal(2, total);
        }

        [Fact]
        public async Task A_sample_made_from_a_prescription_is_listed_for_its_group_fills_another_prescription_and_is_removed()
        {
            // The sample calls go through the IPrecriptionRepository interface.
            IPrecriptionRepository web = prescriptions;
            ObjectId group = ObjectId.GenerateNewId(), patient = ObjectId.GenerateNewId();
            var active = new Medication { Name = "Paracetamol", PMRCode = "SAMPLE-PARA", Content = "500mg", Status = 1 };
            // Status 2 marks the medication the test calls hidden, and Status 1 the active one.
            var hidden = new Medication { Name = "Aspirin", PMRCode = "SAMPLE-ASP", Content = "81mg", Status = 2 };
            medications.AddMedication(active);
            medications.AddMedication(hidden);
            var source = await Add(patient, ObjectId.GenerateNewId());
            foreach (var m in new[] { active, hidden })
                await web.AddMedicationRequest(source.Id, new MedicationPrescriptionDetailRequest { MedicationId = m.Id, MedicationName = m.Name, MedicationCode = m.PMRCode, Content = m.Content, Amount = 2 });

            // The sample is built from the stored source prescription, which has one line for each
            // medication, and is tied to `group`.
            var sample = await web.CreatePrescriptionSample(prescriptions.GetPrecriptionById(source.Id), "Hạ sốt", approver.Id, "A", group);
            Assert.Equal(sample.Id, Assert.Single(await web.GetPrecriptionSamplesByGroupId(group)).Id);

            var target = await Add(patient, ObjectId.GenerateNewId());
            // Filling from the sample returns true, but only the line for the Status 1 medication
            // reaches the target.
            Assert.True(web.AddPrescriptionFromSample(target.Id, sample.Id, out string errMsg, out Prescription filled));
            Assert.Equal(active.Id, Assert.Single(prescriptions.GetPrecriptionById(target.Id).MedicationRequests).MedicationId);
            // The medication that was left out is named in errMsg.
            Assert.Contains("Aspirin", errMsg);
            // An unknown sample id yields false.
            Assert.False(web.AddPrescriptionFromSample(target.Id, ObjectId.GenerateNewId(), out errMsg, out filled));

            Assert.True(await web.RemovePrescriptionSample(sample.Id));
            // After removal the group has no samples.
            Assert.Empty(await web.GetPrecriptionSamplesByGroupId(group));
        }

        [Fact]
        public async Task Prescription_token_signed_with_the_secret_validates_and_carries_its_ids_and_a_foreign_one_does_not()
        {
            var p = await Add(ObjectId.GenerateNewId(), ObjectId.GenerateNewId());
            // The token issuer is private (the web API's caller is not part of this project).
            var issue = typeof(PrecriptionRepository).GetMethod("generatePrescriptionJwtToken", BindingFlags.NonPublic | BindingFlags.Instance);

            // The token issued for p is validated by the TokenRepository built from the same
            // Settings.
            var token = tokens.ValidateSharePrescription((string)issue.Invoke(prescriptions, new object[] { p }));
            Assert.Equal(p.Id.ToString(), token.Claims.First(c => c.Type == "prescriptId").Value);
            // The token carries the prescription id in claim "prescriptId" and the visit id in
            // claim "visitId".
            Assert.Equal(p.VisitId.ToString(), token.Claims.First(c => c.Type == "visitId").Value);

            var foreign = new PrecriptionRepository(Options.Create(new AppSettings { MongoConnectionString = Stack.Mongo, MongoDatabase = "Prescriptions", Secret = "another-secret-another-secret-another" }));
            // The foreign repository signs with a different secret, so validation returns null.
            Assert.Null(tokens.ValidateSharePrescription((string)issue.Invoke(foreign, new object[] { p })));
        }

        [Fact]
        public void Medications_are_found_by_unsigned_text_and_only_where_their_privacy_allows()
        {
            ObjectId group = ObjectId.GenerateNewId(), me = ObjectId.GenerateNewId(), other = ObjectId.GenerateNewId();
            // A fresh id in the word keeps any medications left from earlier runs out of the
            // matches.
            var word = "Thuốc" + ObjectId.GenerateNewId();
            var system = new Medication { Name = word + " hệ thống", Status = 1, PrivacyUse = PrivacyUse.System };
            var mine = new Medication { Name = word + " của tôi", Status = 1, PrivacyUse = PrivacyUse.OnlyMe, CreatorId = me };
            var theirs = new Medication { Name = word + " của họ", Status = 1, PrivacyUse = PrivacyUse.OnlyMe, CreatorId = other };
            var ofGroup = new Medication { Name = word + " của nhóm", Status = 1, PrivacyUse = PrivacyUse.Group };
            foreach (var m in new[] { system, mine, theirs, ofGroup }) medications.AddMedication(m);
            // Links only the Group medication to `group`.
            Assert.True(medicationGroups.UpdateListGroupOfMedication(new() { group }, ofGroup.Id));

            // The search text is the word with diacritics removed and lower-cased, and it still
            // finds names stored with diacritics.
            string unsigned = Utilities.Utilities.ConvertStringTextToUnsign(word).ToLower();
            var seen = medications.GetAllMedication(unsigned, group, me).Select(m => m.Id).OrderBy(i => i);
            // With the group given, the user sees the system medication, their own private one and
            // the group-linked one, but not another user's private one.
            Assert.Equal(new[] { system.Id, mine.Id, ofGroup.Id }.OrderBy(i => i), seen);
            // With no text and no group, the same rules hold.
            var listed = medications.GetAllMedication("", ObjectId.Empty, me).Select(m => m.Id).ToList();
            // With no group, the group-linked medication is hidden as well, while the system and
            // own medications stay visible.
            Assert.Equal(new[] { true, true, false, false }, new[] { system, mine, theirs, ofGroup }.Select(m => listed.Contains(m.Id)));
            // The filter applies no privacy rules and returns all four, and total agrees.
            Assert.Equal(4, medications.GetByFilter(unsigned, 0, 10, out long total).Count);
            Assert.Equal(4, total);
            Assert.Null(medications.GetMedicationById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public void Medication_group_links_follow_the_given_groups()
        {
            ObjectId medication = ObjectId.GenerateNewId(), a = ObjectId.GenerateNewId(), b = ObjectId.GenerateNewId(), c = ObjectId.GenerateNewId();
            Assert.True(medicationGroups.UpdateListGroupOfMedication(new() { a, b }, medication));
            // The second call replaces the link set: a is dropped, b is kept and c is added.
            Assert.True(medicationGroups.UpdateListGroupOfMedication(new() { b, c }, medication));

            Assert.Equal(new[] { b, c }.OrderBy(i => i), medicationGroups.GetListGroupId(medication).OrderBy(i => i));
            // c is linked to exactly one medication, and a to none.
            Assert.Equal(medication, Assert.Single(medicationGroups.GetListMedication(c)).MedicationId);
            Assert.Empty(medicationGroups.GetListMedication(a));
        }
    }
}
