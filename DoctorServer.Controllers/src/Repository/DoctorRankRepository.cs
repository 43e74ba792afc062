/*
 * Reads doctor ranks from the DoctorRanks collection of a DatabaseContext built from the
 * application settings, either one by id or all of them.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using log4net;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class DoctorRankRepository : IDoctorRankRepository
    {
        private DatabaseContext context;
        public DoctorRankRepository(IOptions<AppSettings> settings)
        {
            context = new DatabaseContext(settings);
        }
        public DoctorRank GetDoctorRankById(ObjectId objectId)
        {
            // Returns null when no rank has this id.
            return context.DoctorRanks.AsQueryable().Where(t => t.Id == objectId).FirstOrDefault();
        }

        public List<DoctorRank> GetDoctorRanks()
        {
            return context.DoctorRanks.AsQueryable().ToList();
        }
    }
}
