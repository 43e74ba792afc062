/*
 * Reads doctor data through a DatabaseContext built from the application settings or from
 * ConfigurationManager app settings. It looks up a User or a Doctor document by its ObjectId.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using log4net;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Configuration;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class DoctorRepository : IDoctorRepository
    {
        private readonly DatabaseContext _context;

        public DoctorRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }
        public DoctorRepository()
        {
            // Both app settings keys must exist, because ToString is called on each value.
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        public User GetDoctorById(ObjectId objectId)
        {
            // Queries the Users collection, not Doctors, and returns null when no user has this
            // id.
            return _context.Users.AsQueryable().Where(t => t.Id.Equals(objectId)).FirstOrDefault();
        }

        public Doctor GetDoctorModelById(ObjectId objectId)
        {
            // Returns null when no doctor has this id.
            return _context.Doctors.AsQueryable().Where(t => t.Id.Equals(objectId)).FirstOrDefault();
        }
    }
}
