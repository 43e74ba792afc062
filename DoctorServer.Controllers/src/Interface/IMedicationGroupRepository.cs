/*
 * Declares the links between medications and groups. It returns the group ids for a medication,
 * groups by id and the medications of a group, and updates the group list for an id.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;
namespace DoctorServer.Controllers.Interface
{
    public interface IMedicationGroupRepository
    {
        List<ObjectId> GetListGroupId(ObjectId medicationId);

        List<Group> GetListGroup(List<ObjectId> groupIds);

        List<MedicationGroup> GetListMedication(ObjectId groupId);

        bool UpdateListGroupOfMedication(List<ObjectId> gIds, ObjectId otId);
    }
}
