/*
 * Declares save, delete and lookup operations for Criteria records; writes report success as a
 * bool.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface ICriteriaRepository
    {
        bool Save(Criteria criteria);

        bool Delete(Criteria criteria);

        List<Criteria> GetAll();

        Criteria GetById(ObjectId id);
    }
}
