/*
 * Tests visit storage on a MongoDB database named Visits. It drives VisitRepository, wired with
 * its full set of dependency repositories, plus DoctorVisitRepository, VisitMasterNoteRepository
 * and RecordRepository. Each test instance builds the repositories, stores one doctor user, and
 * creates the text indexes that the $text searches need. The constructor does not drop the
 * database, so each test relies on fresh group, patient and doctor ids per instance and on random
 * words from Word to see only its own documents. Visits are made through Create for one fixed
 * patient, normally in the instance's group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>
    /// Visits: VisitRepository, DoctorVisitRepository, VisitMasterNoteRepository and RecordRepository as the
    /// web side calls them.
    /// </summary>
    [Collection("stack")]
    public class VisitTests
    {
        private const string Db = "Visits";
        /// <summary>
        /// One settings object for the whole class, shared by every test instance.
        /// </summary>
        private static readonly IOptions<AppSettings> Settings = Stack.Settings(Db);
        private readonly VisitRepository visits;
        /// <summary>
        /// New ids for each test instance, so counts such as "two visits in the group" ignore
        /// visits left by earlier tests in the same database.
        /// </summary>
        private readonly ObjectId groupId = ObjectId.GenerateNewId(), patientId = ObjectId.GenerateNewId();
        /// <summary>
        /// The stored doctor name comes back with a leading space as DoctorName and ModifiedBy, as
        /// the assertions below show.
        /// </summary>
        private readonly User doctor = new User { Id = ObjectId.GenerateNewId(), FullName = "Bác sĩ Hùng" };

        public VisitTests(Stack stack)
        {
            var s = Settings;
            // One ObservationTypeRepository instance serves both TreatmentPatientGroupRepository
            // and the ObservationRepository inside it.
            var types = new ObservationTypeRepository(s, new OTGroupRepository(s));
            visits = new VisitRepository(s, new GroupMemberRepository(s), new DoctorRepository(s), new DiseaseRepository(s), new GroupRepository(s),
                new TreatmentPatientGroupRepository(s, new ObservationRepository(s, types), types), new PatientRepository(s), new UsersRepository(s));
            // The doctor must be stored before visits are made, since names in lists, logs and
            // notes are read from this user.
            new UsersRepository(s).AddUser(doctor);
            // The text indexes the deployment keeps ($text needs one).
            var db = new MongoClient(Stack.Mongo).GetDatabase(Db);
            // MongoDB text index over patient name, reason and clinical information. Creating an
            // index whose spec already exists is a no-op, so repeating this per test is harmless.
            db.GetCollection<BsonDocument>("Visit").Indexes.CreateOne(new CreateIndexModel<BsonDocument>(
                Builders<BsonDocument>.IndexKeys.Text("PatientName").Text("VisitReason").Text("ClinicalInfomation")));
            db.GetCollection<BsonDocument>("VisitMasterNote").Indexes.CreateOne(new CreateIndexModel<BsonDocument>(
                Builders<BsonDocument>.IndexKeys.Text("ContentSearch")));
        }

        /// <summary>
        /// Creates a visit for the fixed patient, born 5 March 1990, by the instance doctor, in the
        /// default group unless another is given. CreateVisit must return true, and it fills in
        /// visit.Id, which callers then use.
        /// </summary>
        private Visit Create(DateTime date, ObjectId? group = null, string reason = "Đau đầu")
        {
            var visit = new Visit
            {
                PatientId = patientId, PatientName = "Nguyễn Văn An", PatientUnsignedName = "Nguyen Van An", PatientCode = "BN01",
                DOB = new DateTime(1990, 3, 5), GroupId = group ?? groupId, DoctorId = doctor.Id, VisitDate = date, VisitReason = reason
            };
            Assert.True(visits.CreateVisit(visit, "doctor"));
            return visit;
        }

        /// <summary>
        /// "W" plus the last eight hex digits of a new ObjectId, a word that changes from call to
        /// call so a text search hits only this test's documents.
        /// </summary>
        private static string Word() => "W" + ObjectId.GenerateNewId().ToString().Substring(16);

        [Fact]
        public void Visit_is_created_read_and_listed_by_group_doctor_and_patient()
        {
            var older = Create(DateTime.Now.AddDays(-3));
            var newer = Create(DateTime.Now.AddDays(-1));
            var elsewhere = Create(DateTime.Now, ObjectId.GenerateNewId());

            var stored = visits.GetVisit(older.Id);
            // On creation the unsigned name is upper-cased and the birth year is stored as text
            // for searching.
            Assert.Equal(("NGUYEN VAN AN", "1990", "Đau đầu"), (stored.PatientUnsignedName, stored.YOBSearch, stored.VisitReason));
            Assert.Null(visits.GetVisit(ObjectId.GenerateNewId()));
            // Creating a visit writes an ADD_VISIT log entry.
            Assert.Contains(visits.GetVisitLogById(older.Id), l => l.Content == LogEnum.ADD_VISIT.getDescription());

            // Only the two visits of the group are listed. They are sorted by id here because the
            // repository's order is not under test.
            Assert.Equal(new[] { older.Id, newer.Id }, visits.GetListVisitByGroup(groupId).Select(v => v.Id).OrderBy(i => i));
            Assert.Equal(newer.Id, Assert.Single(visits.GetVisitsByIds(new List<ObjectId> { newer.Id }, new List<ObjectId> { groupId })).Id);
            // The range from two days ago to now keeps the visit of yesterday and drops the one of
            // three days ago. A different doctor id finds nothing.
            Assert.Equal(newer.Id, Assert.Single(visits.FilterVisitByGroup(groupId, doctor.Id, DateTime.Now.AddDays(-2), DateTime.Now)).Id);
            Assert.Empty(visits.FilterVisitByGroup(groupId, ObjectId.GenerateNewId(), DateTime.Now.AddDays(-5), DateTime.Now));
            // By patient the visits come from every group, newest visit date first.
            Assert.Equal(new[] { elsewhere.Id, newer.Id, older.Id }, visits.GetVisitsByPatientId(patientId).Select(v => v.Id));
            // the last treatment entry of the patient gives his last visit in treatment
            var treatments = new DatabaseContext(Settings).TreatmentPatientGroups;
            // Two treatment entries. The latest one points at the newer visit, which
            // GetLastVisitInTreatment returns.
            treatments.InsertOne(new TreatmentPatientGroup { Id = ObjectId.GenerateNewId(), PatientId = patientId, VisitId = older.Id });
            treatments.InsertOne(new TreatmentPatientGroup { Id = ObjectId.GenerateNewId(), PatientId = patientId, VisitId = newer.Id });
            Assert.Equal(newer.Id, visits.GetLastVisitInTreatment(patientId).Id);
        }

        [Fact]
        public void A_doctor_lists_the_visits_of_his_groups_and_those_shared_with_him_only()
        {
            var other = ObjectId.GenerateNewId();
            // Makes the doctor a member of the default group only.
            new GroupMemberRepository(Settings).AddGroupMember(doctor.Id, doctor.Id, groupId, RoleType.Member);
            var own = Create(DateTime.Now);
            var shared = Create(DateTime.Now, other);
            var linkExpired = Create(DateTime.Now, other);
            // A fourth visit in the other group, never shared, which must not appear.
            Create(DateTime.Now, other);
            var shares = new DoctorVisitRepository(Settings);
            shares.AddDoctorVisit(new DoctorVisit { DoctorId = doctor.Id, VisitId = shared.Id, GroupId = other, Type = DoctorVisitType.ShareDoctor }).Wait();
            // A share link that expired yesterday. The expected list leaves its visit out.
            shares.AddDoctorVisit(new DoctorVisit { DoctorId = doctor.Id, VisitId = linkExpired.Id, GroupId = other, Type = DoctorVisitType.ShareLink,
                State = DoctorVisitState.active, ExpireDate = DateTime.Now.AddDays(-1) }).Wait();

            int total = 0;
            // To = DateTime.MaxValue keeps the upper date bound from hiding any visit. total
            // receives the count of all matches through ref.
            var all = visits.ListVisitByUser(new SearchFulltextVisitFilter { UserId = doctor.Id, To = DateTime.MaxValue }, ref total);
            Assert.Equal(new[] { own.Id, shared.Id }.Select(i => i.ToString()).OrderBy(i => i), all.Select(v => v.Id).OrderBy(i => i));
            Assert.Equal(2, total);
            Assert.Equal(" Bác sĩ Hùng", all[0].DoctorName);

            // A group the doctor is not in gives only the visits shared with him; the name filter also applies.
            var inOther = visits.ListVisitByUser(new SearchFulltextVisitFilter { UserId = doctor.Id, GroupId = other, FullName = "Văn An", To = DateTime.MaxValue }, ref total);
            Assert.Equal(shared.Id.ToString(), Assert.Single(inOther).Id);

            // by patient code, one visit a page, with the total of all matches
            var page = visits.ListVisitByUser(new SearchFulltextVisitFilter { UserId = doctor.Id, PatientCode = "bn01", Take = 1, To = DateTime.MaxValue }, ref total);
            // Take = 1 returns one visit while total still counts both matches. The code "bn01"
            // matches "BN01" ignoring case.
            Assert.Equal((1, 2), (page.Count, total));
        }

        [Fact]
        public void Full_text_search_ranks_by_text_score_and_drops_scores_not_above_the_threshold()
        {
            string word = Word();
            var often = Create(DateTime.Now.AddDays(-1), reason: $"{word} {word} {word}");
            var once = Create(DateTime.Now, reason: word);
            Create(DateTime.Now, reason: "Ho");
            // Other criteria are empty strings, and the search is limited to the default group.
            var filter = new SearchFulltextVisitFilter { Keyword = word, PatientCode = "", Address = "", FullName = "", Phone = "", InGroup = true, GroupId = groupId, Take = 10 };

            var found = visits.SearchFulltextVisitByUser(filter, 0, out int total);
            // With threshold 0 the visit holding the word three times comes first, though it is
            // older. The "Ho" visit does not match at all.
            Assert.Equal(new[] { often.Id, once.Id }, found.Select(v => v.Id));
            Assert.Equal(2, total);
            Assert.True(found[0].TextScore > found[1].TextScore);

            // The lower score, truncated to int, becomes the threshold. The test expects only the
            // higher-scoring visit to stay, with total counting it alone.
            var above = visits.SearchFulltextVisitByUser(filter, (int)found[1].TextScore, out total);
            Assert.Equal(often.Id, Assert.Single(above).Id);
            Assert.Equal(1, total);
        }

        [Fact]
        public void Status_update_stamps_the_end_when_finished_and_an_empty_user_name_is_refused()
        {
            var visit = Create(DateTime.Now);

            // An empty user name is refused. The visit stays unfinished, with VisitEndDate still
            // DateTime.MinValue.
            Assert.False(visits.UpdateVisitStatus(visit.Id, VisitStatus.Finished, "", doctor.Id));
            Assert.Equal(DateTime.MinValue, visits.GetVisit(visit.Id).VisitEndDate);

            Assert.True(visits.UpdateVisitStatus(visit.Id, VisitStatus.Finished, "doctor", doctor.Id));
            var stored = visits.GetVisit(visit.Id);
            Assert.Equal(VisitStatus.Finished, stored.Status);
            // Finishing stamps VisitEndDate with the current time and writes an
            // UPDATE_VISIT_STATUS log naming the doctor.
            Assert.True(stored.VisitEndDate > DateTime.Now.AddMinutes(-1));
            var log = Assert.Single(visits.GetVisitLogById(visit.Id), l => l.Type == (int)LogEnum.UPDATE_VISIT_STATUS);
            Assert.Equal(" Bác sĩ Hùng", log.ModifiedBy);
        }

        [Fact]
        public void Images_pdfs_and_documents_are_added_edited_and_removed()
        {
            var visit = Create(DateTime.Now);

            // Images come in without ids. The stored ones each receive an id, as checked below.
            visits.SaveListImage(visit.Id, new List<VisitImage> { new VisitImage { ImageURL = "a.png" }, new VisitImage { ImageURL = "b.png" } }, doctor.Id);
            visits.SaveListPdf(visit.Id, new List<VisitPdf> { new VisitPdf { PdfURL = "a.pdf" } }, doctor.Id);
            // With no Id, SaveDocument inserts the document and returns it with a new Id. Passing
            // that Id again edits the same document.
            var document = visits.SaveDocument(visit.Id, new VisitDocument { Title = "Phiếu khám", Report = "<p>1</p>" }, doctor.Id);
            Assert.NotEqual(ObjectId.Empty, document.Id);
            visits.SaveDocument(visit.Id, new VisitDocument { Id = document.Id, Title = "Phiếu khám sửa", Report = "<p>2</p>" }, doctor.Id);

            var stored = visits.GetVisit(visit.Id);
            Assert.All(stored.Images, i => Assert.NotEqual(ObjectId.Empty, i.Id));
            Assert.Equal("Phiếu khám sửa", visits.DocumentById(document.Id).Title);

            string fileName = null;
            // RemoveImage hands back the removed file's URL through fileName, so the caller knows
            // which file it referred to.
            visits.RemoveImage(visit.Id, stored.Images[0].Id, ref fileName, doctor.Id);
            Assert.Equal("a.png", fileName);
            visits.RemovePdf(visit.Id, stored.PdfDocuments[0].Id, ref fileName, doctor.Id);
            Assert.Equal("a.pdf", fileName);
            // For an unknown pdf id nothing is removed and fileName is reset to "".
            visits.RemovePdf(visit.Id, ObjectId.GenerateNewId(), ref fileName, doctor.Id);
            Assert.Equal("", fileName);
            visits.RemoveDocument(visit.Id, document.Id, doctor.Id);

            stored = visits.GetVisit(visit.Id);
            Assert.Equal("b.png", Assert.Single(stored.Images).ImageURL);
            Assert.Empty(stored.PdfDocuments);
            Assert.Empty(visits.GetListDocumentByVisitId(visit.Id));
        }

        [Fact]
        public void Diseases_take_their_code_from_the_catalogue_and_are_removed_by_id()
        {
            var visit = Create(DateTime.Now);
            var disease = new Disease { Id = ObjectId.GenerateNewId(), Name = "Tăng huyết áp", Code = "I10" };
            new MongoClient(Stack.Mongo).GetDatabase(Db).GetCollection<Disease>("Disease").InsertOne(disease);
            var unknown = ObjectId.GenerateNewId();

            // The disease code is read from the Disease catalogue by id: "I10" here. An id missing
            // from the catalogue is saved with an empty code.
            visits.SaveDisease(visit.Id, disease.Id, disease.Name, doctor.Id);
            visits.SaveDisease(visit.Id, unknown, "Khác", doctor.Id);
            Assert.Equal(new[] { "I10", "" }, visits.GetVisit(visit.Id).Diseases.Select(d => d.Code));
            // The same user's disease edits are logged once an hour.
            Assert.Single(visits.GetVisitLogById(visit.Id), l => l.Type == (int)LogEnum.ADD_EDIT_DISEASE);

            // Removal is by disease id and leaves the other disease in place.
            visits.RemoveDisease(visit.Id, unknown, doctor.Id);
            Assert.Equal(disease.Id, Assert.Single(visits.GetVisit(visit.Id).Diseases).Id);
        }

        [Fact]
        public void HIS_codes_find_the_visit_and_a_HIS_update_overwrites_it_and_deletion_hides_it()
        {
            var older = Create(DateTime.Now.AddDays(-1));
            var visit = Create(DateTime.Now);
            string reference = Word();

            // An empty user name is refused, and the reference pair is then not findable.
            Assert.False(visits.UpdateVisitHisInfo(visit.Id, "HIS1", reference, ""));
            Assert.False(visits.CheckExistByReferenceCode("HIS1", reference));
            Assert.True(visits.UpdateVisitHisInfo(visit.Id, "HIS1", reference, "doctor"));
            Assert.Equal(visit.Id, visits.GetVisitByReferenceCode("HIS1", reference).Id);

            var room = ObjectId.GenerateNewId();
            // A HIS update overwrites reason, clinical information, room, diseases and initial
            // diagnosis in one call.
            visits.UpdateVisitFromHis(visit.Id, doctor.Id, visit.VisitDate, "Sốt", "Sốt 39 độ", room, "P1", ObjectId.Empty,
                new List<DiseaseView> { new DiseaseView { Id = ObjectId.GenerateNewId(), Name = "Sốt", Code = "R50" } }, "Sốt virus", null);
            var stored = visits.GetVisit(visit.Id);
            Assert.Equal(("Sốt", "Sốt 39 độ", room, "R50", "Sốt virus"), (stored.VisitReason, stored.ClinicalInfomation, stored.RoomId, stored.Diseases[0].Code, stored.DiagnoseInit));

            // DeleteVisit returns true and gives out the id of the patient's remaining latest
            // visit, here the older one.
            Assert.True(visits.DeleteVisit(stored, out ObjectId last));
            Assert.Equal(older.Id, last);
            // Afterwards the visit is neither read by id nor found by its HIS reference. A null
            // visit returns false.
            Assert.Null(visits.GetVisit(visit.Id));
            Assert.False(visits.CheckExistByReferenceCode("HIS1", reference));
            Assert.False(visits.DeleteVisit(null, out last));
        }

        [Fact]
        public void A_visit_shared_by_link_is_found_by_the_link_switched_off_and_deleted()
        {
            var visit = Create(DateTime.Now);
            var toGroup = ObjectId.GenerateNewId();
            var shares = new DoctorVisitRepository(Settings);
            // A link share with no doctor id. AddDoctorVisit gives it an Id.
            var link = new DoctorVisit { VisitId = visit.Id, GroupId = toGroup, Type = DoctorVisitType.ShareLink, IsActive = true, LinkShare = "abc" };
            shares.AddDoctorVisit(link).Wait();

            Assert.Equal(link.Id, Assert.Single(shares.GetDoctorVisitShareByVisitId(visit.Id)).Id);
            // Adding the share records the target group in the visit's SharedToGroupIds.
            Assert.Equal(new[] { toGroup }, visits.GetVisit(visit.Id).SharedToGroupIds);
            // The link is found by visit and group even when the doctor id passed is unrelated.
            Assert.Equal(link.Id, shares.GetDoctorVisit(visit.Id, ObjectId.GenerateNewId(), toGroup).Id);

            // Toggles the link: the active link becomes inactive.
            shares.OnOffShareLink(link.Id).Wait();
            Assert.False(shares.GetDoctorVisitShareByLink(link.Id).IsActive);

            // The first delete returns true. A second delete of the same id returns false.
            Assert.True(shares.DeleteDoctorVisitShare(link.Id));
            Assert.False(shares.DeleteDoctorVisitShare(link.Id));
            Assert.Empty(shares.GetDoctorVisitShareByVisitId(visit.Id));
        }

        [Fact]
        public void Master_notes_are_signed_by_the_doctor_found_by_text_and_hidden_when_deleted()
        {
            var notes = new VisitMasterNoteRepository(Settings, new DoctorRepository(Settings));
            string word = Word();
            var visitA = ObjectId.GenerateNewId();
            var visitB = ObjectId.GenerateNewId();
            // The note has HTML markup and an &amp; entity.
            var note = new VisitMasterNote { VisitId = visitA, PatientId = patientId, DoctorId = doctor.Id, HtmlContent = $"<p>{word} &amp; {word} sốt</p>" };
            notes.AddNote(note).Wait();
            notes.AddNote(new VisitMasterNote { VisitId = visitB, PatientId = patientId, DoctorId = ObjectId.GenerateNewId(), HtmlContent = word }).Wait();

            var stored = notes.GetById(note.Id);
            // ContentSearch holds the HTML-decoded content (tags kept), and the note is signed
            // with the doctor's stored name.
            Assert.Equal((" Bác sĩ Hùng", $"<p>{word} & {word} sốt</p>"), (stored.DoctorName, stored.ContentSearch));
            // Two notes are returned: the doctor's own, and the other doctor's note on visitB,
            // whose id is in the list passed.
            Assert.Equal(2, notes.GetNoteByPatientId(patientId, doctor.Id, new List<ObjectId> { visitB }).Result.Count);

            // Returns visit ids ranked by text score. visitA's note has the word twice, so it
            // ranks above visitB.
            var found = notes.GetVisitByMasterNoteText(word, 0, 0, 10).Result;
            Assert.Equal(new[] { visitA, visitB }, found.Select(r => r.Id));
            Assert.True(found[0].TextScore > found[1].TextScore);

            // Deleting hides the note from GetById and from the text search, leaving only visitB.
            notes.DeleteNote(note).Wait();
            Assert.Null(notes.GetById(note.Id));
            Assert.Equal(visitB, Assert.Single(notes.GetVisitByMasterNoteText(word, 0, 0, 10).Result).Id);
        }

        [Fact]
        public void Records_of_a_visit_are_added_listed_latest_first_updated_and_removed()
        {
            var records = new RecordRepository(Settings);
            var visitId = ObjectId.GenerateNewId();
            var formId = ObjectId.GenerateNewId();
            // AddRecordToVisit returns the id of the new record.
            var first = records.AddRecordToVisit(visitId, formId, doctor.Id, patientId, "Phiếu 1", "web");
            System.Threading.Thread.Sleep(20); // CreatedDate tells them apart
            var second = records.AddRecordToVisit(visitId, ObjectId.GenerateNewId(), doctor.Id, patientId, "Phiếu 2", "web");

            // The latest record of the visit is the second, by CreatedDate.
            Assert.Equal(second, records.GetLastRecordByVisitId(visitId, patientId).Id);
            Assert.Equal(first, Assert.Single(records.GetAllByPatientAndFormId(patientId, formId)).Id);
            // Records of the patient by this doctor are listed latest first.
            Assert.Equal(new[] { second, first }, records.GetAllByPatientAndUserId(patientId, doctor.Id).Select(r => r.Id));

            // Only the data state changes. The next line reads it back as Complete.
            records.UpdateRecordDataState(first, DataState.Complete);
            Assert.Equal(DataState.Complete, records.GetById(first).DataState);
            records.RemoveRecord(second);
            Assert.Equal(first, Assert.Single(records.GetByVisitId(visitId)).Id);
            Assert.Null(records.GetById(second));
        }
    }
}
