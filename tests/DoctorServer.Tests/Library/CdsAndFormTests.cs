/*
 * Integration tests that run the CDS rule repository and the dynamic form repository against a
 * real MongoDB database named by Db, emptied before every test. Helpers build rules and forms with
 * fresh ObjectIds and store them through the repositories. The tests then check three things:
 * which stored items a given user or group gets back from the list queries, how a rule's criteria
 * are evaluated against a patient, and what saving, updating and formula storage leave in the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using DynamicExpresso;
using MongoDB.Bson;
using MongoDB.Driver;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Clinical decision support rules and dynamic forms.</summary>
    [Collection("stack")]
    public class CdsAndFormTests
    {
        /// <summary>
        /// Database name used both by Settings and by the constructor's drop. The other test
        /// classes shown use other names, so their data does not mix with this class's data.
        /// </summary>
        private const string Db = "CdsForms";
        /// <summary>
        /// Static, so it is built once for the class and shared by every test instance.
        /// </summary>
        private static readonly Microsoft.Extensions.Options.IOptions<AppSettings> Settings = Stack.Settings(Db);
        private readonly CDSRuleRepository rules = new CDSRuleRepository(Settings);
        /// <summary>
        /// The form repository is given a GroupMemberRepository on the same database. The last test
        /// relies on it to find the groups a doctor belongs to.
        /// </summary>
        private readonly DPFormRepository forms = new DPFormRepository(Settings, new GroupMemberRepository(Settings));
        /// <summary>
        /// xUnit creates a new instance for each test, so these ids are fresh every time. The test
        /// acts as user `me` inside `group`, and `other` is the creator of rules and forms that
        /// `me` does not own.
        /// </summary>
        private readonly ObjectId group = ObjectId.GenerateNewId(), me = ObjectId.GenerateNewId(), other = ObjectId.GenerateNewId();

        /// <summary>
        /// xUnit runs the constructor before each test, so every test starts from an empty
        /// database. The Stack parameter is the fixture injected by the "stack" collection.
        /// </summary>
        public CdsAndFormTests(Stack stack) => new MongoClient(Stack.Mongo).DropDatabase(Db);

        /// <summary>
        /// Builds a rule with one reminder action whose title is "alert " followed by the name,
        /// stores it, and returns it so tests can compare ids. A null groups argument becomes an
        /// empty list. Example: AddRule("mine", ...) stores an action titled "alert mine".
        /// </summary>
        private CDSRule AddRule(string name, PrivacyUse privacy, ObjectId creator, List<ObjectId> groups, bool active, params Criteria[] criterias)
        {
            var rule = new CDSRule { Id = ObjectId.GenerateNewId(), Name = name, PrivacyUse = privacy, CreatorId = creator, GroupIds = groups ?? new List<ObjectId>(), Status = active,
                Criterias = criterias.ToList(), Actions = new List<CSDRuleReminderSample> { new CSDRuleReminderSample { Title = "alert " + name } } };
            rules.Add(rule);
            return rule;
        }

        /// <summary>
        /// Builds one criterion read from the patient. The join defaults to AND and the data type
        /// to Number. The parameter is a camel-case patient field name such as "dOB".
        /// </summary>
        private static Criteria Patient(string parameter, Operator op, string value, LogicalOperator join = LogicalOperator.AND, DataType type = DataType.Number) =>
            new Criteria { ParameterSource = "Patient", Parameter = parameter, Operator = op, ParameterValue = value, LogicalOperator = join, DataType = type };

        [Fact]
        public void CDSRuleRepository_lists_own_private_group_shared_and_system_rules_and_edits_a_stored_rule()
        {
            // The six rules cover: an active system rule, one shared with `group`, one shared with
            // an unrelated group, my private rule, another user's private rule, and an inactive
            // system rule.
            var system = AddRule("system", PrivacyUse.System, other, null, true);
            var shared = AddRule("shared", PrivacyUse.Group, other, new List<ObjectId> { group }, true);
            AddRule("elsewhere", PrivacyUse.Group, other, new List<ObjectId> { ObjectId.GenerateNewId() }, true);
            var mine = AddRule("mine", PrivacyUse.OnlyMe, me, null, true);
            AddRule("theirs", PrivacyUse.OnlyMe, other, null, true);
            AddRule("inactive", PrivacyUse.System, other, null, false);

            // With the last flag false, the user sees only three rules: their own OnlyMe rule, the
            // Group rule shared with their group, and the active System rule. The total equals
            // that count.
            var visible = rules.GetList("", 1, 0, 100, out long total, me, group, false);
            Assert.Equal(new[] { mine.Id, shared.Id, system.Id }.OrderBy(i => i), visible.Select(r => r.Id).OrderBy(i => i));
            Assert.Equal(3, total);
            // Setting the last flag to true widens the result to five of the six stored rules.
            Assert.Equal(5, rules.GetList("", 1, 0, 100, out total, me, group, true).Count);
            // The name search ignores case, so "SHAR" finds only the rule named "shared".
            Assert.Equal(shared.Id, Assert.Single(rules.GetList("SHAR", -1, 0, 100, out total, me, group, false)).Id);

            mine.Name = "renamed";
            Assert.True(rules.Edit(mine));
            Assert.Equal("renamed", rules.GetById(mine.Id).Name);
            // Edit returns false when no stored rule has the given id.
            Assert.False(rules.Edit(new CDSRule { Id = ObjectId.GenerateNewId(), Name = "unknown" }));
        }

        [Fact]
        public void UseCDSRule_evaluates_each_active_rule_with_AND_and_OR_against_the_patient()
        {
            // a man of 40 named Nguyen Van An
            var patient = new Patient { Id = ObjectId.GenerateNewId(), FullName = "Nguyen Van An", Sex = Sex.Male, DOB = new DateTime(DateTime.Now.Year - 40, 6, 1), PhoneNo = "0901", Code = "BN1" };
            // For a 40-year-old man (39 before June), this rule holds: "1" matches Sex.Male, and
            // 40 > 30.
            AddRule("male over 30", PrivacyUse.System, other, null, true,
                Patient("sex", Operator.Equal, "1", type: DataType.SingleChoice), Patient("dOB", Operator.Greater, "30", type: DataType.Date));
            // Fails because the age is below 50, even though the sex matches.
            AddRule("male over 50", PrivacyUse.System, other, null, true,
                Patient("sex", Operator.Equal, "1"), Patient("dOB", Operator.Greater, "50", type: DataType.Date));
            // Holds only through its OR branch: the age is under 50, but the full name contains
            // "Nguyen".
            AddRule("over 50 or Nguyen", PrivacyUse.System, other, null, true,
                Patient("dOB", Operator.GreaterAEqual, "50", type: DataType.Date), Patient("fullName", Operator.Contain, "Nguyen", LogicalOperator.OR));
            // Fails on both branches: the sex is not 0 and the phone is "0901".
            AddRule("female or phone 0902", PrivacyUse.System, other, null, true,
                Patient("sex", Operator.Equal, "0"), Patient("phoneNo", Operator.Equal, "0902", LogicalOperator.OR));
            AddRule("inactive", PrivacyUse.System, other, null, false, Patient("sex", Operator.Equal, "1"));

            // A fresh DynamicExpresso Interpreter is passed in along with the patient, visit and
            // user. The method returns the rules whose criteria hold, and the inactive rule is not
            // among them.
            var used = rules.UseCDSRule(patient, new Visit { PatientId = patient.Id, GroupId = group }, new User { Id = me }, new Interpreter());

            Assert.Equal(new[] { "male over 30", "over 50 or Nguyen" }, used.Select(r => r.Name).OrderBy(n => n));
            // the alert text names each criterion by its field, a list value by its display text
            var fields = new List<CommonInfo> { new CommonInfo { DefaultField = "dOB", Title = "Tuổi" },
                new CommonInfo { DefaultField = "sex", Title = "Giới tính", DataSource = new List<ControlSource> { new ControlSource { Text = "Nữ", ValueNumber = 0 }, new ControlSource { Text = "Nam", ValueNumber = 1 } } } };
            // The message is the action title, then each criterion in parentheses as field title,
            // operator name and value, joined by "AND", and it ends with "<br/>". For the sex
            // field the stored value 1 is replaced by the display text of the ControlSource whose
            // ValueNumber is 1.
            Assert.Equal("alert male over 30 (Giới tính Equal Nam AND Tuổi Greater 30)<br/>", rules.CDSRule2Message(used.Where(r => r.Name == "male over 30").ToList(), fields));

            // a patient with no phone and no birth date meets neither criterion
            AddRule("phone has 09", PrivacyUse.System, other, null, true, Patient("phoneNo", Operator.Contain, "09"));
            // With no phone and no DOB, the "phone has 09" rule and both age criteria fail. Only
            // the name branch of "over 50 or Nguyen" still holds.
            var unknown = new Patient { Id = ObjectId.GenerateNewId(), FullName = "Nguyen Van Ba", Sex = Sex.Male, Code = "BN2" };
            Assert.Equal("over 50 or Nguyen", Assert.Single(rules.UseCDSRule(unknown, new Visit { PatientId = unknown.Id, GroupId = group }, new User { Id = me }, new Interpreter())).Name);
        }

        /// <summary>
        /// Name and UnsignName get the same text, and the creator is always `other`. RangeSharing
        /// decides who may list the form, and `deleted` sets IsDeleted.
        /// </summary>
        private DPForm Form(string name, ObjectId groupId, PrivacyPolicy sharing, bool deleted = false) =>
            new DPForm { Id = ObjectId.GenerateNewId(), Name = name, UnsignName = name, GroupId = groupId, CreatorId = other, RangeSharing = sharing, IsDeleted = deleted };

        /// <summary>
        /// An element belongs to a form only through FormId.
        /// </summary>
        private FormElement Element(DPForm form, string code) => new FormElement { Id = ObjectId.GenerateNewId(), FormId = form.Id, Code = code };

        [Fact]
        public void DPFormRepository_stores_forms_with_elements_and_formulas_and_lists_what_a_group_may_use()
        {
            // Four forms are stored: one for my group (MyGroup), one for another group shared with
            // all doctors, another group's private form, and a deleted form of my group.
            var mine = Form("Phiếu khám", group, PrivacyPolicy.MyGroup);
            var forAllDoctors = Form("Sàng lọc", ObjectId.GenerateNewId(), PrivacyPolicy.AllDoctor);
            var private1 = Form("Riêng", ObjectId.GenerateNewId(), PrivacyPolicy.OnlyMe);
            var deleted = Form("Đã xóa", group, PrivacyPolicy.MyGroup, true);
            Assert.True(forms.SaveForm(mine, new List<FormElement> { Element(mine, "pulse"), Element(mine, "spo2") }));
            foreach (var f in new[] { forAllDoctors, private1, deleted }) forms.SaveForm(f, new List<FormElement>());

            // My group gets its own form and the AllDoctor form. The deleted form and the other
            // group's private form are left out, and the total matches.
            var listed = forms.GetListDPFormForGroup("", group, 10, 1, out long total);
            Assert.Equal(new[] { forAllDoctors.Id, mine.Id }.OrderBy(i => i), listed.Select(f => f.Id).OrderBy(i => i));
            Assert.Equal(2, total);
            // Searching for "khám" narrows the result to my group's form.
            Assert.Equal(mine.Id, Assert.Single(forms.GetListDPFormForGroup("khám", group, 10, 1, out total)).Id);

            mine.Name = "Phiếu khám mới";
            // UpdateForm replaces the element list with the single "temperature" element.
            Assert.True(forms.UpdateForm(mine, new List<FormElement> { Element(mine, "temperature") }));
            Assert.Equal("Phiếu khám mới", forms.GetById(mine.Id).Name);
            var elements = new DatabaseContext(Settings).FormElements.Find(e => e.FormId == mine.Id).ToList();
            Assert.Equal(new[] { "temperature" }, elements.Where(e => !e.IsDelete).Select(e => e.Code));
            // The two earlier elements stay in the collection, marked IsDelete and given a
            // DeleteAt time, so the update flags them rather than removing them.
            Assert.Equal(2, elements.Count(e => e.IsDelete && e.DeleteAt != null));

            var bmi = new Formula { Name = "BMI", Script = "w / (h * h)", Variables = new List<FormulaVariable> { new FormulaVariable { Name = "w" }, new FormulaVariable { Name = "h" } } };
            // The first save returns a newly generated id.
            var id = forms.SaveFormula(bmi);
            Assert.NotEqual(ObjectId.Empty, id);
            bmi.Script = "w / h / h";
            // Saving the same object again returns the same id, so the second call updates the
            // formula instead of adding one.
            Assert.Equal(id, forms.SaveFormula(bmi));
            // Unknown ids in the list are skipped, and the stored script is the updated one.
            Assert.Equal("w / h / h", Assert.Single(forms.GetFormulaByIds(new List<ObjectId> { id, ObjectId.GenerateNewId() })).Script);
            Assert.Null(forms.GetForm(ObjectId.GenerateNewId()));
            // Called with a fresh id as its third argument, the editable-form list comes back
            // empty.
            Assert.Empty(forms.GetListEditableDPForm("", group, ObjectId.GenerateNewId(), 10, 1, out total));
        }

        [Fact]
        public void Forms_of_a_doctor_without_a_group_come_from_the_groups_he_is_member_of()
        {
            // The membership is written straight into the collection, which makes `me` an admin of
            // `group`.
            new DatabaseContext(Settings).GroupMembers.InsertOne(new GroupMember { GroupId = group, UserId = me, RoleType = RoleType.ADMIN });
            var ofHisGroup = Form("Nhóm", group, PrivacyPolicy.MyGroup);
            var ofOtherGroup = Form("Khác", ObjectId.GenerateNewId(), PrivacyPolicy.MyGroup);
            forms.SaveForm(ofHisGroup, new List<FormElement>());
            forms.SaveForm(ofOtherGroup, new List<FormElement>());

            // The group argument is ObjectId.Empty. The forms therefore come from the groups `me`
            // is a member of, so the other group's MyGroup form is not returned.
            var found = forms.GetListByROSCate(me, ObjectId.Empty, null, ObjectId.Empty, 0, 10);

            Assert.Equal(ofHisGroup.Id, Assert.Single(found).Id);
        }
    }
}
