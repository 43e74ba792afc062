/*
 * Declares the contract for Group records and their related GroupCategory entries, per-user group
 * settings, admins, owner and doctor permissions. Lookups go by id, id list, name, short code or
 * district. Writes return a synchronous bool, except the category writes, which are asynchronous
 * Task<bool>.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using System.Threading.Tasks;
using DoctorServer.Models;
using DoctorServer.Models.Response;

namespace DoctorServer.Controllers.Interface
{
    public interface IGroupRepository
    {
        /// <summary>
        /// Returns MenuItemTree items for one user. The caller supplies isEdit and mediaUrl.
        /// </summary>
        List<MenuItemTree> GetListMenuCategory(ObjectId userId, bool isEdit, string mediaUrl);

        List<Group> GetAllByIds(List<ObjectId> objectIds);

        List<Group> GetList(string name, bool isEqual);

        List<Group> GetListAll();

        Group GetById(ObjectId objectId);

        bool SaveGroupImage(ObjectId objectId, string ImageUrl);

        /// <summary>
        /// This overload takes each setting as a separate argument, while the next takes a whole
        /// Group. Both hand back an ObjectId through ref newId.
        /// </summary>
        bool SaveGroup(ObjectId id, string name, string shortCode, string urlimage, ObjectId userId,
            List<ObjectId> FormReportIds, bool isCovidGroup, bool isAutoAddTreatmentPatient, bool isLoadByPermission, bool isCreatePatientAccountQuickly, 
            ref ObjectId newId);

        bool SaveGroup(Group group, ref ObjectId newId);

        bool SavePrintHeader(Group group, int typeHeader);
        bool SettingGroup(ObjectId groupId, ObjectId userId, ObjectId categoryId,string aliasName);

        bool ChangeOwnerGroup(ObjectId groupId, ObjectId oldOwnerId, ObjectId newOwnerId);

        bool RemoveGroupAdmin(ObjectId groupId, ObjectId userId);

        bool SetGroupAdmin(ObjectId groupId, ObjectId userId);

        bool SetDoctorPermisson(ObjectId groupId, ObjectId userId, List<int> permissionAdds);

        /// <summary>
        /// UpdateGroupCategory has two overloads: one takes a GroupCategory, and the other takes a
        /// group id and a category id.
        /// </summary>
        Task<bool> SaveGroupCategory(GroupCategory groupCategory);
        Task<bool> UpdateGroupCategory(GroupCategory groupCategory);

        Task<bool> DeleteGroupCategory(ObjectId objectId);

        bool ToggleCloseGroup(Group group, int status);

        Task<bool> UpdateGroupCategory(ObjectId groupId, ObjectId groupCategoryId);

        GroupCategory GetGroupCategoryById(ObjectId groupCategoryId);

        GroupCategory GetGroupCategoryId(ObjectId userId, ObjectId groupId);

        Group CheckExistAndAddNew(ObjectId groupId, string name);

        Group CheckGroupByShortCode(string shortCode);

        Group CheckGroupByName(string name);

        ObjectId CheckByName(ObjectId userId, string aliasName);

        Group GetGroupByDistrictId(ObjectId districtId);

        List<Group> GetListCovidGroup();
    }
}
