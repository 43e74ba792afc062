/*
 * Declares lookups of ObservationTypeGroup lists by an otId or a groupId, and UpdateListGroupOfOT,
 * which takes a list of group ids for one otId.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IOTGroupRepository
    {
        List<ObservationTypeGroup> getListGroup(ObjectId otId);
        List<ObservationTypeGroup> getListObservationType(ObjectId groupId);
        bool UpdateListGroupOfOT(List<ObjectId> gIds, ObjectId otId);
    }
}
