/*
 * Declares the storage contract for CommonInfo records keyed by MongoDB ObjectId. It covers reads
 * by id, by id list or by field names, and add and update calls that return the record.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface ICommonInfoRepository
    {
        List<CommonInfo> GetAll();

        CommonInfo Add(CommonInfo commonInfo);

        CommonInfo Update(CommonInfo commonInfo);

        CommonInfo GetById(ObjectId id);

        List<CommonInfo> GetByIds(List<ObjectId> id);

        List<CommonInfo> GetByFields(List<string> fields);

        CommonInfo GetByName(string name, ObjectId id);

        CommonInfo GetByField(string field, ObjectId id);
    }
}
