/*
 * Declares add, update and id lookup of PatientFamilyMember records, a per-user list scoped by an
 * owner id, and SetReceived, which pairs a record id with a patient id.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;
namespace DoctorServer.Controllers.Interface
{
    public interface IPatientFamilyMemberRepository
    {
        bool AddMember(PatientFamilyMember patientFamily);
        bool UpdateMember(PatientFamilyMember patientFamily);
        List<PatientFamilyMember> GetListMemberByUserId(ObjectId userId, ObjectId OwnerId);
        PatientFamilyMember GetById(ObjectId id);
        bool SetReceived(ObjectId Id, ObjectId PatientId);
    }
}
