/*
 * Declares read-only access to DoctorRank records: the full list, or one rank by ObjectId.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;

namespace DoctorServer.Controllers.Interface
{
    public interface IDoctorRankRepository
    {
        List<DoctorRank> GetDoctorRanks();
        DoctorRank GetDoctorRankById(ObjectId objectId);
    }
}
