/*
 * Declares storage of ROSCategory records: an add, plus async update and delete that return a
 * success flag. It also covers full and selection lists, lookups by one id or many, and GetByRosId
 * with and without skip and take.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Interface
{
    public interface IROSCategoryRepository
    {
        void AddROSCategory(ROSCategory category);
        Task<bool> UpdateROSCategory(ObjectId id, ROSCategory category);
        Task<bool> DeleteROSCategory(ObjectId id);
        List<ROSCategory> GetAll();
        List<ROSCategory> GetAllSelection();
        ROSCategory GetById(ObjectId id);
        List<ROSCategory> GetByIds(List<ObjectId> ids);
        List<ROSCategory> GetByRosId(ObjectId id);
        List<ROSCategory> GetByRosId(ObjectId id, int skip, int take);
        bool UpdateStatus(ObjectId id, bool isDisabled);
    }
}
