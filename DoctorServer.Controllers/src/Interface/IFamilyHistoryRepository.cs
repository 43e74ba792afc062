/*
 * Declares FamilyHistory records per patient. Add takes a RelationShip, a disease string and the
 * patient id, and Delete is asynchronous.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using System.Threading.Tasks;
using DoctorServer.Models;
using DoctorServer.Models.Utility;

namespace DoctorServer.Controllers.Interface
{
    public interface IFamilyHistoryRepository
    {
        FamilyHistory GetById(ObjectId id);

        List<FamilyHistory> GetByPatientId(ObjectId patientId);

        bool Add(RelationShip rship, string disease, ObjectId patientId);

        Task<bool> Delete(ObjectId id);
    }
}
