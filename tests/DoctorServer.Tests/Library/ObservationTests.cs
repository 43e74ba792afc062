/*
 * Integration tests for observation readings, the observation-type catalogue and its group links,
 * rating a reading against ranges, and the ROS and ROS category repositories. They all run against
 * MongoDB database "Observations", which is dropped before each test. The repositories form a
 * chain: the type repository uses the group-link repository, and the reading repository uses the
 * type repository. Several results therefore combine data written through different repositories,
 * such as units filled in from types, or readings renamed when their type is edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Observations: readings per visit, the type catalogue, its group links, range properties and ROS.</summary>
    [Collection("stack")]
    public class ObservationTests
    {
        /// <summary>
        /// Database name used by Settings and by the drop in the constructor.
        /// </summary>
        private const string Db = "Observations";
        private static readonly Microsoft.Extensions.Options.IOptions<AppSettings> Settings = Stack.Settings(Db);
        /// <summary>
        /// Shared with the type repository, so links written here are seen by its role-based
        /// listing.
        /// </summary>
        private readonly OTGroupRepository otGroups = new OTGroupRepository(Settings);
        private readonly ObservationTypeRepository types;
        private readonly ObservationRepository observations;

        public ObservationTests(Stack stack)
        {
            new MongoClient(Stack.Mongo).DropDatabase(Db);
            // Built only after the drop and in chain order, because each repository takes the one
            // created before it.
            types = new ObservationTypeRepository(Settings, otGroups);
            observations = new ObservationRepository(Settings, types);
        }

        /// <summary>
        /// Stores a type whose OTCode is the upper-cased name and whose unit is "u-" plus the name.
        /// For example, "pulse" gives OTCode "PULSE" and unit "u-pulse". Tests use these derived
        /// values to see what is copied onto readings.
        /// </summary>
        private ObservationType AddType(string name, PrivacyUse privacy, ObjectId creator, DataType dataType = DataType.Number)
        {
            var type = new ObservationType { Id = ObjectId.GenerateNewId(), Name = name, OTCode = name.ToUpper(), Unit = "u-" + name, Category = ObservationCategory.vital_signs,
                DataType = dataType, PrivacyUse = privacy, CreatorId = creator };
            types.AddObservationType(type);
            return type;
        }

        [Fact]
        public void ObservationRepository_stores_vital_signs_per_visit_and_finds_them_by_visit_type_and_device_reference()
        {
            var patient = ObjectId.GenerateNewId();
            var pulse = AddType("pulse", PrivacyUse.System, ObjectId.Empty);
            var spo2 = AddType("spo2", PrivacyUse.System, ObjectId.Empty);
            ObjectId visit1 = ObjectId.GenerateNewId(), visit2 = ObjectId.GenerateNewId();
            observations.SaveObservation(new HisObservation { PatientId = patient, VisitId = visit1, OTId = pulse.Id, OTCode = "PULSE", DataType = DataType.Number, ValueInteger = 80 });
            observations.SaveObservation(new HisObservation { PatientId = patient, VisitId = visit2, OTId = pulse.Id, OTCode = "PULSE", DataType = DataType.Number, ValueInteger = 95 });
            // The only reading given an ObservationCategory and a device reference: ReferenceID
            // "dev-1" from ReferenceSystem "oximeter".
            var fromDevice = observations.SaveObservation(new HisObservation { PatientId = patient, VisitId = visit2, OTId = spo2.Id, OTCode = "SPO2", DataType = DataType.Number, ValueInteger = 97,
                ObservationCategory = ObservationCategory.vital_signs, ReferenceID = "dev-1", ReferenceSystem = "oximeter" });

            // Filters by visit and by the list of type ids, which leaves the 80 reading of visit1.
            Assert.Equal(80, Assert.Single(observations.GetObservationsByVisitId(visit1, new List<ObjectId> { pulse.Id })).ValueInteger);
            var read = observations.GetListObservationByVisitId(visit2);
            // None of the stored readings had a unit set, so the units returned here are filled in
            // from their types.
            Assert.Equal(new[] { "u-pulse", "u-spo2" }, read.Select(o => o.Unit).OrderBy(u => u));
            // The first element is the 95 reading, the later of the two pulse readings for this
            // patient.
            Assert.Equal(95, observations.GetObservationsMostRecent(patient, new List<ObjectId> { pulse.Id })[0].ValueInteger);
            // Only the spo2 reading carries the vital_signs category, so the pulse readings of the
            // same visits are not returned.
            Assert.Equal(fromDevice.Id, Assert.Single(observations.GetObservationOfVisits(new List<ObjectId> { visit1, visit2 }, (int)ObservationCategory.vital_signs)).Id);
            Assert.Equal(fromDevice.Id, observations.CheckExistByReferenceCode("dev-1", "oximeter").Id);
            // The lookup needs both ReferenceID and ReferenceSystem to match. The same ID under
            // another system finds nothing.
            Assert.Null(observations.CheckExistByReferenceCode("dev-1", "other"));
            // an update of an id that is not stored writes nothing
            Assert.Null(observations.SaveObservation(new HisObservation { Id = ObjectId.GenerateNewId(), VisitId = visit1 }));
            // visit2 still holds exactly its two readings.
            Assert.Equal(2, observations.AllObservationByVisitId(visit2).Count);
        }

        [Theory]
        [InlineData(DataType.Number, "72.5", 72.5f)]
        [InlineData(DataType.Number, "> 5", ">5")]
        [InlineData(DataType.Boolean, "True", true)]
        [InlineData(DataType.PositiveNegative, "false", false)]
        [InlineData(DataType.String, "ho khan", "ho khan")]
        public void Observation_value_is_read_and_written_by_its_data_type(DataType dataType, string text, object expected)
        {
            // SetValue parses the text according to the data type. Examples: "72.5" becomes the
            // float 72.5, and the range text "> 5" reads back as ">5" without the space.
            var parsed = observations.SetValue(new HisObservation { DataType = dataType }, text);
            // DataType is set again on the returned object so that GetValue reads it back by the
            // same type.
            parsed.DataType = dataType;
            Assert.Equal(expected, observations.GetValue(parsed));
        }

        [Fact]
        public void Observation_number_that_is_neither_a_value_nor_a_range_is_refused_not_stored_empty() =>
            Assert.Throws<FormatException>(() => observations.SetValue(new HisObservation { DataType = DataType.Number }, "cao"));

        [Theory]
        [InlineData(Sex.Male, 16f, 0)]    // male range 13-17
        [InlineData(Sex.Female, 16f, 1)]  // female range 12-15
        [InlineData(Sex.Female, 11f, -1)]
        public void Reading_is_rated_against_the_range_of_the_patients_sex_from_the_range_properties(Sex sex, float value, int expected)
        {
            ObjectId male = ObjectId.GenerateNewId(), female = ObjectId.GenerateNewId();
            // Two Gender range properties are written straight into the collection and then read
            // back through the repository.
            new DatabaseContext(Settings).OTRangeProperties.InsertMany(new[]
            {
                new OTRangeProperty { Id = male, Type = OTRangePropertyType.Gender, PropertyCode = "248153007", PropertyName = "Nam" },
                new OTRangeProperty { Id = female, Type = OTRangePropertyType.Gender, PropertyCode = "248152002", PropertyName = "Nữ" },
            });
            // The type has one range per sex, linked through the property ids: 13-17 for the male
            // property and 12-15 for the female one.
            var type = new ObservationType { DataType = DataType.Number, ExtraRanges = new List<ExtraRange>
            {
                new ExtraRange { OTRangePropertyIds = new List<ObjectId> { male }, MinValue = 13, MaxValue = 17 },
                new ExtraRange { OTRangePropertyIds = new List<ObjectId> { female }, MinValue = 12, MaxValue = 15 },
            } };
            var properties = new OTRangePropertyRepository(Settings).GetList();
            var patient = new Patient { Sex = sex, DOB = DateTime.Now.AddYears(-30) };

            // The rating is -1 below the chosen range, 0 inside it and 1 above it, as the cases
            // show. Example: a female reading of 16 against 12-15 gives 1, and 11 gives -1. The
            // out values give the bounds of the chosen range, for instance max 17 for a male.
            var rating = observations.GetRangeType(type, value, patient, new HisObservation(), properties, out var min, out var max);

            Assert.Equal(expected, rating);
            Assert.Equal(sex == Sex.Male ? 17m : 15m, max);
        }

        [Theory]
        [InlineData(true, 16f, 0)]  // child range 10-20, not the adult 12-15
        [InlineData(false, 25f, 1)] // child range up to 20
        public void Reading_is_rated_against_the_age_band_the_patient_is_in_today_with_one_or_both_bounds(bool bothBounds, float value, int expected)
        {
            // Two age bands: from 18 up, and below 18. When bothBounds is false, each band has
            // only a maximum.
            var type = new ObservationType { DataType = DataType.Number, ExtraRanges = new List<ExtraRange>
            {
                new ExtraRange { MinAge = 18, MinValue = bothBounds ? 12 : null, MaxValue = 15 },
                new ExtraRange { MaxAge = 18, MinValue = bothBounds ? 10 : null, MaxValue = 20 },
            } };
            // Eighteen tomorrow, so seventeen today.
            var patient = new Patient { Sex = Sex.Male, DOB = DateTime.Today.AddDays(1).AddYears(-18) };

            // With both bounds, 16 lies inside the child range 10-20 and rates 0, where the adult
            // range 12-15 would give 1. With only a maximum, 25 is above 20 and rates 1.
            Assert.Equal(expected, observations.GetRangeType(type, value, patient, new HisObservation(), new List<OTRangeProperty>(), out _, out var max));
            Assert.Equal(20m, max);
            // Rating leaves the type's own list of ranges unchanged.
            Assert.Equal(2, type.ExtraRanges.Count);
        }

        [Fact]
        public void ObservationTypeRepository_offers_system_linked_group_and_own_private_types_and_an_edit_renames_every_reading()
        {
            ObjectId group = ObjectId.GenerateNewId(), me = ObjectId.GenerateNewId(), other = ObjectId.GenerateNewId();
            // Five types are stored: a System type, a Group type that will be linked to `group`,
            // an unlinked Group type, my private type and another user's private type.
            var system = AddType("temperature", PrivacyUse.System, other);
            var linked = AddType("glucose", PrivacyUse.Group, other);
            AddType("unlinked", PrivacyUse.Group, other);
            var mine = AddType("mine", PrivacyUse.OnlyMe, me);
            AddType("theirs", PrivacyUse.OnlyMe, other);
            // Links only the glucose type to `group`.
            otGroups.UpdateListGroupOfOT(new List<ObjectId> { group }, linked.Id);

            // For group and user `me`, the role-based list returns the system type, the linked
            // group type and my own private type.
            var offered = types.GetObservationTypesByRole(group, me, "", ObjectId.Empty, "", "", -1, 0);
            Assert.Equal(new[] { linked.Id, mine.Id, system.Id }.OrderBy(i => i), offered.Select(t => t.Id).OrderBy(i => i));
            // The name filter is the third text argument. "temperature" matches only the system
            // type.
            Assert.Equal(system.Id, Assert.Single(types.GetObservationTypes("", ObjectId.Empty, "temperature", "", -1, 0)).Id);

            var visit = ObjectId.GenerateNewId();
            // Both readings copy the type's current name and code.
            observations.AddListObservation(new List<HisObservation>
            {
                new HisObservation { VisitId = visit, OTId = system.Id, Name = "temperature", OTCode = "TEMPERATURE" },
                new HisObservation { VisitId = visit, OTId = system.Id, Name = "temperature", OTCode = "TEMPERATURE" },
            });
            system.Name = "body temperature";
            system.OTCode = "8310-5";
            // Editing the type also rewrites Name and OTCode on every stored reading with that
            // OTId, as the next assertion checks for both readings.
            Assert.True(types.EditObservationType(system));
            Assert.All(observations.AllObservationByVisitId(visit), o => Assert.Equal(("body temperature", "8310-5"), (o.Name, o.OTCode)));
            Assert.Equal("body temperature", types.GetObservationTypeById(system.Id).Name);
            // RemoveObservationType returns false for an id that was never stored and true for a
            // stored type.
            Assert.False(types.RemoveObservationType(ObjectId.GenerateNewId()));
            Assert.True(types.RemoveObservationType(system.Id));
        }

        [Fact]
        public void OTGroupRepository_makes_the_given_groups_the_exact_links_of_a_type()
        {
            ObjectId ot = ObjectId.GenerateNewId(), a = ObjectId.GenerateNewId(), b = ObjectId.GenerateNewId(), c = ObjectId.GenerateNewId();
            otGroups.UpdateListGroupOfOT(new List<ObjectId> { a, b }, ot);
            // The second call replaces the link set, so it must both drop a and add c, and it
            // returns true.
            Assert.True(otGroups.UpdateListGroupOfOT(new List<ObjectId> { b, c }, ot));

            // After the second call, exactly b and c are linked.
            Assert.Equal(new[] { b, c }.OrderBy(i => i), otGroups.getListGroup(ot).Select(l => l.GroupId).OrderBy(i => i));
            // a is no longer linked to any type.
            Assert.Empty(otGroups.getListObservationType(a));
            Assert.Equal(ot, Assert.Single(otGroups.getListObservationType(c)).ObservationTypeId);
        }

        [Fact]
        public void ROSRepository_adds_renames_and_removes_a_review_of_systems()
        {
            var ros = new ROSRepository(Settings);
            var item = new ROS { Id = ObjectId.GenerateNewId(), ROSName = "Tim mạch", Order = 1 };
            ros.AddROS(item);
            // Each write is checked through Stack.WaitUntil with a condition on the read-back and
            // a message, rather than by a single immediate assertion.
            Stack.WaitUntil(() => ros.GetROSById(item.Id) != null, "ROS not stored");
            // The update object carries only the Id and the new name.
            ros.UpdateROS(new ROS { Id = item.Id, ROSName = "Tuần hoàn" });
            Stack.WaitUntil(() => ros.GetROSById(item.Id).ROSName == "Tuần hoàn", "ROS not renamed");
            Assert.Null(ros.GetROSById(ObjectId.GenerateNewId()));
            ros.RemoveROS(item.Id);
            // The database was dropped before the test, so a count of zero means the one stored
            // item is gone.
            Stack.WaitUntil(() => ros.GetAll().Count == 0, "ROS not removed");
        }

        [Fact]
        public void ROSCategoryRepository_lists_the_active_categories_of_a_ROS_in_their_order()
        {
            var categories = new ROSCategoryRepository(Settings);
            ObjectId ros = ObjectId.GenerateNewId();
            // The pairs give Order and IsDisabled. An Order of -1 is stored as null, and the
            // category with Order 0 is disabled.
            var items = new[] { (2, false), (-1, false), (1, false), (0, true) }.Select(x => new ROSCategory
                { Id = ObjectId.GenerateNewId(), ROSId = ros, Name = "c" + x.Item1, Order = x.Item1 < 0 ? null : x.Item1, IsDisabled = x.Item2 }).ToList();
            items.ForEach(categories.AddROSCategory);
            // A fifth category with Order 0 belongs to a different ROS, so it must not appear for
            // `ros`.
            items.Add(new ROSCategory { Id = ObjectId.GenerateNewId(), ROSId = ObjectId.GenerateNewId(), Name = "other", Order = 0 });
            categories.AddROSCategory(items[4]);
            Stack.WaitUntil(() => categories.GetAll().Count == 5, "categories not stored");

            // The result holds the enabled categories of this ROS sorted by Order, with the
            // null-order one last: c1, c2, c-1. The disabled c0 and the other ROS's category are
            // excluded.
            Assert.Equal(new[] { "c1", "c2", "c-1" }, categories.GetByRosId(ros).Select(c => c.Name));
            // Renames items[0], which is c2, keeping Order 2. The task's Result is true.
            Assert.True(categories.UpdateROSCategory(items[0].Id, new ROSCategory { Name = "renamed", ROSId = ros, Order = 2 }).Result);
            Assert.Equal("renamed", categories.GetById(items[0].Id).Name);
            // Deleting an unknown id yields false.
            Assert.False(categories.DeleteROSCategory(ObjectId.GenerateNewId()).Result);
            // Deletes items[2], which is c1.
            Assert.True(categories.DeleteROSCategory(items[2].Id).Result);
            // After the deletion only the renamed category and c-1 remain, in the same order.
            Assert.Equal(new[] { "renamed", "c-1" }, categories.GetByRosId(ros).Select(c => c.Name));
        }
    }
}
