/*
 * Stores and reads groups, group memberships and per-doctor folder categories in MongoDB through
 * one DatabaseContext, and builds the folder tree a user sees in the group menu.
 * GetListMenuCategory loads the user's memberships, visible groups and categories once.
 * RecursiveLoad2 then walks category ChildrenIds in memory to build nested MenuItemTree nodes, and
 * groups in no category are appended as top-level leaves. Group inserts and renames first ask
 * GetList for an existing group with the same name, ignoring case. Category edits keep ParentId,
 * ChildrenIds and GroupIds consistent by loading a document, changing it in memory and replacing
 * it whole. A Status of -1 keeps a group out of GetList, and out of the menu unless the user owns
 * it.
 */
using DoctorServer.Models;
using DoctorServer.Models.Response;
using DoctorServer.Utilities;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Repository for the Group, GroupMember and GroupCategory collections; the menu tree is built
    /// in memory from lists loaded once per call.
    /// </summary>
    public class GroupRepository : Interface.IGroupRepository
    {
        /// <summary>
        /// Every method goes through this one context, and each repository instance creates its
        /// own.
        /// </summary>
        private readonly DatabaseContext _context = null;
        /// <summary>
        /// Builds the context from injected application settings.
        /// </summary>
        public GroupRepository(Microsoft.Extensions.Options.IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// Builds the context from the MongoConnectionString and MongoDatabase app settings; both
        /// keys must be present, because ToString on a missing key throws before any context
        /// exists.
        /// </summary>
        public GroupRepository()
        {
            _context = new DatabaseContext(System.Configuration.ConfigurationManager.AppSettings["MongoConnectionString"].ToString(),
                System.Configuration.ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        /// <summary>
        /// Returns the menu for one user: folders from RecursiveLoad2 first, then the user's groups
        /// that sit in none of the user's categories. For example, a member of groups A, B and C
        /// whose only folder F holds A gets [F{A}, B, C]. Group names are replaced by the user's
        /// alias where one is set, and each node carries the user's role and the group flags.
        /// </summary>
        public List<MenuItemTree> GetListMenuCategory(ObjectId userId, bool isEdit, string mediaUrl)
        {
            // Each GroupMember row links this user to one group and holds the role and alias that
            // getName reads later.
            List<GroupMember> lstGroupMember = _context.GroupMembers.
              AsQueryable().Where(en => en.UserId == userId).ToList();
            //lay cac phong ma nguoi do la chu nhom
            List<ObjectId> lstOwnerGroup = lstGroupMember.Where(t => t.RoleType == RoleType.GroupOwner).Select(t => t.GroupId).ToList();
            // Deferred query over the loaded membership list; it is enumerated again at each later
            // use.
            IEnumerable<ObjectId> lstGroupId = lstGroupMember.Select(m => m.GroupId);
            // Groups with Status -1 are kept only when the user owns them, so closed groups stay
            // visible to their owner alone. The query runs in MongoDB, and the projection into new
            // Group objects runs in memory afterwards.
            List<Group> lstAllGroup = _context.Groups.AsQueryable().Where(en => lstGroupId.Contains(en.Id) && (en.Status != -1 || (en.Status == -1 && lstOwnerGroup.Contains(en.Id)))).ToList().Select(en =>
            {
                // getName fills role through the out parameter: the membership's RoleType as an
                // int, or 0 when no membership row matches.
                int role = 0;
                string name = getName(en.Name, lstGroupMember, en.Id, out role);
                return new Group
                {
                    Id = en.Id,
                    Name = name,
                    URLImage = en.URLImage,
                    isAutoAddTreatmentPatient = en.isAutoAddTreatmentPatient,
                    isLoadByPermission = en.isLoadByPermission,
                    isCovidGroup = en.isCovidGroup,
                    Status = en.Status,
                    Role = role
                };
            }).ToList();

            // Only categories whose DoctorId is this user are loaded, so folders are per user and
            // RecursiveLoad2 never sees another user's categories.
            List<GroupCategory> lstAllCate = _context.GroupCategorys.AsQueryable().Where(en => en.DoctorId == userId).ToList();

            //kiem tra nhom nao da tung add vao category chua
            List<ObjectId> lstGroupIdIncate = new List<ObjectId>();
            // Flattens GroupIds from every one of the user's categories, at any depth, so a group
            // is treated as categorized when any folder holds it.
            lstAllCate.ForEach(en => { lstGroupIdIncate.AddRange(en.GroupIds); });
            // Member group ids absent from every category; these become the root leaves below,
            // after being matched against lstAllGroup so hidden groups drop out.
            var unChildGroupId = lstGroupId.Where(en => !lstGroupIdIncate.Contains(en));

            //lay nhung nhom ko thuoc category nao
            var lstAllRoot = lstAllGroup.Where(en => unChildGroupId.Contains(en.Id));

            // ObjectId.Empty asks RecursiveLoad2 for the top-level categories, whose ParentId is
            // Empty.
            var lsttree = new List<MenuItemTree>();
            var tree = RecursiveLoad2(userId, ObjectId.Empty, lstAllGroup, lstAllCate, isEdit, mediaUrl);

            // RecursiveLoad2 creates a new list on each call, so this check only guards the
            // AddRange.
            if (tree != null)
            {
                lsttree.AddRange(tree);
            }
            // Root leaves use the same node shape as folder leaves in RecursiveLoad2; the icon is
            // empty when the group has no image, and otherwise the media base URL joined with the
            // GroupImg path.
            lsttree.AddRange(lstAllRoot.Select(en => new MenuItemTree
            {
                id = en.Id.ToString(),
                text = en.Name,
                isLeaf = true,
                expanded = false,
                children = null,
                icon = string.IsNullOrEmpty(en.URLImage) ? "" : mediaUrl + "/Media/GroupImg/" + en.URLImage,
                role = en.Role,
                isAutoAddTreatmentPatient = en.isAutoAddTreatmentPatient,
                isLoadByPermission = en.isLoadByPermission,
                isCovidGroup = en.isCovidGroup,
                status = en.Status
            }).ToList());

            // Folders come before uncategorized groups in the result.
            return lsttree;

        }

        /// <summary>
        /// With a non-empty parentCateId, returns a one-element list holding that category's node;
        /// with Empty, returns one node per category whose ParentId is Empty. Inside a node,
        /// subfolders come first and then the category's groups that are in lstAllGroup. Nesting is
        /// followed only through ChildrenIds, so these links must form a tree without cycles or the
        /// recursion does not end.
        /// </summary>
        List<MenuItemTree> RecursiveLoad2(ObjectId doctorId, ObjectId parentCateId, List<Group> lstAllGroup, List<GroupCategory> lstAllCate, bool isEdit, string mediaServer)
        {
            List<MenuItemTree> resultTree = new List<MenuItemTree>();
            // Used only in the Empty branch; in the non-empty branch the children come from the
            // parent's ChildrenIds, not from ParentId.
            var lstchildren = (from item in lstAllCate
                               where item.ParentId == parentCateId
                               select item);

            // Every recursive call passes a category id taken from lstAllCate, so this lookup
            // finds the category.
            if (parentCateId != ObjectId.Empty)
            {
                // parentcate comes from the in-memory list, so folders of other users never appear
                // even when their ids sit in ChildrenIds.
                var parentcate = lstAllCate.FirstOrDefault(en => en.Id == parentCateId);
                var subtreeItem = new List<MenuItemTree>();

                var itemTree = new MenuItemTree()
                {
                    id = parentcate.Id.ToString(),
                    text = parentcate.Name,
                    isLeaf = false,
                    expanded = false,
                    selectable = false,
                    icon = "/styles/images/normal_folder.png"
                };

                // Recursion stops when ChildrenIds is null or empty, which makes that category a
                // folder holding only groups.
                if (parentcate.ChildrenIds != null && parentcate.ChildrenIds.Count > 0)
                {
                    // Ids in ChildrenIds that match no loaded category are skipped here; each
                    // match contributes exactly one node through the recursive call.
                    foreach (var cate_child in lstAllCate.Where(en => parentcate.ChildrenIds.Contains(en.Id)))
                    {
                        var subTreeCate = RecursiveLoad2(doctorId, cate_child.Id, lstAllGroup, lstAllCate, isEdit, mediaServer);
                        subtreeItem.AddRange(subTreeCate);
                    }
                }
                // GroupIds that point at groups the user cannot see, such as closed groups of
                // another owner or groups the user left, are dropped by this match against
                // lstAllGroup.
                var folderGroups = lstAllGroup.Where(en => parentcate.GroupIds.Contains(en.Id));
                subtreeItem.AddRange(folderGroups.Select(en => new MenuItemTree()
                {
                    id = en.Id.ToString(),
                    text = en.Name,
                    isLeaf = true,
                    expanded = false,
                    children = null,
                    icon = string.IsNullOrEmpty(en.URLImage) ? "" : mediaServer + "/Media/GroupImg/" + en.URLImage,
                    isCovidGroup = en.isCovidGroup,
                    isAutoAddTreatmentPatient = en.isAutoAddTreatmentPatient,
                    isLoadByPermission = en.isLoadByPermission,
                    role = en.Role,
                    status = en.Status
                }));
                // A folder that has neither subfolders nor visible groups still appears, with an
                // empty children list.
                itemTree.children = subtreeItem;

                resultTree.Add(itemTree);
            }
            else
            {
                // Top-level loop: the body repeats the non-empty branch for each root category,
                // and each of its subfolders is resolved through the recursive call.
                foreach (var item in lstchildren)
                {
                    var subtreeItem = new List<MenuItemTree>();

                    var itemTree = new MenuItemTree()
                    {
                        id = item.Id.ToString(),
                        text = item.Name,
                        isLeaf = false,
                        expanded = false,
                        selectable = false,
                        icon = "/styles/images/normal_folder.png"
                    };
                    // The same stop rule as the single-category branch applies: no ChildrenIds
                    // means no recursion.
                    if (item.ChildrenIds != null && item.ChildrenIds.Count > 0)
                    {
                        foreach (var cate_child in lstAllCate.Where(en => item.ChildrenIds.Contains(en.Id)))
                        {
                            var subTreeCate = RecursiveLoad2(doctorId, cate_child.Id, lstAllGroup, lstAllCate, isEdit, mediaServer);
                            subtreeItem.AddRange(subTreeCate);
                        }

                    }

                    // Groups follow subfolders within a folder, in lstAllGroup order rather than
                    // GroupIds order.
                    var folderGroups = lstAllGroup.Where(en => item.GroupIds.Contains(en.Id));
                    subtreeItem.AddRange(folderGroups.Select(en => new MenuItemTree()
                    {
                        id = en.Id.ToString(),
                        text = en.Name,
                        isLeaf = true,
                        expanded = false,
                        children = null,
                        icon = string.IsNullOrEmpty(en.URLImage) ? "" : mediaServer + "/Media/GroupImg/" + en.URLImage,
                        isCovidGroup = en.isCovidGroup,
                        isAutoAddTreatmentPatient = en.isAutoAddTreatmentPatient,
                        isLoadByPermission = en.isLoadByPermission,
                        role = en.Role,
                        status = en.Status
                    }));
                    itemTree.children = subtreeItem;

                    resultTree.Add(itemTree);
                }
            }

            return resultTree;
        }

        /// <summary>
        /// Picks the display name for one group: the user's alias when the membership has a
        /// non-empty AliasName, otherwise the stored group name. For example, a member whose alias
        /// is "Ward 3" in a group named "Cardiology" sees "Ward 3", and role is that member's
        /// RoleType cast to int.
        /// </summary>
        private string getName(string name, List<GroupMember> lstGroupMember, ObjectId id, out int role)
        {
            // With no membership list there is no alias or role to apply, so the plain name and
            // role 0 are returned.
            if (lstGroupMember == null)
            {
                role = 0;
                return name;
            }

            // The first membership for this group wins if duplicates exist.
            var member = lstGroupMember.FirstOrDefault(en => en.GroupId == id);
            if (member != null && !string.IsNullOrEmpty(member.AliasName))
            {
                role = (int)member.RoleType;
                return member.AliasName;
            }
            else
            {
                // A membership without an alias still supplies its role; no membership gives role
                // 0.
                role = member != null ? (int)member.RoleType : 0;
                return name;
            }
        }

        /// <summary>
        /// Fetches the groups whose Id is in the list through the context helper on the "Group"
        /// collection; an empty list matches no document, and ids with no group are simply absent.
        /// </summary>
        public List<Models.Group> GetAllByIds(List<ObjectId> objectIds)
        {
            // An In filter needs a single round trip, however many ids are passed.
            var query = Builders<Group>.Filter.In(v => v.Id, objectIds);

            var list = _context.GetListObjectByQuery<Group>(query, "Group");

            return list;
        }

        /// <summary>
        /// Returns null when no group has this id; callers that rename groups through SaveGroup
        /// depend on it being found.
        /// </summary>
        public Group GetById(ObjectId objectId)
        {
            var result = (from p in _context.Groups.AsQueryable() where p.Id.Equals(objectId) select p).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// Sets URLImage on an existing group; when the id is unknown nothing is written and true
        /// is still returned.
        /// </summary>
        public bool SaveGroupImage(ObjectId objectId, string imageUrl)
        {
            try
            {

                // The read only decides whether to update; a missing group is not inserted.
                var infogroup = (from t in _context.Groups.AsQueryable() where t.Id.Equals(objectId) select t).FirstOrDefault();
                if (infogroup != null)
                {

                    var updategroup = Builders<Models.Group>.Update
                     .Set(t => t.URLImage, imageUrl);
                    _context.Groups.UpdateOne(t => t.Id.Equals(objectId), updategroup);
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            // True means the call did not throw, not that a document changed.
            return true;
        }

        /// <summary>
        /// Updates the group when id is set and inserts a new one otherwise. Returns false when the
        /// name is taken by a group whose Status is not -1, and true after the write; newId
        /// receives the generated id on insert only.
        /// </summary>
        public bool SaveGroup(ObjectId id, string name, string shortCode, string urlimage, ObjectId userId,
            List<ObjectId> FormReportIds, bool isCovidGroup, bool isAutoAddTreatmentPatient, bool isLoadByPermission, bool isCreatePatientAccountQuickly, ref ObjectId newId)
        {
            // Reset first so callers see Empty on update, on a duplicate name and on exceptions.
            newId = ObjectId.Empty;
            try
            {
                Models.Group group = new Models.Group();

                if (id != ObjectId.Empty) //update
                {
                    // Loaded only to compare the stored name with the new one.
                    group = GetById(id);

                    // Trim and lower case make a change of case or of surrounding spaces count as
                    // the same name: stored "Cardio" and new " cardio " both give "cardio", so no
                    // duplicate check runs and the untrimmed name is written.
                    var newName = name.Trim().ToLower();

                    // A duplicate check runs only on a real rename, so the group does not collide
                    // with its own name.
                    if (newName != group.Name.ToLower())
                    {
                        var list = GetList(newName, true);
                        if (list != null && list.Count > 0)
                        {
                            return false;
                        }
                    }
                    var query = Builders<Group>.Filter.Eq(s => s.Id, id);

                    // On update, name, image, short code, form report ids and the four flags are
                    // overwritten; other fields keep their stored values.
                    var upsert = Builders<Group>.Update.Set(t => t.Name, name).Set(t => t.URLImage, urlimage).Set(t => t.isAutoAddTreatmentPatient, isAutoAddTreatmentPatient)
                    .Set(t => t.isCovidGroup, isCovidGroup).Set(t => t.isLoadByPermission, isLoadByPermission).Set(t => t.isCreatePatientAccountQuickly, isCreatePatientAccountQuickly).Set(t => t.ShortCode, shortCode).Set(t => t.FormReportIds, FormReportIds);
                    _context.Groups.UpdateOne(query, upsert);
                }
                else //new
                {
                    // GetList matches case-insensitively and whole-name, so "ABC" blocks "abc"; a
                    // null result from a logged GetList failure lets the insert proceed.
                    var list = GetList(name, true);
                    if (list != null && list.Count > 0)
                    {
                        return false;
                    }
                    // On insert only the creator, creation time, id, name, image and short code
                    // are stored; the flag parameters and FormReportIds are applied only by the
                    // update path.
                    group.CreatedDate = DateTime.Now;
                    group.CreatorId = userId;

                    group.Id = ObjectId.GenerateNewId();

                    group.Name = name;
                    group.URLImage = urlimage;
                    group.ShortCode = shortCode;
                    _context.Groups.InsertOne(group);
                    newId = group.Id;
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Returns groups whose Status is above -1, optionally narrowed by name. With
        /// isSearchNameEqual the whole name must match, otherwise any part of it, ignoring case in
        /// both cases. A blank name returns every such group, and any exception is logged and
        /// turned into null, so callers must test for null.
        /// </summary>
        public List<Group> GetList(string name, bool isSearchNameEqual)
        {
            // Gt -1 rather than Ne -1, so negative statuses below -1 are excluded as well.
            var builder = Builders<Group>.Filter.Gt(v => v.Status, -1);
            try
            {
                // A blank name skips the name filter and leaves the base status filter alone.
                if (!string.IsNullOrWhiteSpace(name))
                {
                    name = name.Trim();

                    if (isSearchNameEqual)
                    {
                        // Regex.Escape makes the text literal, so "a.b" matches only "a.b" and not
                        // "axb"; the anchors require the whole name to match.
                        var nameReg = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(name) + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        builder = Builders<Group>.Filter.And(builder, Builders<Group>.Filter.Regex(en => en.Name, BsonRegularExpression.Create(nameReg)));
                    }
                    else
                    {
                        // Without anchors this is a case-insensitive contains search: "card"
                        // matches "Cardiology" and "Pediatric card unit".
                        var nameReg = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(name), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        builder = Builders<Group>.Filter.And(builder, Builders<Group>.Filter.Regex(en => en.Name, BsonRegularExpression.Create(nameReg)));
                    }
                }
                return _context.GetListObjectByQuery<Models.Group>(builder, "Group");
            }
            catch (Exception ex)
            {
                // Errors are logged at Fatal level and swallowed here, unlike most methods in this
                // class, which rethrow.
                ILog logger = LogManager.GetLogger(typeof(GroupRepository));
                logger.Fatal(ex);
                return null;
            }
        }

        /// <summary>
        /// Sets the user's alias for one group and the category id stored on that membership.
        /// Returns false only when this membership already holds the same alias, ignoring case; a
        /// blank alias writes nothing and returns true.
        /// </summary>
        public bool SettingGroup(ObjectId groupId, ObjectId userId, ObjectId categoryId, string aliasName)
        {
            try
            {
                // Trimmed before the blank test, so an alias of only spaces counts as blank and
                // changes nothing, not even the category.
                aliasName = aliasName.Trim();
                if (!string.IsNullOrWhiteSpace(aliasName))
                {
                    FilterDefinition<GroupMember> filter = Builders<GroupMember>.Filter.Eq(v => v.UserId, userId);
                    filter = Builders<GroupMember>.Filter.And(filter, Builders<GroupMember>.Filter.Eq(v => v.GroupId, groupId));

                    // Keeps the filter for just the user-and-group row before the alias clause is
                    // added, so the update targets that row whether or not its alias matches.
                    var aliasNameExistedFilter = filter;
                    var varNameReg = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(aliasName) + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    filter = Builders<GroupMember>.Filter.And(filter, Builders<GroupMember>.Filter.Regex(en => en.AliasName, BsonRegularExpression.Create(varNameReg)));
                    // The duplicate test is limited to this same membership row: another group of
                    // the user with the same alias does not block the change.
                    if (_context.GetListObjectByQuery<GroupMember>(filter, "GroupMember").Count > 0)
                    {
                        return false;
                    }
                    var updategroup = Builders<Models.GroupMember>.Update
                     .Set(t => t.AliasName, aliasName).Set(t => t.GroupCategoryId, categoryId);
                    // The category id is written only together with a non-blank alias.
                    _context.GroupMembers.UpdateOne(aliasNameExistedFilter, updategroup);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Moves group ownership in two writes: the old owner is demoted to Normal first, and then
        /// the new owner's membership is promoted to GroupOwner. Returns true unless a write
        /// throws, even when a filter matches nothing.
        /// </summary>
        public bool ChangeOwnerGroup(ObjectId groupId, ObjectId oldOwnerId, ObjectId newOwnerId)
        {
            try
            {
                // The filter requires oldOwnerId to currently be GroupOwner; otherwise nothing is
                // demoted, but the promotion below still runs.
                var filterOld = Builders<GroupMember>.Filter.And(
                    Builders<GroupMember>.Filter.Eq(en => en.GroupId, groupId),
                    Builders<GroupMember>.Filter.Eq(en => en.RoleType, RoleType.GroupOwner),
                    Builders<GroupMember>.Filter.Eq(en => en.UserId, oldOwnerId)
                    );

                var updategroup = Builders<Models.GroupMember>.Update
                 .Set(t => t.RoleType, RoleType.Normal).Set(t => t.ModifiedDate, DateTime.Now);
                _context.GroupMembers.UpdateOne(filterOld, updategroup);

                // Any role of the new owner is replaced, so an admin becomes owner directly;
                // without a membership row for newOwnerId nothing is promoted.
                var filterNew = Builders<GroupMember>.Filter.And(
                    Builders<GroupMember>.Filter.Eq(en => en.GroupId, groupId),
                    Builders<GroupMember>.Filter.Eq(en => en.UserId, newOwnerId)
                    );
                var updatenewowner = Builders<Models.GroupMember>.Update
                 .Set(t => t.RoleType, RoleType.GroupOwner).Set(t => t.ModifiedDate, DateTime.Now);
                _context.GroupMembers.UpdateOne(filterNew, updatenewowner);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Demotes an admin to Normal and returns true only when a row actually changed. Owners and
        /// normal members are never matched, and exceptions are logged and turned into false
        /// instead of being rethrown.
        /// </summary>
        public bool RemoveGroupAdmin(ObjectId groupId, ObjectId removeAdminUserId)
        {
            try
            {
                var filter = Builders<GroupMember>.Filter.And(
                    Builders<GroupMember>.Filter.Eq(en => en.GroupId, groupId),
                    Builders<GroupMember>.Filter.Eq(en => en.RoleType, RoleType.GroupAdmin),
                    Builders<GroupMember>.Filter.Eq(en => en.UserId, removeAdminUserId)
                    );

                var update = Builders<Models.GroupMember>.Update
                 .Set(t => t.RoleType, RoleType.Normal).Set(t => t.ModifiedDate, DateTime.Now);
                UpdateResult result = _context.GroupMembers.UpdateOne(filter, update);
                // A filter that matches nothing gives ModifiedCount 0, so false covers a user who
                // is not an admin of this group.
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                // Same logging as GetList; callers get false and no exception.
                ILog logger = LogManager.GetLogger(typeof(GroupRepository));
                logger.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Promotes a Normal member to GroupAdmin; owners and existing admins are not matched, and
        /// true is returned either way.
        /// </summary>
        public bool SetGroupAdmin(ObjectId groupId, ObjectId userId)
        {
            try
            {
                // Requiring RoleType Normal keeps this call from demoting an owner to admin.
                var filterOld = Builders<GroupMember>.Filter.And(
                                   Builders<GroupMember>.Filter.Eq(en => en.GroupId, groupId),
                                   Builders<GroupMember>.Filter.Eq(en => en.RoleType, RoleType.Normal),
                                   Builders<GroupMember>.Filter.Eq(en => en.UserId, userId)
                                   );

                var updategroup = Builders<Models.GroupMember>.Update
                 .Set(t => t.RoleType, RoleType.GroupAdmin);
                _context.GroupMembers.UpdateOne(filterOld, updategroup);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Replaces the permission list of one membership with the given values; an empty list
        /// clears it, and a missing membership leaves everything unchanged while still returning
        /// true.
        /// </summary>
        public bool SetDoctorPermisson(ObjectId groupId, ObjectId userId, List<int> permissionAdds)
        {
            try
            {
                var filterOld = Builders<GroupMember>.Filter.And(
                                   Builders<GroupMember>.Filter.Eq(en => en.GroupId, groupId),
                                   Builders<GroupMember>.Filter.Eq(en => en.UserId, userId)
                                   );

                var groupMember = _context.GroupMembers.Find(filterOld).FirstOrDefault();
                if (groupMember != null)
                {
                    var lstPermssion = new List<DoctorPermission>();
                    // The ints map to DoctorPermission by plain enum cast, which C# does not
                    // range-check, so an int outside the defined values is stored as it is.
                    foreach (var item in permissionAdds)
                    {
                        DoctorPermission des = (DoctorPermission)item;
                        lstPermssion.Add(des);
                    }

                    var updategroup = Builders<Models.GroupMember>.Update
                     .Set(t => t.DoctorPermissions, lstPermssion);

                    // The whole list is set at once, so permissions not present in permissionAdds
                    // are removed.
                    _context.GroupMembers.UpdateOne(filterOld, updategroup);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Inserts the category as given; the caller sets DoctorId, ParentId and the id lists, and
        /// this method does not add the id to a parent's ChildrenIds.
        /// </summary>
        public async Task<bool> SaveGroupCategory(GroupCategory groupCategory)
        {
            try
            {
                await _context.GroupCategorys.InsertOneAsync(groupCategory);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Applies a partial edit to a stored category: a non-empty name, a changed ParentId and
        /// non-null ChildrenIds are taken, and GroupIds always keep their stored value. Returns
        /// true only when MongoDB reports a modification, so an edit that changes nothing returns
        /// false.
        /// </summary>
        public async Task<bool> UpdateGroupCategory(GroupCategory groupCategory)
        {
            try
            {
                var old = (from t in _context.GroupCategorys.AsQueryable() where t.Id.Equals(groupCategory.Id) select t).FirstOrDefault();
                if (old != null)
                {
                    // An empty or null name in the request keeps the current name.
                    if (!string.IsNullOrEmpty(groupCategory.Name))
                    {
                        old.Name = groupCategory.Name;
                    }
                    // When the parent changes, the new parent also gets this id in its
                    // ChildrenIds, because RecursiveLoad2 reaches nested folders only through
                    // ChildrenIds.
                    if (old.ParentId != groupCategory.ParentId)
                    {
                        old.ParentId = groupCategory.ParentId;
                        // A ParentId of Empty matches no category, so moving to the top level
                        // writes no parent document.
                        var parent = GetGroupCategoryById(groupCategory.ParentId);
                        if (parent != null && !parent.ChildrenIds.Contains(groupCategory.Id))
                        {
                            parent.ChildrenIds.Add(groupCategory.Id);
                            await _context.GroupCategorys.ReplaceOneAsync(n => n.Id.Equals(parent.Id), parent, new UpdateOptions { IsUpsert = true });
                        }
                    }
                    // Null means leave the children as they are; an empty list clears them.
                    if (groupCategory.ChildrenIds != null)
                    {
                        old.ChildrenIds = groupCategory.ChildrenIds;
                    }


                }

                // The upserted replacement writes back the in-memory copy, so fields the request
                // did not carry survive the update.
                var result = await _context.GroupCategorys.ReplaceOneAsync(
                         n => n.Id.Equals(groupCategory.Id), old,
                 new UpdateOptions { IsUpsert = true });
                // Acknowledged alone is not enough: ModifiedCount must be above 0.
                return result.IsAcknowledged && result.ModifiedCount > 0;



            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes a category after moving its contents up. With a parent, its groups join the
        /// parent's GroupIds; without one, its groups end up in no category and appear as root
        /// leaves in GetListMenuCategory. Subfolders are handled below, then the document is
        /// deleted, and true means one was removed.
        /// </summary>
        public async Task<bool> DeleteGroupCategory(ObjectId objectId)
        {
            try
            {
                var cat = (from t in _context.GroupCategorys.AsQueryable() where t.Id.Equals(objectId) select t).FirstOrDefault();
                // Both conditions are required: groups of a top-level folder are not moved
                // anywhere.
                if (cat.GroupIds.Count > 0 && cat.ParentId != ObjectId.Empty)
                {
                    var parent = (from t in _context.GroupCategorys.AsQueryable() where t.Id == cat.ParentId select t).FirstOrDefault();

                    parent.GroupIds.AddRange(cat.GroupIds);

                    await _context.GroupCategorys.ReplaceOneAsync(
                              n => n.Id.Equals(parent.Id), parent,
                      new UpdateOptions { IsUpsert = true });
                }
                // Each child is saved before its new parent is updated, so at no point does the
                // child point at the deleted category while the parent list already names it.
                if (cat.ChildrenIds.Count > 0)
                {
                    foreach (var id in cat.ChildrenIds)
                    {
                        var childCate = (from t in _context.GroupCategorys.AsQueryable() where t.Id == id select t).FirstOrDefault();
                        // Child folders are re-parented to the deleted folder's parent, or become top-level.
                        if (childCate != null)
                        {
                            childCate.ParentId = cat.ParentId;

                            await _context.GroupCategorys.ReplaceOneAsync(
                                    n => n.Id.Equals(childCate.Id), childCate,
                            new UpdateOptions { IsUpsert = true });

                            // Children of a top-level folder get ParentId Empty and become
                            // top-level folders; no parent document is touched.
                            var grandParent = cat.ParentId != ObjectId.Empty ? GetGroupCategoryById(cat.ParentId) : null;
                            if (grandParent != null && !grandParent.ChildrenIds.Contains(childCate.Id))
                            {
                                grandParent.ChildrenIds.Add(childCate.Id);
                                await _context.GroupCategorys.ReplaceOneAsync(
                                        n => n.Id.Equals(grandParent.Id), grandParent,
                                new UpdateOptions { IsUpsert = true });
                            }
                        }
                    }
                }

                // Deletion runs last so the moves above can still read the category's lists.
                var result = await _context.GroupCategorys.DeleteOneAsync(Builders<GroupCategory>.Filter.Eq("Id", objectId));
                return result.IsAcknowledged && result.DeletedCount > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Moves a group into a category: it is removed from the category that held it for the same
        /// doctor and added to the target. When the target does not exist, the group is only
        /// removed and becomes uncategorized. Returns true unless a write throws.
        /// </summary>
        public async Task<bool> UpdateGroupCategory(ObjectId groupId, ObjectId groupCategoryId)
        {
            try
            {
                var targetCate = GetGroupCategoryById(groupCategoryId);
                // The first category holding the group is used, filtered to the target's doctor
                // because each doctor keeps separate folders; with no target found, the first
                // category of any doctor holding the group is used.
                var oldCate = (from t in _context.GroupCategorys.AsQueryable() where t.GroupIds.Contains(groupId) select t).ToList()
                    .FirstOrDefault(t => targetCate == null || t.DoctorId == targetCate.DoctorId);
                if (oldCate != null)
                {
                    // Moving a group into the folder that already holds it still works: it is
                    // removed and saved here, then the target is read again below without it and
                    // re-added once, which puts it at the end of GroupIds.
                    oldCate.GroupIds.Remove(groupId);

                    await _context.GroupCategorys.ReplaceOneAsync(
                             n => n.Id.Equals(oldCate.Id), oldCate,
                     new UpdateOptions { IsUpsert = true });
                }
                // Re-read after the removal above rather than reusing targetCate, whose GroupIds
                // would still contain the group when old and target are the same category.
                var updateCate = (from t in _context.GroupCategorys.AsQueryable() where t.Id.Equals(groupCategoryId) select t).FirstOrDefault();
                if (updateCate != null)
                {
                    updateCate.GroupIds.Add(groupId);

                    await _context.GroupCategorys.ReplaceOneAsync(
                             n => n.Id.Equals(updateCate.Id), updateCate,
                     new UpdateOptions { IsUpsert = true });
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the id matches no category, including ObjectId.Empty in the usual
        /// case.
        /// </summary>
        public GroupCategory GetGroupCategoryById(ObjectId groupCategoryId)
        {
            var grCate = (from t in _context.GroupCategorys.AsQueryable() where t.Id.Equals(groupCategoryId) select t).FirstOrDefault();
            return grCate;
        }
        /// <summary>
        /// Returns the category of this user that holds the group, or null when the group is
        /// uncategorized for that user.
        /// </summary>
        public GroupCategory GetGroupCategoryId(ObjectId userId, ObjectId groupId)
        {
            var grCate = (from t in _context.GroupCategorys.AsQueryable() where t.GroupIds.Contains(groupId) && t.DoctorId == userId select t).FirstOrDefault();
            return grCate;
        }

        /// <summary>
        /// Reads every group document, whatever its Status.
        /// </summary>
        public List<Group> GetListAll()
        {
            var lstGroups = _context.Groups.AsQueryable().ToList();
            return lstGroups;
        }

        /// <summary>
        /// Returns the group with this id, or inserts a new one with only id and name set; unlike
        /// SaveGroup, no duplicate-name check is made.
        /// </summary>
        public Group CheckExistAndAddNew(ObjectId groupId, string name)
        {
            var grCate = (from t in _context.Groups.AsQueryable() where t.Id == groupId select t).FirstOrDefault();

            if (grCate != null) return grCate;

            var newGroup = new Group();
            newGroup.Id = groupId;
            newGroup.Name = name;

            _context.Groups.InsertOne(newGroup);

            return newGroup;
        }

        /// <summary>
        /// Case-insensitive exact match on ShortCode, with no trimming; the first match is
        /// returned, or null.
        /// </summary>
        public Group CheckGroupByShortCode(string shortCode)
        {
            var grCate = (from t in _context.Groups.AsQueryable() where t.ShortCode.ToLower() == shortCode.ToLower() select t).FirstOrDefault();
            return grCate;
        }

        /// <summary>
        /// Same duplicate-name rules as the other SaveGroup overload, but taking a whole Group. An
        /// update overwrites the long list of settings below, and an insert stores the object
        /// exactly as passed with a new id.
        /// </summary>
        public bool SaveGroup(Group group, ref ObjectId newId)
        {
            newId = ObjectId.Empty;
            try
            {
                // newId stays Empty on every update path.
                if (group.Id != ObjectId.Empty) //update
                {
                    Models.Group oldGroup = new Models.Group();
                    oldGroup = GetById(group.Id);

                    // As in the other overload, only a real rename triggers the duplicate check;
                    // GetById must find the group or the comparison throws.
                    var newName = group.Name.Trim().ToLower();

                    if (newName != oldGroup.Name.ToLower())
                    {
                        var list = GetList(newName, true);
                        if (list != null && list.Count > 0)
                        {
                            return false;
                        }
                    }

                    var query = Builders<Group>.Filter.Eq(s => s.Id, group.Id);

                    // Fields left out of this chain, among them Status, CreatorId, CreatedDate and
                    // DistrictId, keep their stored values, so closing a group goes through
                    // ToggleCloseGroup instead.
                    var upsert = Builders<Group>.Update
                    .Set(t => t.Name, group.Name)
                    .Set(t => t.URLImage, group.URLImage)
                    .Set(t => t.IsAutoCreatePatientAccount, group.IsAutoCreatePatientAccount)
                    .Set(t => t.isCovidGroup, group.isCovidGroup)
                    .Set(t => t.isLoadByPermission, group.isLoadByPermission)
                    .Set(t => t.isCreatePatientAccountQuickly, group.isCreatePatientAccountQuickly)
                    .Set(t => t.ShortCode, group.ShortCode)
                    .Set(t => t.IsUseListPatient, group.IsUseListPatient)
                    .Set(t => t.DefaultUseListPatient, group.DefaultUseListPatient)
                    .Set(t => t.DefaultColumnDetail, group.DefaultColumnDetail)
                    .Set(t => t.IsOrderBySosRange, group.IsOrderBySosRange)
                    .Set(t => t.IsFilterByDoctorPermission, group.IsFilterByDoctorPermission)
                    .Set(t => t.DoctorPermissions, group.DoctorPermissions)
                    .Set(t => t.VisitDetailTabs, group.VisitDetailTabs)
                    .Set(t => t.IsUserFamilyMember, group.IsUserFamilyMember)
                    .Set(t => t.IsUsePharmacist, group.IsUsePharmacist)
                    .Set(t => t.PaperSizePrintPrescription, group.PaperSizePrintPrescription)
                    .Set(t => t.IsUseApprovePrescription, group.IsUseApprovePrescription)
                    .Set(t => t.IsUseReminder, group.IsUseReminder)
                    .Set(t => t.IsUseCDSRule, group.IsUseCDSRule)
                    .Set(t => t.IsUseMedicalOrder, group.IsUseMedicalOrder)
                    .Set(t => t.IsUseWaitingPage, group.IsUseWaitingPage)
                    .Set(t => t.IsUseChat, group.IsUseChat)
                    .Set(t => t.IsUseVideoCall, group.IsUseVideoCall)
                    .Set(t => t.IsUseGroupStatistic, group.IsUseGroupStatistic)
                    .Set(t => t.IsUsePatientGroup, group.IsUsePatientGroup)
                    .Set(t => t.IsUserUpdateIdCategory, group.IsUserUpdateIdCategory)
                    .Set(t => t.IsUserUpdateForm, group.IsUserUpdateForm)
                    .Set(t => t.IsUserUpdateMedicine, group.IsUserUpdateMedicine)
                    .Set(t => t.IsUseTreatmentProcess, group.IsUseTreatmentProcess)
                    .Set(t => t.IsUseReminderSupportClinicalDecision, group.IsUseReminderSupportClinicalDecision)
                    .Set(t => t.isUseDividePatientRoom, group.isUseDividePatientRoom)
                    .Set(t => t.isDoctorSelectRoom, group.isDoctorSelectRoom)
                    .Set(t => t.IsChangePresciptionStatus, group.IsChangePresciptionStatus)
                    .Set(t => t.IsUsePrescriptionDeliveryInfo, group.IsUsePrescriptionDeliveryInfo)
                    .Set(t => t.IsConnectToHIS, group.IsConnectToHIS)
                    .Set(t => t.HISURL, group.HISURL)
                    .Set(t => t.HISKey, group.HISKey)
                    .Set(t => t.HISName, group.HISName)
                    .Set(t => t.SynchronyVisitToHIS, group.SynchronyVisitToHIS)
                    .Set(t => t.GetHISMedicinePrice, group.GetHISMedicinePrice)
                    .Set(t => t.GetHISServicePrice, group.GetHISServicePrice)
                    .Set(t => t.PrintClinicalFormHeader, group.PrintClinicalFormHeader)
                    .Set(t => t.IsUseRegisterPP, group.IsUseRegisterPP)
                    .Set(t => t.RegisterFormPP, group.RegisterFormPP)
                    .Set(t => t.IsUseClinicalInforPP, group.IsUseClinicalInforPP)
                    .Set(t => t.ClinicalFormsMobile, group.ClinicalFormsMobile)
                    .Set(t => t.PushNotifyToUpdateRecord, group.PushNotifyToUpdateRecord)
                    .Set(t => t.PushNotifyTimes, group.PushNotifyTimes)
                    .Set(t => t.IsUseFormConclusion, group.IsUseFormConclusion)
                    .Set(t => t.ClinicalFormsWeb, group.ClinicalFormsWeb)
                    .Set(t => t.RegisterPPForms, group.RegisterPPForms)
                    .Set(t => t.FormReportIds, group.FormReportIds)
                    .Set(t => t.IsUseWebhook, group.IsUseWebhook)
                    .Set(t => t.IsUseListNDetailVisit, group.IsUseListNDetailVisit)
                    .Set(t => t.AutoConvert2InProgressVisit, group.AutoConvert2InProgressVisit)
                    .Set(t => t.AutoConvert2FinishedVisit, group.AutoConvert2FinishedVisit)
                    .Set(t => t.PushSubclinicalToHIS, group.PushSubclinicalToHIS)
                    .Set(t => t.OrderPrintType, group.OrderPrintType)
                    .Set(t => t.DefaultSortBy, group.DefaultSortBy)
                    .Set(t => t.TemplateDrugList, group.TemplateDrugList)
                    .Set(t => t.SubClinicalSendType, group.SubClinicalSendType)
                    .Set(t => t.GetVisitByRoomOrDoctor, group.GetVisitByRoomOrDoctor)
                    .Set(t => t.IsUseListNDetailVisit, group.IsUseListNDetailVisit)
                    .Set(t => t.SubclinicalResultLink, group.SubclinicalResultLink)
                    .Set(t => t.PrintPrescriptionHeader, group.PrintPrescriptionHeader)
                    .Set(t => t.PrintClinicalFormHeaderA5, group.PrintClinicalFormHeaderA5)
                    .Set(t => t.PrintClinicalFormHeader, group.PrintClinicalFormHeader)
                    .Set(t => t.LaboratoryResultHeader, group.LaboratoryResultHeader)
                    .Set(t => t.LISPartnerCode, group.LISPartnerCode)
                    .Set(t => t.LISURL_GetTestSampleId, group.LISURL_GetTestSampleId)
                    .Set(t => t.PrescriptionIsShowActiveIngredient, group.PrescriptionIsShowActiveIngredient)
                    .Set(t => t.DefaultObservationVitalSigns, group.DefaultObservationVitalSigns)
                    .Set(t => t.ZaLo_OA_ID, group.ZaLo_OA_ID)
                    .Set(t => t.ZL_GAPIT_TokenId, group.ZL_GAPIT_TokenId)
                    .Set(t => t.ZL_GAPIT_TokenSecret, group.ZL_GAPIT_TokenSecret)
                    .Set(t => t.LIS_AutoSent, group.LIS_AutoSent)
                    .Set(t => t.IsSendVisitResult2Patient, group.IsSendVisitResult2Patient)
                    .Set(t => t.IsShowSubclinicalVisitCode, group.IsShowSubclinicalVisitCode)
                    .Set(t => t.HISMedicineKey, group.HISMedicineKey)
                    .Set(t => t.HISMedicineName, group.HISMedicineName)
                    .Set(t => t.HISMedicineURL, group.HISMedicineURL)
                    .Set(t => t.PhanLoaiChuyenKhoa, group.PhanLoaiChuyenKhoa)
                    .Set(t => t.PhanLoaiChuyenKhoaKhac, group.PhanLoaiChuyenKhoaKhac)
                    ;

                    _context.Groups.UpdateOne(query, upsert);
                }
                else //new
                {
                    //kiem tra xem trung name k
                    var list = GetList(group.Name.Trim().ToLower(), true);
                    // A null list from a GetList failure lets the insert proceed.
                    if (list != null && list.Count > 0)
                    {
                        return false;
                    }
                    // Any id already on the object is replaced, so newId is always a fresh id on
                    // insert.
                    group.Id = ObjectId.GenerateNewId();
                    _context.Groups.InsertOne(group);
                    newId = group.Id;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Writes one print header field chosen by typeHeader: 1 is PrintPrescriptionHeader, 2 is
        /// PrintClinicalFormHeader and 3 is PrintClinicalFormHeaderA5. Any other value writes
        /// nothing and still returns true.
        /// </summary>
        public bool SavePrintHeader(Group group, int typeHeader)
        {
            try
            {
                var query = Builders<Group>.Filter.Eq(s => s.Id, group.Id);
                // Only group.Id and the selected header field are read from the passed object.
                if (typeHeader == 1)
                {
                    var upsert = Builders<Group>.Update
                    .Set(t => t.PrintPrescriptionHeader, group.PrintPrescriptionHeader);
                    _context.Groups.UpdateOne(query, upsert);
                }
                else if (typeHeader == 2)
                {
                    var upsert = Builders<Group>.Update
                    .Set(t => t.PrintClinicalFormHeader, group.PrintClinicalFormHeader);
                    _context.Groups.UpdateOne(query, upsert);
                }
                else if (typeHeader == 3)
                {
                    var upsert = Builders<Group>.Update
                    .Set(t => t.PrintClinicalFormHeaderA5, group.PrintClinicalFormHeaderA5);
                    _context.Groups.UpdateOne(query, upsert);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Looks for a group of this user whose displayed name equals aliasName after trimming and
        /// ignoring case. Returns its id, or Empty when there is none. A membership's alias, when
        /// set, hides the real group name.
        /// </summary>
        public ObjectId CheckByName(ObjectId userId, string aliasName)
        {
            aliasName = aliasName.Trim().ToLower();
            //check xem Name co trung ten group k
            var lstMemberOfUser = _context.GroupMembers.AsQueryable().Where(t => t.UserId == userId).ToList();
            // All groups are loaded and joined in memory with the user's memberships, one pair per
            // membership. A pair matches on its alias if it has one, or else on the group name.
            // For example, with alias "Team A" on a group named "Clinic", "clinic" finds nothing
            // for that group but " team a " does.
            var check = (_context.Groups.AsQueryable().ToList().Join(lstMemberOfUser,
                      attendee => attendee.Id,
                      someone => someone.GroupId,
                      (attendee, someone) => new { g = attendee, gm = someone })).Where(t => (string.IsNullOrEmpty(t.gm.AliasName) && t.g.Name.Trim().ToLower() == aliasName) || (!string.IsNullOrEmpty(t.gm.AliasName) && t.gm.AliasName.Trim().ToLower() == aliasName));

            // The first matching membership decides; closed groups are included because there is
            // no Status filter.
            var checkAlias = check.Select(t => t.gm).FirstOrDefault();
            if (checkAlias != null)
            {
                return checkAlias.GroupId;
            }
            return ObjectId.Empty;
        }

        /// <summary>
        /// Case-insensitive exact name match over groups of any Status, with no trimming, unlike
        /// GetList, which skips Status -1.
        /// </summary>
        public Group CheckGroupByName(string name)
        {
            var grCate = (from t in _context.Groups.AsQueryable() where t.Name.ToLower() == name.ToLower() select t).FirstOrDefault();
            return grCate;
        }

        /// <summary>
        /// Returns the first group with this DistrictId, or null.
        /// </summary>
        public Group GetGroupByDistrictId(ObjectId districtId)
        {
            var group = _context.Groups.AsQueryable().Where(t => t.DistrictId == districtId).FirstOrDefault();
            return group;
        }

        /// <summary>
        /// Writes the given status to the group identified by group.Id; -1 is the value GetList and
        /// GetListMenuCategory treat as hidden. The update's result is not checked, so an unknown
        /// id still returns true.
        /// </summary>
        public bool ToggleCloseGroup(Group group, int status)
        {
            try
            {
                var query = Builders<Group>.Filter.Eq(s => s.Id, group.Id);
                var upsert = Builders<Group>.Update.Set(t => t.Status, status);
                _context.Groups.UpdateOne(query, upsert);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Every group with isCovidGroup set, whatever its Status.
        /// </summary>
        public List<Group> GetListCovidGroup()
        {
            return _context.Groups.AsQueryable().Where(t => t.isCovidGroup == true).ToList();
        }
    }
}
