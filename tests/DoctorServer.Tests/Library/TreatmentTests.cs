/*
 * Runs the treatment follow-up and COVID-19 intake repositories against a real MongoDB database,
 * which each test instance drops before building its repositories. The shared settings point every
 * repository at that one database and set the default COVID-19 group id. The observation-type and
 * observation repositories are passed into the treatment repository, so adding a patient or
 * recomputing an SOS level reads the vitals already stored. The helpers store a numeric vital-sign
 * type and a reading of it, and the tests then check what the repositories return and persist,
 * polling where a write is read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Patients under treatment follow-up (SOS level, latest vitals) and the COVID-19 intake.</summary>
    [Collection("stack")]
    public class TreatmentTests
    {
        private const string Db = "Treatment";
        /// <summary>
        /// Static, so it stays the same across all tests of the class; the last intake test relies
        /// on intakes that have no group being listed under this id.
        /// </summary>
        private static readonly ObjectId DefaultGroup = ObjectId.GenerateNewId();
        private static readonly IOptions<AppSettings> Settings = Options.Create(new AppSettings
            { MongoConnectionString = Stack.Mongo, MongoDatabase = Db, GroupCovid19DefaultId = DefaultGroup.ToString() });
        /// <summary>
        /// Gives direct collection access, used to insert visits, treatment records and family
        /// members without going through a repository.
        /// </summary>
        private readonly DatabaseContext db = new DatabaseContext(Settings);
        private readonly ObservationTypeRepository types = new ObservationTypeRepository(Settings, new OTGroupRepository(Settings));
        private readonly ObservationRepository observations;
        private readonly TreatmentPatientGroupRepository treatments;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own group id.
        /// </summary>
        private readonly ObjectId group = ObjectId.GenerateNewId();

        public TreatmentTests(Stack stack)
        {
            // The drop comes before the repositories below are built, so each test sees only the
            // documents it writes itself.
            new MongoClient(Stack.Mongo).DropDatabase(Db);
            observations = new ObservationRepository(Settings, types);
            treatments = new TreatmentPatientGroupRepository(Settings, observations, types);
        }

        /// <summary>
        /// The code is used both as the name and as the OTCode; a null sosRange gives a type with
        /// no SOS levels.
        /// </summary>
        private ObservationType AddType(string code, string sosRange)
        {
            var type = new ObservationType { Id = ObjectId.GenerateNewId(), Name = code, OTCode = code, DataType = DataType.Number, Category = ObservationCategory.vital_signs, SOSRange = sosRange };
            types.AddObservationType(type);
            return type;
        }

        /// <summary>
        /// The reading goes into ValueInteger as a float, tagged with the type's id, code and
        /// category; the stored observation is returned so it can be passed to UpdateOTValue.
        /// </summary>
        private HisObservation Vital(ObservationType type, ObjectId patient, ObjectId visit, float value) =>
            observations.AddObservation(new HisObservation { PatientId = patient, VisitId = visit, OTId = type.Id, OTCode = type.OTCode, DataType = DataType.Number,
                ObservationCategory = type.Category, ValueInteger = value });

        [Fact]
        public void TreatmentPatientGroupRepository_takes_a_patient_under_follow_up_with_his_latest_vitals_and_finds_him_by_name()
        {
            var spo2 = AddType("SPO2", null);
            ObjectId binh = ObjectId.GenerateNewId(), other = ObjectId.GenerateNewId();
            // Stored before the patient is added, so Add can pick it up as the latest value of
            // that type.
            Vital(spo2, binh, ObjectId.GenerateNewId(), 95);

            var added = treatments.Add(new TreatmentPatientGroup { PatientId = binh, GroupId = group, FullName = "Trần Thị Bình", FullNameUnsign = "Tran Thi Binh" });
            treatments.Add(new TreatmentPatientGroup { PatientId = other, GroupId = group, FullName = "Lê Văn Cường", FullNameUnsign = "Le Van Cuong" });
            // OTValues comes back filled from the stored vitals, with the value as the string
            // "95".
            Assert.Equal(("SPO2", "95"), (added.OTValues.Single().Code, added.OTValues.Single().Value));
            Stack.WaitUntil(() => treatments.CheckPatientExist(binh) && treatments.CheckPatientExist(other), "treatment records not stored");

            // An upper-case, unaccented query matches only the first patient's unsigned name, so
            // one row comes back and total is 1.
            var found = treatments.SearchPatient("BINH", group, 0, 10, out long total);
            Assert.Equal(binh, Assert.Single(found).PatientId);
            Assert.Equal(1, total);

            // a newer reading replaces the patient's value of that type
            treatments.UpdateOTValue(treatments.GetById(binh), Vital(spo2, binh, ObjectId.GenerateNewId(), 92), spo2);
            // The new reading replaces the old one instead of adding an entry, so there is still a
            // single value.
            Assert.Equal("92", treatments.GetById(binh).OTValues.Single().Value);

            // Returns true for a stored patient, and afterwards that patient is no longer in the
            // reminder list, which leaves only the other one.
            Assert.True(treatments.UpdateStatusTreatmentPatientGroup(binh, true, 1, DateTime.Now));
            Assert.Equal(other, Assert.Single(treatments.GetListToReminder()).PatientId);
            Assert.False(treatments.UpdateStatusTreatmentPatientGroup(ObjectId.GenerateNewId(), true, 1, DateTime.Now));
        }

        [Fact]
        public void SOS_level_of_a_visit_is_the_highest_level_of_its_vital_signs_never_below_the_patients_minimum()
        {
            // 93 falls under the "<94" rule, which is level 3.
            var spo2 = AddType("SPO2", "1:>=96;2:94-95;3:<94");
            // 37 is below both thresholds, so this reading gives no level.
            var temperature = AddType("TEMP", "2:>=38;3:>=39");
            var patient = ObjectId.GenerateNewId();
            var visit = new Visit { Id = ObjectId.GenerateNewId(), PatientId = patient, GroupId = group };
            db.Visits.InsertOne(visit);
            // The record is inserted directly and linked to the visit by VisitId, which
            // UpdateSOSRangeByVisit looks up.
            db.TreatmentPatientGroups.InsertOne(new TreatmentPatientGroup { Id = ObjectId.GenerateNewId(), PatientId = patient, VisitId = visit.Id, GroupId = group });
            Vital(spo2, patient, visit.Id, 93);        // level 3
            Vital(temperature, patient, visit.Id, 37); // no level

            // The highest of level 3 and no level is 3, and the next line shows it was also
            // persisted.
            Assert.Equal(3, treatments.UpdateSOSRangeByVisit(patient, visit.Id).SOSRange);
            Assert.Equal(3, treatments.GetById(patient).SOSRange);

            treatments.SetMinSOSRange(treatments.GetById(patient), 4);
            // The minimum of 4 is above the vitals' level of 3, so the recomputed level is 4.
            Assert.Equal(4, treatments.UpdateSOSRangeByVisit(patient, visit.Id).SOSRange);
            // A visit with no treatment record gives null.
            Assert.Null(treatments.UpdateSOSRangeByVisit(patient, ObjectId.GenerateNewId()));
        }

        [Fact]
        public void ReceivingPatientCovid19Repository_takes_an_intake_with_its_first_record_and_filters_the_intakes_of_a_group()
        {
            var intake = new ReceivingPatientCovid19Repository(Settings, new UsersRepository(Settings));
            var member = new PatientFamilyMember { Id = ObjectId.GenerateNewId(), FullName = "Phạm Thu Hà" };
            db.PatientFamilyMembers.InsertOne(member);
            var dob = new DateTime(1985, 3, 4);
            // This intake has a group and Staus 0, and its FamilyMemberId links it to the member
            // inserted above.
            var ha = intake.Add(new ReceivingPatientCovid19 { Id = ObjectId.GenerateNewId(), FullName = "Phạm Thu Hà", FullNameUnsign = "Pham Thu Ha", DateOfBirth = dob, Phone = "0903",
                ProvinceId = "01", DistrictId = "001", WardId = "00001", GroupId = group, FamilyMemberId = member.Id, Staus = 0 });
            // This intake has no GroupId and has Staus 1.
            var noGroup = intake.Add(new ReceivingPatientCovid19 { Id = ObjectId.GenerateNewId(), FullName = "Đỗ Văn Nam", FullNameUnsign = "Do Van Nam", Staus = 1 });
            var first = intake.AddFirstRecordCovid19(new FirstRecordCovid19 { Id = ObjectId.GenerateNewId(), ReceivingPatientCovid19Id = ha.Id, SpO2 = 97, NhietDo = 37.5, Ho = 1 });
            // Also waits until adding the intake has set the family member's PatientStatus to 1.
            Stack.WaitUntil(() => intake.GetById(noGroup.Id) != null && intake.GetFirstRecordCovid19ById(first.Id) != null
                && db.PatientFamilyMembers.Find(m => m.Id == member.Id).First().PatientStatus == 1, "intake not stored");

            Assert.Equal(97, intake.GetFirstRecordCovid19ByReceivingPatientCovid19Id(ha.Id).SpO2);
            // Still finds the intake although the name has surrounding spaces and the birth date
            // is moved by nine hours.
            Assert.Equal(ha.Id, Assert.Single(intake.CheckExist(" Phạm Thu Hà ", dob.AddHours(9), "01", "001", "00001", "0903")).Id);

            // A lower-case, unaccented part of the name matches, and Status -1 does not exclude
            // the intake whose status is 0.
            Assert.Equal(ha.Id, Assert.Single(intake.GetByFilter(new ReceivingPatientCovid19Filter { FullName = "thu ha", Status = -1, GroupId = group, Take = 10 }, out long total)).Id);
            // the default COVID-19 group also holds intakes with no group
            Assert.Equal(noGroup.Id, Assert.Single(intake.GetByFilter(new ReceivingPatientCovid19Filter { Status = 1, GroupId = DefaultGroup, Take = 10 }, out total)).Id);

            Assert.True(intake.UpdateVerifiedStatus(ha.Id, true));
            Assert.False(intake.UpdateVerifiedStatus(ObjectId.GenerateNewId(), true));
            // No GroupId is given; since the database was dropped, only the two intakes exist, and
            // Verified 2 selects the one just verified while Verified 1 selects the other.
            Assert.Equal(ha.Id, Assert.Single(intake.GetByFilter(new ReceivingPatientCovid19Filter { Status = -1, Verified = 2, Take = 10 }, out total)).Id);
            Assert.Equal(noGroup.Id, Assert.Single(intake.GetByFilter(new ReceivingPatientCovid19Filter { Status = -1, Verified = 1, Take = 10 }, out total)).Id);
        }
    }
}
