/*
 * Stores and reads records in a MongoDB records collection through a DatabaseContext that each
 * repository instance builds for itself, either from injected settings or from the application's
 * config file. New records get their id on the client, so the insert can return it at once. Reads
 * go through LINQ queries that the driver runs on the server. Updates and deletes find a single
 * record by its id.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class RecordRepository : IRecordRepository
    {
        private readonly DatabaseContext _context;

        public RecordRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        /// <summary>
        /// Reads the "MongoConnectionString" and "MongoDatabase" app settings; if either key is
        /// missing, the indexer yields null and the ToString call throws, so construction fails.
        /// </summary>
        public RecordRepository()
        {
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        public ObjectId AddRecordToVisit(ObjectId visitId, ObjectId formId, ObjectId userId, ObjectId patientId, string name, string source)
        {
            // The id is generated before the insert so the caller gets it without reading the
            // document back.
            var id = ObjectId.GenerateNewId();
            var data = new Record()
            {
                Id = id,
                VisitId = visitId,
                FormId = formId,
                CreatorId = userId,
                PatientId = patientId,
                Name = name,
                Source = source,
                CreatedDate = DateTime.Now
            };

            _context.Records.InsertOne(data);
            return id;
        }

        public List<Record> GetAllByPatientAndFormId(ObjectId patientId, ObjectId formId)
        {
            var collection = _context.Records.AsQueryable();

            // An ObjectId starts with its creation timestamp, so sorting by Id descending lists
            // records roughly newest first.
            var record =
                collection.Where(t => t.FormId == formId && t.PatientId == patientId)
                .OrderByDescending(t => t.Id)
                .ToList();
            return record;
        }

        public List<Record> GetAllByPatientAndUserId(ObjectId patientId, ObjectId userId)
        {
            var collection = _context.Records.AsQueryable();

            var record =
                collection.Where(t => t.CreatorId == userId && t.PatientId == patientId)
                .OrderByDescending(t => t.Id)
                .ToList();
            return record;
        }

        public Record GetById(ObjectId id)
        {
            var collection = _context.Records.AsQueryable();

            // Returns null when no record has the id.
            var record =
                collection.Where(t => t.Id == id)
                .FirstOrDefault();
            return record;
        }

        public List<Record> GetByVisitId(ObjectId id)
        {
            var collection = _context.Records.AsQueryable();

            // No sort is applied, so the records come back in whatever order the server returns
            // them.
            var record =
                collection.Where(t => t.VisitId == id)
                .ToList();
            return record;
        }

        public Record GetLastRecordByVisitId(ObjectId visitId, ObjectId patientId)
        {
            var collection = _context.Records.AsQueryable();

            // Picks the newest record by CreatedDate, or null if the visit has none for this
            // patient.
            var record =
                collection.Where(t => t.VisitId == visitId && t.PatientId == patientId)
                .OrderByDescending(t => t.CreatedDate)
                .FirstOrDefault();
            return record;
        }

        public bool UpdateRecordToVisit(Record record)
        {
            // Only CanvasDatas is replaced; the record's other fields stay as stored.
            var filter = Builders<Record>.Update
                .Set(t => t.CanvasDatas, record.CanvasDatas);

            // The update result is not checked, so the method returns true even when no record has
            // that id.
            _context.Records.UpdateOne(t => t.Id == record.Id, filter);

            return true;
        }

        public bool UpdateRecordDataState(ObjectId id, DataState state)
        {
            var filter = Builders<Record>.Update
                .Set(t => t.DataState, state);

            _context.Records.UpdateOne(t => t.Id == id, filter);

            return true;
        }

        public bool RemoveRecord(ObjectId recordId)
        {
            var filter = Builders<Record>.Filter.Eq(t => t.Id, recordId);

            // DeleteOne removes at most one match, and the method returns true whether or not a
            // record was deleted.
            _context.Records.DeleteOne(filter);

            return true;
        }
    }
}
