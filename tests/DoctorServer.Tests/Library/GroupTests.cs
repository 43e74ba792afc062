/*
 * Drives clinic groups, membership, menu folders, roles, invitations and data access groups
 * through their repositories over a database named "Groups". This database is not dropped, so
 * every name carries a tag unique to the test instance, and searches include that tag to see only
 * the current test's data. NewUser and NewGroup create fresh documents through the repositories.
 * Members are then added with AddGroupMember, and the role given there decides what the menu tree,
 * the admin rules and the role filters return. Results of types the tests do not name are read by
 * reflection through Prop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DoctorServer.Controllers.Interface;
using DoctorServer.Controllers.Repository;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using Xunit;

namespace DoctorServer.Tests.Library
{
    /// <summary>Clinics and membership, through the repositories as the web side creates them.</summary>
    [Collection("stack")]
    public class GroupTests
    {
        private static readonly Microsoft.Extensions.Options.IOptions<Controllers.AppSettings> Settings = Stack.Settings("Groups");
        /// <summary>
        /// The repositories are built from the same settings, so each one reads what another wrote.
        /// </summary>
        private readonly GroupRepository groups = new GroupRepository(Settings);
        private readonly GroupMemberRepository members = new GroupMemberRepository(Settings);
        /// <summary>
        /// Also used to read back CurrentGroupId and the regenerated UserType list.
        /// </summary>
        private readonly UsersRepository users = new UsersRepository(Settings);
        // Names are unique per run: the MongoDB stand-in keeps data between runs.
        private readonly string tag = ObjectId.GenerateNewId().ToString();

        /// <summary>
        /// The Stack parameter is not used in the body.
        /// </summary>
        public GroupTests(Stack stack) { }

        /// <summary>
        /// The username is made unique from a fresh id, so repeated runs never clash on it.
        /// </summary>
        private ObjectId NewUser(string fullName)
        {
            var user = new User { Id = ObjectId.GenerateNewId(), Username = "u" + ObjectId.GenerateNewId(), FullName = fullName };
            users.AddUser(user);
            return user.Id;
        }

        /// <summary>A property of the anonymous objects the repositories return (internal to their assembly).</summary>
        internal static object Prop(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        /// <summary>
        /// Passing ObjectId.Empty as the id creates a group, and the new id comes back through ref
        /// id. The name gets the tag suffix.
        /// </summary>
        private ObjectId NewGroup(string name)
        {
            var id = ObjectId.Empty;
            // The assert fails the test at once if a tagged name clashes.
            Assert.True(groups.SaveGroup(ObjectId.Empty, name + " " + tag, "", "", ObjectId.GenerateNewId(), null, false, false, false, false, ref id));
            return id;
        }

        [Fact]
        public void GroupRepository_creates_groups_and_refuses_a_name_taken_by_an_open_group()
        {
            var ward = NewGroup("Ward");
            var clinic = NewGroup("Clinic");
            Assert.Equal("Ward " + tag, groups.GetById(ward).Name);

            var id = ObjectId.Empty;
            // The name clash check ignores case: "WARD" collides with the open "Ward" group.
            Assert.False(groups.SaveGroup(ObjectId.Empty, "WARD " + tag, "", "", ObjectId.Empty, null, false, false, false, false, ref id));
            // Sorted on both sides because the list order is not under test.
            Assert.Equal(new[] { clinic, ward }.OrderBy(x => x), groups.GetList(tag, false).Select(g => g.Id).OrderBy(x => x));
            Assert.Equal(new[] { clinic }, groups.GetList("clinic " + tag, true).Select(g => g.Id));

            // A closed group is not listed and no longer blocks its name; an update to a taken name is refused.
            groups.ToggleCloseGroup(new Group { Id = ward }, -1);
            Assert.Equal(new[] { clinic }, groups.GetList(tag, false).Select(g => g.Id));
            // Its name is free again, so a new open "Ward" group is created.
            Assert.True(groups.SaveGroup(ObjectId.Empty, "Ward " + tag, "", "", ObjectId.Empty, null, false, false, false, false, ref id));
            // Renaming the clinic to the lower-case name clashes with the new open Ward group.
            Assert.False(groups.SaveGroup(clinic, "ward " + tag, "", "", ObjectId.Empty, null, false, false, false, false, ref id));
            Assert.Null(groups.GetById(ObjectId.GenerateNewId()));
        }

        [Fact]
        public async Task Menu_tree_nests_folders_shows_aliases_and_keeps_loose_groups_at_the_root()
        {
            var doctor = NewUser("Doctor Tree");
            ObjectId a = NewGroup("A"), b = NewGroup("B"), c = NewGroup("C");
            // The doctor owns all three groups, so each of them can show in his menu.
            foreach (var g in new[] { a, b, c }) members.AddGroupMember(doctor, doctor, g, RoleType.GroupOwner);
            // An alias is stored per doctor and group. The next call differs only in case and is
            // refused as a duplicate.
            Assert.True(groups.SettingGroup(a, doctor, ObjectId.Empty, "My A"));
            Assert.False(groups.SettingGroup(a, doctor, ObjectId.Empty, "my a"));

            var parent = new GroupCategory { Id = ObjectId.GenerateNewId(), Name = "Parent", DoctorId = doctor, ChildrenIds = new List<ObjectId>(), GroupIds = new List<ObjectId>() };
            var child = new GroupCategory { Id = ObjectId.GenerateNewId(), Name = "Child", DoctorId = doctor, ChildrenIds = new List<ObjectId>(), GroupIds = new List<ObjectId>() };
            await groups.SaveGroupCategory(parent);
            await groups.SaveGroupCategory(child);
            // Giving the child a parent files it under that parent.
            Assert.True(await groups.UpdateGroupCategory(new GroupCategory { Id = child.Id, ParentId = parent.Id }));
            // Group A goes into the child folder and group B into the parent.
            await groups.UpdateGroupCategory(a, child.Id);
            await groups.UpdateGroupCategory(b, parent.Id);
            Assert.Equal(child.Id, groups.GetGroupCategoryId(doctor, a).Id);

            // The expected tree lists the folder before the loose group C, and C sits at the root
            // because it is in no folder.
            var tree = groups.GetListMenuCategory(doctor, false, "M");
            Assert.Equal(new[] { "Parent", "C " + tag }, tree.Select(n => n.text));
            Assert.Equal(new[] { "Child", "B " + tag }, tree[0].children.Select(n => n.text));
            // Group A shows under its alias "My A" rather than its name.
            Assert.Equal(new[] { "My A" }, tree[0].children[0].children.Select(n => n.text));
            Assert.True(tree[1].isLeaf);
            // A group leaf carries the member's role as an int.
            Assert.Equal((int)RoleType.GroupOwner, tree[1].role);

            // Deleting the child folder moves its groups up into the parent.
            Assert.True(await groups.DeleteGroupCategory(child.Id));
            tree = groups.GetListMenuCategory(doctor, false, "M");
            // The child's group, A, is now listed directly under the parent next to B.
            Assert.Equal(new[] { "My A", "B " + tag }.OrderBy(x => x), tree[0].children.Select(n => n.text).OrderBy(x => x));

            // Deleting a top-level folder makes its subfolders top-level.
            var sub = new GroupCategory { Id = ObjectId.GenerateNewId(), Name = "Sub", DoctorId = doctor, ChildrenIds = new List<ObjectId>(), GroupIds = new List<ObjectId>() };
            await groups.SaveGroupCategory(sub);
            Assert.True(await groups.UpdateGroupCategory(new GroupCategory { Id = sub.Id, ParentId = parent.Id }));
            Assert.True(await groups.DeleteGroupCategory(parent.Id));
            // Sub survives as a root node and is still a folder (not a leaf).
            Assert.Contains(groups.GetListMenuCategory(doctor, false, "M"), n => n.text == "Sub" && !n.isLeaf);
        }

        [Fact]
        public void Owner_change_and_admin_rules_follow_the_current_role()
        {
            var g = NewGroup("Roles");
            ObjectId owner = NewUser("Owner"), other = NewUser("Other");
            members.AddGroupMember(owner, owner, g, RoleType.GroupOwner);
            members.AddGroupMember(owner, other, g, RoleType.Normal);

            // Removing admin rights from a member who is not an admin gives false.
            Assert.False(groups.RemoveGroupAdmin(g, other));
            groups.SetGroupAdmin(g, other);
            Assert.Equal(RoleType.GroupAdmin, members.GetMemberGroup(g, other).RoleType);
            Assert.True(groups.RemoveGroupAdmin(g, other));
            Assert.Equal(RoleType.Normal, members.GetMemberGroup(g, other).RoleType);

            // The old owner becomes Normal and the new owner becomes GroupOwner.
            groups.ChangeOwnerGroup(g, owner, other);
            Assert.Equal(RoleType.Normal, members.GetMemberGroup(g, owner).RoleType);
            Assert.Equal(RoleType.GroupOwner, members.GetMemberGroup(g, other).RoleType);
            // SetGroupAdmin promotes only a Normal member, so the new owner stays owner.
            groups.SetGroupAdmin(g, other);
            Assert.Equal(RoleType.GroupOwner, members.GetMemberGroup(g, other).RoleType);
        }

        [Fact]
        public void GroupMemberRepository_filters_by_role_switches_the_current_group_and_removes_members()
        {
            ObjectId owned = NewGroup("Owned"), joined = NewGroup("Joined");
            var doctor = NewUser("Member Doctor");
            members.AddGroupMember(doctor, doctor, owned, RoleType.GroupOwner);
            members.AddGroupMember(doctor, doctor, joined, RoleType.Normal);

            // The filter takes role codes as ints: (int)RoleType.Owner selects the group joined as
            // GroupOwner, while Admin and Member select the group joined as Normal.
            Assert.Equal(new[] { owned }, members.GetListGroupDoctorNested(doctor, new List<int> { (int)RoleType.Owner }));
            Assert.Equal(new[] { joined }, members.GetListGroupDoctorNested(doctor, new List<int> { (int)RoleType.Admin, (int)RoleType.Member }));
            // A null filter returns both groups.
            Assert.Equal(2, members.GetListGroupDoctorNested(doctor, null).Count);
            Assert.Equal(new[] { doctor }, members.GetListDoctorOfGroup(joined).Select(u => u.Id));

            // A member's check returns the group and also sets the user's CurrentGroupId to it; an
            // unknown group gives null.
            Assert.Equal("Joined " + tag, Prop(members.CheckAuthenticateGroup(doctor, joined), "Name"));
            Assert.Equal(joined, users.GetUserByUserId(doctor).CurrentGroupId);
            Assert.Null(members.CheckAuthenticateGroup(doctor, ObjectId.GenerateNewId()));

            // A second removal of the same member reports false.
            Assert.True(members.RemoveMember(joined, doctor));
            Assert.False(members.RemoveMember(joined, doctor));
            Assert.Equal(0, members.GetGroupMemberCount(joined));
            Assert.Equal(1, members.GetGroupMemberCount(owned));
        }

        [Fact]
        public async Task GroupUserRepository_rebuilds_a_users_roles_from_his_user_groups()
        {
            var roles = new RoleRepository(Settings);
            var groupUsers = new GroupUserRepository(Settings, users);
            // Role codes are UserType values; regenerating copies them into the user's UserType
            // list.
            Role doctorRole = new Role { Id = ObjectId.GenerateNewId(), Name = "Doctor " + tag, Code = (int)UserType.Doctor },
                adminRole = new Role { Id = ObjectId.GenerateNewId(), Name = "Admin " + tag, Code = (int)UserType.Admin };
            roles.InsertRole(doctorRole);
            roles.InsertRole(adminRole);
            GroupUser clinicians = new GroupUser { Id = ObjectId.GenerateNewId(), Name = "Clinicians " + tag },
                managers = new GroupUser { Id = ObjectId.GenerateNewId(), Name = "Managers " + tag };
            groupUsers.InsertGroupUser(clinicians);
            groupUsers.InsertGroupUser(managers);
            // Clinicians grant Doctor, and Managers grant both Doctor and Admin.
            groupUsers.InsertGroupUserRole(new GroupUserRole { GroupUserId = clinicians.Id, RoleId = doctorRole.Id });
            groupUsers.InsertGroupUserRole(new GroupUserRole { GroupUserId = managers.Id, RoleId = doctorRole.Id });
            groupUsers.InsertGroupUserRole(new GroupUserRole { GroupUserId = managers.Id, RoleId = adminRole.Id });
            Assert.True(groupUsers.GroupUserExists("Managers " + tag));

            var user = NewUser("Role User");
            groupUsers.AddUser2Group(user, clinicians.Id);
            groupUsers.AddUser2Group(user, managers.Id);
            // Doctor reaches the user through both groups but appears once.
            await groupUsers.RegenerateUserRoles(user);
            Assert.Equal(new[] { UserType.Doctor, UserType.Admin }.OrderBy(x => x), users.GetUserByUserId(user).UserType.OrderBy(x => x));

            groupUsers.RemoveUserFromGroup(user, managers.Id);
            await groupUsers.RegenerateUserRoles(user);
            // Leaving Managers drops Admin, so only Doctor is left.
            Assert.Equal(new[] { UserType.Doctor }, users.GetUserByUserId(user).UserType);
        }

        [Fact]
        public void RoleRepository_finds_roles_by_name_and_code_and_updates_only_name_and_description()
        {
            var roles = new RoleRepository(Settings);
            var role = new Role { Id = ObjectId.GenerateNewId(), Name = "Nurse " + tag, Code = 4242, Descripion = "old" };
            roles.InsertRole(role);
            Assert.True(roles.RoleExists("Nurse " + tag));
            // RoleExists compares names with case: the lower-case name is not found.
            Assert.False(roles.RoleExists("nurse " + tag));
            Assert.True(roles.RoleExistsCode(4242));

            // Code is passed as 1, yet the stored code stays 4242; only the name and description
            // change.
            roles.UpdateRole(new Role { Id = role.Id, Name = "Head nurse " + tag, Code = 1, Descripion = "new" });
            var stored = roles.GetRole(role.Id);
            Assert.Equal(("Head nurse " + tag, 4242, "new"), (stored.Name, stored.Code, stored.Descripion));
            Assert.True(roles.DeleteRole(role.Id));
            Assert.Null(roles.GetRole(role.Id));
        }

        [Fact]
        public void InvitationRepository_drops_expired_invitations_and_finds_by_email()
        {
            var invitations = new InvitationRepository(Settings);
            ObjectId group = ObjectId.GenerateNewId(), by = ObjectId.GenerateNewId(), live = ObjectId.Empty, expired = ObjectId.Empty;
            // Expires after 7 days. The three-word full name is stored split into first, middle
            // and last names, and the new id comes back through ref live.
            Assert.True(invitations.InviteDoctor2Group(group, by, ObjectId.Empty, "Nguyễn Văn An", "an@example.org", "welcome", 7, ref live));
            // -1 days makes the invitation expired as soon as it is written.
            invitations.InviteDoctor2Group(group, by, ObjectId.Empty, "Lê Bình", "binh@example.org", "", -1, ref expired);

            var stored = invitations.GetById(live);
            Assert.Equal(("Nguyễn", "Văn", "An", InvationStatus.Pending), (stored.FirstName, stored.MiddleName, stored.LastName, stored.Status));
            // The keyword matches part of the email, and the expired invitation is not returned.
            Assert.Equal(new[] { live }, invitations.GetByGroupIdAndKeyword(group, "an@").Select(i => i.Id));
            Assert.Empty(invitations.GetByGroupIdAndKeyword(group, "binh"));
            Assert.Equal(new[] { live }, invitations.GetByGroupId(group).Select(i => i.Id));
            // An expired invitation cannot be fetched by id either.
            Assert.Null(invitations.GetById(expired));

            // ChangeActiveStatus gives 1 for a found invitation and -1 for an unknown id.
            Assert.Equal(1, invitations.ChangeActiveStatus(live, (int)InvationStatus.Accept));
            Assert.Equal(InvationStatus.Accept, invitations.GetById(live).Status);
            Assert.Equal(-1, invitations.ChangeActiveStatus(ObjectId.GenerateNewId(), 1));
            Assert.True(invitations.Remove(live));
            // A second removal reports false.
            Assert.False(invitations.Remove(live));
        }

        [Fact]
        public void DataAccessGroupRepository_grants_access_to_its_creator_and_added_users_only()
        {
            var dataGroups = new DataAccessGroupRepository(Settings);
            ObjectId group = ObjectId.GenerateNewId(), creator = NewUser("Creator"), member = NewUser("Added Member"), stranger = ObjectId.GenerateNewId();
            var dag = new DataAccessGroup { Id = ObjectId.GenerateNewId(), GroupId = group, CreatorId = creator, Name = "Cardio " + tag, UserIds = new List<ObjectId>() };
            dataGroups.InsertDataAccessGroup(dag);
            // A second group of the same creator in another clinic group; the group filters must
            // leave it out.
            dataGroups.InsertDataAccessGroup(new DataAccessGroup { Id = ObjectId.GenerateNewId(), GroupId = ObjectId.GenerateNewId(), CreatorId = creator, Name = "Other " + tag });

            Assert.True(dataGroups.AddUser2DataAccessGroup(member, dag.Id));
            // Adding the same user again still gives true, but the user is stored once.
            Assert.True(dataGroups.AddUser2DataAccessGroup(member, dag.Id));
            // An unknown data access group gives false.
            Assert.False(dataGroups.AddUser2DataAccessGroup(member, ObjectId.GenerateNewId()));
            Assert.Equal(new[] { member }, dataGroups.GetDataAccessGroup(dag.Id).UserIds);

            // The creator has access without being in UserIds.
            Assert.True(dataGroups.CheckUserAccessToGroup(creator, group));
            Assert.True(dataGroups.CheckUserAccessToGroup(member, group));
            Assert.False(dataGroups.CheckUserAccessToGroup(stranger, group));
            var listed = Assert.Single(dataGroups.GetDataAccessGroupByGroupId(group, member));
            // userRecords holds the members' names, each with a leading space.
            Assert.Equal(new[] { " Added Member" }, (List<string>)Prop(listed, "userRecords"));
            Assert.True(dataGroups.DataAccessGroupExists("Cardio " + tag));

            Assert.True(dataGroups.RemoveUserFromDataAccessGroup(member, dag.Id));
            Assert.False(dataGroups.CheckUserAccessToGroup(member, group));
            // The creator still sees exactly one group within this clinic group once the member
            // has been removed.
            Assert.Single(dataGroups.GetDataAccessGroupByUserId(creator, group));
        }
    }
}
