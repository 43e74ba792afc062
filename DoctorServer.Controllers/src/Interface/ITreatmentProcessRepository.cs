/*
 * Declares storage for treatment processes. It offers a paged filtered search with a long total
 * and a BaseItemResponse list for a user and group. It also covers single lookup, create, update,
 * delete, setting the disabled flag and fetching the groups for a list of ids.
 */
using DoctorServer.Models;
using DoctorServer.Models.Response;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface ITreatmentProcessRepository
    {
        List<TreatmentProcess> GetTreatmentProcessByFilter(string textSearch, int skip, int take, out long total, ObjectId curUserId, ObjectId groupId, bool fromAdminPage);
        List<BaseItemResponse> GetAllTreatmentProcess(ObjectId curUserId, ObjectId groupId);
        TreatmentProcess GetTreatmentProcessById(ObjectId id);
        bool CreateTreatmentProcess(TreatmentProcess request);
        bool UpdateTreatmentProcess(ObjectId id, TreatmentProcess request);
        bool DeleteTreatmentProcess(ObjectId id);
        List<Group> GetGroupShare(List<ObjectId> ids);
        bool UpdateStatus(ObjectId id, bool disabled);
    }
}
