/*
 * Integration tests that run the patient repositories against a live MongoDB database named
 * Patients, reached through the shared stack fixture. Each test instance gets fresh group and
 * data-access-group ids, so patients made by other tests in the same database stay out of
 * group-scoped queries. The constructor adds a text index on the patient collection before the
 * test body runs. Helpers create patients and visits through the same repository classes the
 * server uses. The tests then check lookups, soft removal, how edited patient details spread into
 * visits, ranked text search and the household family-member list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Patients: PatientRepository and PatientFamilyMemberRepository as the web side calls them.</summary>
    [Collection("stack")]
    public class PatientTests
    {
        /// <summary>
        /// Database name handed to the stack so these tests get their own database; the constructor
        /// opens the same name to add the index.
        /// </summary>
        private const string Db = "Patients";
        /// <summary>
        /// Static, so every instance shares one settings object for that database; the repositories
        /// built in Visits read from it too.
        /// </summary>
        private static readonly IOptions<AppSettings> Settings = Stack.Settings(Db);
        private readonly PatientRepository patients = new PatientRepository(Settings);
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own pair of ids and group
        /// filters match only its own patients.
        /// </summary>
        private readonly ObjectId groupId = ObjectId.GenerateNewId(), dagId = ObjectId.GenerateNewId();

        /// <summary>
        /// Taking the stack fixture makes xUnit start it before the index is created; creating an
        /// identical index again succeeds without change, so repeating this for each test does no
        /// harm.
        /// </summary>
        public PatientTests(Stack stack)
        {
            // The text index the deployment keeps on patients ($text needs one).
            new MongoClient(Stack.Mongo).GetDatabase(Db).GetCollection<BsonDocument>("Patient").Indexes.CreateOne(
                new CreateIndexModel<BsonDocument>(Builders<BsonDocument>.IndexKeys.Text("FullName").Text("FullNameUnsign").Text("Code")));
        }

        private Patient Create(string name, DateTime? dob = null)
        {
            // The unsigned name comes from the same accent-stripping extension the server uses,
            // and the code gets a fresh ObjectId suffix so codes do not collide between tests.
            var patient = new Patient
            {
                FullName = name, FullNameUnsign = name.ConvertStringTextToUnsign(), Code = "BN" + ObjectId.GenerateNewId(),
                DOB = dob ?? new DateTime(1990, 3, 5), Sex = Sex.Male, GroupId = groupId, DataAccessGroupId = dagId
            };
            // CreatePatient reports success as a bool; asserting it stops the test here rather
            // than later on a missing row.
            Assert.True(patients.CreatePatient(patient));
            return patient;
        }

        /// <summary>
        /// Builds a VisitRepository with all of its dependencies on the same settings, so visits
        /// are stored in this test's database.
        /// </summary>
        private static VisitRepository Visits()
        {
            var s = Settings;
            // One ObservationTypeRepository is shared by the OT group, observation and
            // treatment-group repositories, since each constructor takes it.
            var types = new ObservationTypeRepository(s, new OTGroupRepository(s));
            return new VisitRepository(s, new GroupMemberRepository(s), new DoctorRepository(s), new DiseaseRepository(s), new GroupRepository(s),
                new TreatmentPatientGroupRepository(s, new ObservationRepository(s, types), types), new PatientRepository(s), new UsersRepository(s));
        }

        /// <summary>
        /// The visit copies the patient's id, name, code and date of birth; deleted lets a test
        /// store a visit that is already soft-deleted.
        /// </summary>
        private static Visit AddVisit(Patient patient, ObjectId groupId, DateTime date, bool deleted = false)
        {
            var visit = new Visit
            {
                PatientId = patient.Id, PatientName = patient.FullName, PatientCode = patient.Code, GroupId = groupId,
                VisitDate = date, DOB = patient.DOB, IsDeleted = deleted
            };
            // Later steps read visit.Id for lookups, so CreateVisit is relied on to fill the id on
            // this same object.
            Visits().CreateVisit(visit, "doctor");
            return visit;
        }

        [Fact]
        public void Patient_is_created_and_found_by_id_code_and_by_group_and_name()
        {
            // The second patient exists only so that the name search has to choose between two
            // people.
            var an = Create("Nguyễn Văn An");
            Create("Trần Thị Bình");

            var stored = patients.GetPatientById(an.Id);
            // The stored unsigned name is upper case without accents, and DOBString is the date of
            // birth as two-digit day, two-digit month and four-digit year.
            Assert.Equal("NGUYEN VAN AN", stored.FullNameUnsign);
            Assert.Equal("05/03/1990", stored.DOBString);
            Assert.Equal(an.Id, patients.GetPatientByCode(an.Code).Id);
            // False means the code is already taken.
            Assert.False(patients.CheckPatientCodeNotExisted(an.Code));
            // An unknown id gives null rather than an exception.
            Assert.Null(patients.GetPatientById(ObjectId.GenerateNewId()));

            // Typed without accents, the name still finds the patient, within the group and its data access groups only.
            var found = patients.GetAllPatientByGroup("nguyen van", null, groupId, new List<ObjectId> { dagId }, 0, 10, out long total);
            // Exactly one patient matches and the out total agrees with it.
            Assert.Equal(an.Id, Assert.Single(found).Id);
            Assert.Equal(1, total);
            // The same query with a data access group the patient is not in returns nothing, so
            // the list requires that membership.
            Assert.Empty(patients.GetAllPatientByGroup("nguyen van", null, groupId, new List<ObjectId> { ObjectId.GenerateNewId() }, 0, 10, out _));
        }

        [Fact]
        public void Removed_patient_is_still_found_by_id_but_left_out_of_the_group_list()
        {
            var an = Create("Lê Văn Cường");

            // True for an existing patient, false when no patient has the id.
            Assert.True(patients.RemovePatient(an.Id));
            Assert.False(patients.RemovePatient(ObjectId.GenerateNewId()));

            // Removal is a soft delete: the patient is still returned by id with IsDeleted set,
            // while the group list leaves it out and its total drops to zero.
            Assert.True(patients.GetPatientById(an.Id).IsDeleted);
            Assert.Empty(patients.GetAllPatientByGroup("Cường", null, groupId, new List<ObjectId> { dagId }, 0, 10, out long total));
            Assert.Equal(0, total);
        }

        [Fact]
        public void Update_info_in_a_session_rewrites_the_patient_and_every_visit_of_the_patient()
        {
            var an = Create("Phạm Văn Dũng");
            // One visit in this group and one in another, so the update must reach visits
            // regardless of group.
            var here = AddVisit(an, groupId, DateTime.Now.AddDays(-1));
            var elsewhere = AddVisit(an, ObjectId.GenerateNewId(), DateTime.Now);

            // Both the accented and unsigned names and both forms of the date of birth are set
            // here, because each stored field is compared with these values.
            an.FullName = "Phạm Văn Dũng Mới";
            an.FullNameUnsign = "PHAM VAN DUNG MOI";
            an.DOB = new DateTime(1985, 6, 1);
            an.DOBString = "01/06/1985";
            an.PhoneNo = "0901234567";
            Assert.True(patients.UpdatePatientInfo(an));

            var stored = patients.GetPatientById(an.Id);
            Assert.Equal(("Phạm Văn Dũng Mới", "01/06/1985", "0901234567"), (stored.FullName, stored.DOBString, stored.PhoneNo));
            // Each visit is reloaded from the database; the local objects still hold the old
            // values.
            foreach (var visit in new[] { here, elsewhere }.Select(v => Visits().GetVisit(v.Id)))
            {
                // Visits carry the name, unsigned name, year of birth as a number and as a search
                // string, and the phone, all expected to follow the patient's edit.
                Assert.Equal(("Phạm Văn Dũng Mới", "PHAM VAN DUNG MOI", 1985, "1985", "0901234567"),
                    (visit.PatientName, visit.PatientUnsignedName, visit.YOB, visit.YOBSearch, visit.PhoneNo));
            }
        }

        [Fact]
        public void Text_search_ranks_by_score_and_in_a_group_keeps_patients_with_a_live_visit_there()
        {
            // The last 8 of the ObjectId's 24 hex digits make a token unique to this test, so the
            // search words match only these three patients.
            string word = "Z" + ObjectId.GenerateNewId().ToString().Substring(16);
            // This name holds both search words, so its text score should exceed that of names
            // matching one word.
            var both = Create($"Hoàng {word} {word}x");
            var one = Create($"Vũ {word}");
            // Its only visit in the group is soft-deleted, so it shows in the plain search but not
            // in the group search.
            var deletedVisitOnly = Create($"Đỗ {word}x");
            AddVisit(both, groupId, DateTime.Now.AddDays(-2));
            AddVisit(both, ObjectId.GenerateNewId(), DateTime.Now.AddDays(-1));
            AddVisit(deletedVisitOnly, groupId, DateTime.Now, deleted: true);

            // Without a group: patients from the Patient collection, the higher text score first.
            var all = patients.SearchPatient($"{word} {word}x", ObjectId.Empty, 0, 0, 10, out long total, true);
            // Rows carry ids as strings; only the top row's position is asserted, so the other two
            // are compared after sorting.
            Assert.Equal(both.Id.ToString(), all[0].Id);
            Assert.Equal(new[] { one.Id, deletedVisitOnly.Id }.Select(i => i.ToString()).OrderBy(i => i), all.Skip(1).Select(p => p.Id).OrderBy(i => i));
            // The total counts all three patients found without a group.
            Assert.Equal(3, total);

            // In the group: only the patient with a live visit there, its row built from its latest visit.
            var inGroup = patients.SearchPatient($"{word} {word}x", groupId, 0, 0, 10, out total, true);
            var row = Assert.Single(inGroup);
            Assert.Equal(both.Id.ToString(), row.Id);
            // Compared with the first entry of the patient's visit list, a list that also includes
            // the visit in the other group.
            Assert.Equal(Visits().GetVisitsByPatientId(both.Id)[0].Id.ToString(), row.LastVisit.Id);
        }

        [Fact]
        public void Family_member_add_records_the_household_head_once_and_lists_the_family()
        {
            var head = Create("Ngô Văn Chủ");
            var user = ObjectId.GenerateNewId();
            // The family repository is handed the patient repository; the head row checked below
            // carries the stored patient's name.
            var members = new PatientFamilyMemberRepository(Settings, patients);
            var wife = new PatientFamilyMember { OwnerId = head.Id, UserId = user, FullName = "Ngô Thị Vợ", RelationShip = "VỢ", PatientStatus = 1 };
            var son = new PatientFamilyMember { OwnerId = head.Id, UserId = user, FullName = "Ngô Văn Con", RelationShip = "CON", PatientStatus = 1 };

            // Two members are added for the same owner, yet the list later holds a single head
            // row, so the head is recorded once, not per member.
            Assert.True(members.AddMember(wife));
            Assert.True(members.AddMember(son));

            // Listed with an unrelated user id and still all three rows come back, so the list
            // follows the owner id.
            var family = members.GetListMemberByUserId(ObjectId.GenerateNewId(), head.Id);
            Assert.Equal(3, family.Count);
            var headRow = Assert.Single(family, m => m.RelationShip == "CHỦ HỘ");
            // The head row links to the head patient and has status 2, while both added members
            // were given status 1.
            Assert.Equal((head.Id, "Ngô Văn Chủ", 2), (headRow.PatientId.Value, headRow.FullName, headRow.PatientStatus));

            var sonPatient = ObjectId.GenerateNewId();
            // SetReceived links the member to a patient id and, as asserted below, moves its
            // status from 1 to 2.
            members.SetReceived(son.Id, sonPatient);
            son.RelationShip = "CON TRAI";
            // UpdateMember after SetReceived keeps the linked patient and status while changing
            // the relationship.
            members.UpdateMember(son);
            var stored = members.GetById(son.Id);
            Assert.Equal((2, sonPatient, "CON TRAI"), (stored.PatientStatus, stored.PatientId.Value, stored.RelationShip));
            Assert.Null(members.GetById(ObjectId.GenerateNewId()));
        }
    }
}
