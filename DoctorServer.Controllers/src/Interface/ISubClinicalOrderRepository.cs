/*
 * Declares the data-access contract for sub-clinical orders: list and keyword queries, lookups by
 * id, code or code map, creation, update, removal and status change. The add and update methods
 * return Tasks to await, while removal and status change are synchronous.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Interface
{
    public interface ISubClinicalOrderRepository
    {
        IEnumerable<SubClinicalOrder> GetList();
        IEnumerable<SubClinicalOrder> GetListByKeywordAndIsActive(string keyword, bool? isActive, int? type);
        /// <summary>
        /// Two GetById overloads: this one takes the id as a string, and the next takes an ObjectId
        /// for callers that already hold a parsed id.
        /// </summary>
        SubClinicalOrder GetById(string id);
        SubClinicalOrder GetById(ObjectId id);
        SubClinicalOrder GetByCodeMap(string codemap);
        bool CheckExistByCode(string code, string id);
        Task AddSubClinicalOrder(SubClinicalOrder item);
        Task AddManySubClinicalOrder(List<SubClinicalOrder> list);
        Task<bool> UpdateSubClinical(string id, SubClinicalOrder obj);
        bool RemoveSubClinical(string id);
        Task<bool> UpdateUnsignName();
        bool UpdateStatus(ObjectId id);
        List<SubClinicalOrder> GetSubClinicalOrderByRosCateId(ObjectId id);
        List<SubClinicalOrder> GetSubClinicalOrderByType(SubClinicalType type);
        List<SubClinicalOrder> SearchSubclinicalOrderByCodeAndName(string keyword);
        object SearchSubClinicalOrderAndFormByRosCateId(string keyword, string ROSID, string ROSName, ObjectId CategoryId, int type);
        SubClinicalOrder CheckExistAndInsertByReferenceCode(string code, string name, SubClinicalType type, string ros, ObjectId rOSCategoryId, string referenceSystem);
        List<SubClinicalOrderFrequencyUse> GetSubClinicalFrequencyUse(SubClinicalType? type);
        List<SubClinicalOrder> GetListSubclinicalOrderByIds(List<ObjectId> ids);
        /// <summary>
        /// Despite its list-style name, this overload returns a single order for one code within
        /// one system. The next overload takes many codes and returns a list.
        /// </summary>
        SubClinicalOrder GetListSubclinicalOrderByCodes(string code, string system);
        List<SubClinicalOrder> GetListSubclinicalOrderByCodes(List<string> codes);
    }
}
