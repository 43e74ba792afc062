/*
 * Declares Role storage with insert, update, delete and single lookup, a full list, and existence
 * checks by name and by integer code.
 */
using DoctorServer.Models;
using System.Collections.Generic;
using MongoDB.Bson;

namespace DoctorServer.Controllers.Interface
{
    public interface IRoleRepository
    {
        bool InsertRole(Role role);
        bool UpdateRole(Role role);
        bool DeleteRole(ObjectId id);
        Role GetRole(ObjectId id);
        bool RoleExists(string name);
        bool RoleExistsCode(int code);
        List<Role> GetRoles();
    }
}
