/*
 * Keeps ROS documents in a MongoDB collection through a per-instance DatabaseContext, with insert,
 * lookup by id, delete, name update and a full listing. The write methods return nothing about
 * their outcome, and the lookup returns null for a missing id or an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;

namespace DoctorServer.Controllers.Repository
{
    public class ROSRepository : IROSRepository
    {
        private readonly DatabaseContext _context;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> appSettings;

        public ROSRepository(Microsoft.Extensions.Options.IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
            appSettings = settings;
        }
        public void AddROS(ROS ros)
        {
            try
            {
                _context.Ross.InsertOne(ros);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ROS GetROSById(ObjectId id)
        {
            try
            {
                // Null covers both a missing document and a failed query.
                return _context.Ross.Find(t => t.Id == id).FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public void RemoveROS(ObjectId id)
        {
            // This call has no try/catch, so driver errors reach the caller. Deleting an unknown
            // id does nothing.
            _context.Ross.DeleteOne(
                 Builders<ROS>.Filter.Eq("Id", id));

        }

        public void UpdateROS(ROS ros)
        {
            // The passed object's Id selects the document, and only ROSName is written, so its
            // other fields are ignored.
            var filterUpdate = Builders<ROS>.Filter.Eq(s => s.Id, ros.Id);
            var updateUpdate = Builders<ROS>.Update
           .Set(t => t.ROSName, ros.ROSName);
            try
            {
                _context.Ross.UpdateOne(filterUpdate, updateUpdate);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<ROS> GetAll()
        {
            try
            {
                // Loads the whole collection without sorting or filtering.
                return _context.Ross.AsQueryable().ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
