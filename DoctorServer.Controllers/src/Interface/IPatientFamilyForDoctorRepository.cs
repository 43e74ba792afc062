/*
 * Declares links between two patients, p1 and p2, stored as PatientFamilyMember records with a
 * relationship text. It also covers listing by p1, id lookup, a check by pair and deletion by id.
 */
using DoctorServer.Models;
using System.Collections.Generic;
using MongoDB.Bson;

namespace DoctorServer.Controllers.Interface
{
    public interface IPatientFamilyForDoctorRepository
    {
        bool Save(ObjectId p1, ObjectId p2, string relationShip, ObjectId modifiedId);
        List<PatientFamilyMember> GetListPatientFamily(ObjectId p1);
        bool Delete(ObjectId id);
        PatientFamilyMember GetById(ObjectId id);
        PatientFamilyMember CheckExist(ObjectId p1, ObjectId p2);
    }
}
