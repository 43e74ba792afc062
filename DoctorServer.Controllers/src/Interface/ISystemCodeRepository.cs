/*
 * Declares storage for system codes: add, update, listing with or without deleted entries, and
 * lookup by id, name or code. The name and code lookups also take an ObjectId.
 */
using DoctorServer.Models;
using DoctorServer.Models.Response;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface ISystemCodeRepository
    {
        bool AddSystemCode(SystemCode code);
        List<SystemCode> GetAllSystemCode();
        List<SystemCode> GetAllSystemCodeContainDelete();
        SystemCode GetSystemCodeById(ObjectId objectId);
        SystemCode GetSystemCodeByName(string name, ObjectId objectId);
        SystemCode GetSystemCodeByCode(string code, ObjectId objectId);
        bool UpdateSystemCode(SystemCode code);
    }
}
