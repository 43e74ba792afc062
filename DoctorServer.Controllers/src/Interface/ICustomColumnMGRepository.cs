/*
 * Declares storage of per-user grid column layouts, scoped by a type string and optionally by a
 * group, plus default column lists looked up by grid name.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface ICustomColumnMGRepository
    {
        bool SaveItem(CustomColumnGrid item);

        CustomColumnGrid GetCustomColumnByUserId(ObjectId userId, string type);

        CustomColumnGrid GetByUserIdAndGroupId(ObjectId userId, ObjectId groupId, string type);

        List<GridUIColumn> GetDefaulGridColumns(string gridName);

        List<GridUIColumn> GetDefaultByType(string gridName, string type);

    }
}
