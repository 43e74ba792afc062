/*
 * Keeps system code records in a MongoDB collection reached through a DatabaseContext built from
 * app settings. Insert and update catch any exception, log it at fatal level and return false,
 * while reads let exceptions propagate. Lookups by code or name skip the record with the given id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Models;
using DynamicExpresso;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;

namespace DoctorServer.Controllers.Repository
{
    public class SystemCodeRepository : Interface.ISystemCodeRepository
    {
        private readonly DatabaseContext _context;

        /// <summary>
        /// Each repository instance builds its own DatabaseContext from the settings.
        /// </summary>
        public SystemCodeRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        public bool AddSystemCode(SystemCode code)
        {
            try
            {
                _context.SystemCode.InsertOne(code);
                return true;
            }
            catch (Exception e)
            {
                ILog log = LogManager.GetLogger(typeof(SystemCodeRepository));
                log.Fatal(e);
                return false;
            }
        }

        public List<SystemCode> GetAllSystemCode()
        {
            // Soft-deleted records are left out, and sorting by Id descending puts newer
            // driver-generated ObjectIds first.
            return _context.SystemCode.AsQueryable().Where(t => t.IsDeleted == false).OrderByDescending(t => t.Id).ToList();
        }

        public List<SystemCode> GetAllSystemCodeContainDelete()
        {
            // Includes records flagged IsDeleted and applies no ordering.
            return _context.SystemCode.AsQueryable().ToList();
        }

        public SystemCode GetSystemCodeByCode(string code, ObjectId objectId)
        {
            // Excluding objectId lets the record being edited not match its own code; returns null
            // when nothing else matches.
            return _context.SystemCode.AsQueryable().
                Where(t => t.SysCode.Equals(code) &&
                t.Id != objectId).
                FirstOrDefault();
        }

        public SystemCode GetSystemCodeById(ObjectId objectId)
        {
            return _context.SystemCode.AsQueryable().
                Where(t => t.Id == objectId).
                FirstOrDefault();
        }

        public SystemCode GetSystemCodeByName(string name, ObjectId objectId)
        {
            return _context.SystemCode.AsQueryable().
                Where(t => t.SysName.Equals(name) &&
                t.Id != objectId).
                FirstOrDefault();
        }

        public bool UpdateSystemCode(SystemCode code)
        {
            try
            {
                // Only these four fields are overwritten, so other stored fields keep their
                // values, and IsDeleted false brings a soft-deleted record back.
                var update = Builders<SystemCode>.Update
                    .Set(t => t.SysName, code.SysName)
                    .Set(t => t.SysCode, code.SysCode)
                    .Set(t => t.Description, code.Description)
                    .Set(t => t.IsDeleted, code.IsDeleted)
                    ;
                // When no document has this Id nothing changes, yet the method still returns true.
                _context.SystemCode.UpdateOne(t => t.Id == code.Id, update);
                return true;
            }
            catch (Exception e)
            {
                ILog log = LogManager.GetLogger(typeof(SystemCodeRepository));
                log.Fatal(e);
                return false;
            }
        }
    }
}
