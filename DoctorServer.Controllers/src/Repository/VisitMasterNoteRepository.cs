/*
 * Stores and queries visit master notes in a MongoDB collection, filling in the doctor's name and
 * a search copy of the HTML content before each insert or replacement. Deletion is soft: it sets
 * IsDeleted, and every read here filters such notes out. Reads use LINQ over the typed collection,
 * while the keyword search runs an aggregation over the raw "VisitMasterNote" collection and
 * returns visit ids with their text scores.
 */
#region Using directives

using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace DoctorServer.Controllers.Repository
{
    public class VisitMasterNoteRepository : IVisitMasterNoteRepository
    {
        private readonly DatabaseContext _context;
        private readonly IDoctorRepository _doctorRepository;
        public VisitMasterNoteRepository(IOptions<AppSettings> settings, IDoctorRepository doctorRepository)
        {
            // Each repository instance builds its own context from the settings.
            _context = new DatabaseContext(settings);
            _doctorRepository = doctorRepository;
        }

        public async Task<bool> AddNote(VisitMasterNote note)
        {
            try
            {
                User doctor = _doctorRepository.GetDoctorById(note.DoctorId);
                // When no doctor is found, DoctorName keeps whatever value the caller sent.
                if (doctor != null)
                {
                    note.DoctorName = doctor.GetFullName();
                }
                // HtmlDecode only turns entities such as &amp; back into characters, so any markup
                // tags stay in ContentSearch.
                string plainText = System.Net.WebUtility.HtmlDecode(note.HtmlContent);
                note.ContentSearch = plainText;
                await _context.VisitMasterNotes.InsertOneAsync(note);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<bool> DeleteNote(VisitMasterNote note)
        {
            try
            {
                UpdateDefinition<VisitMasterNote> visitUpdateDefine = Builders<VisitMasterNote>.Update
               .Set(t => t.IsDeleted, true);
                // The update result is not inspected, so true is returned whether or not a note
                // with that id existed.
                _context.VisitMasterNotes.UpdateOne(t => t.Id == note.Id, visitUpdateDefine);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public VisitMasterNote GetById(ObjectId id)
        {
            return _context.VisitMasterNotes.AsQueryable().Where(t => t.Id == id && !t.IsDeleted).FirstOrDefault();
        }
        public List<VisitMasterNote> GetByVisitId(ObjectId id)
        {
            return _context.VisitMasterNotes.AsQueryable().Where(t => t.VisitId == id && !t.IsDeleted).OrderByDescending(t => t.CreatedDate).ToList();
        }
        public async Task<List<VisitMasterNote>> GetNoteByPatientId(ObjectId PatientId, ObjectId DoctorId, List<ObjectId> VisitIds)
        {
            // Returns the patient's notes written by this doctor or attached to any visit in
            // VisitIds, newest first.
            return _context.VisitMasterNotes.AsQueryable().Where(t => t.PatientId == PatientId && (t.DoctorId == DoctorId || VisitIds.Contains(t.VisitId)) && !t.IsDeleted).OrderByDescending(t => t.CreatedDate).ToList();
        }
        public async Task<List<VisitMasterNote>> GetAll()
        {

            return _context.VisitMasterNotes.AsQueryable().Where(t => !t.IsDeleted).ToList();

        }

        public async Task<bool> UpdateNote(VisitMasterNote note)
        {
            try
            {
                string plainText = System.Net.WebUtility.HtmlDecode(note.HtmlContent);
                note.ContentSearch = plainText;
                // With upsert on, a note whose id matches nothing is inserted instead of replaced.
                var updateResult = await _context.VisitMasterNotes.ReplaceOneAsync(n => n.Id.Equals(note.Id), note, new UpdateOptions { IsUpsert = true });
                // ModifiedCount is 0 when the upsert inserted a new note or the stored note was
                // already identical, so both cases return false.
                return updateResult.IsAcknowledged && updateResult.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<List<SearchScoreResponse>> GetVisitByMasterNoteText(string keyword, int score, int skip, int take)
        {
            string[] keywords = keyword.Split(' ');
            string keywordString = string.Empty;
            // Wraps each space-separated word in quotes, e.g. "fever cough" becomes "fever"
            // "cough", so MongoDB text search treats each word as a quoted phrase.
            foreach (var item in keywords)
            {
                keywordString += "\"" + item + "\" ";
            }
            keywordString = keywordString.Trim();
            keyword = keywordString;
            List<SearchScoreResponse> response = new List<SearchScoreResponse>();
            var collection = _context.GetCollection("VisitMasterNote").Aggregate();
            var filter = Builders<BsonDocument>.Filter.Text(keyword, new TextSearchOptions() { CaseSensitive = false });
            var filter2 = Builders<BsonDocument>.Filter.Eq("IsDeleted", false);
            var filter3 = Builders<BsonDocument>.Filter.And(filter, filter2);
            // The projection keeps _id, VisitId and the text score, and the score must be
            // projected before the second match can keep only scores strictly above the given
            // threshold.
            var aggregateResults = collection
            .Match(filter3)
            .Project(new BsonDocument { { "VisitId", 1 }, { "score", new BsonDocument("$meta", "textScore") } })
            .Match(new BsonDocument("score", new BsonDocument("$gt", score)))
            .Sort(new BsonDocument { { "score", -1 }, { "ModifiedDate", -1 } })
            .ToList()
            .ToList();

            foreach (var item in aggregateResults)
            {
                SearchScoreResponse temp = new SearchScoreResponse();
                // Element 0 is _id, so elements 1 and 2 are VisitId and score in projection order;
                // Id therefore holds the visit id, not the note id.
                temp.Id = (ObjectId)item.GetElement(1).Value;
                temp.TextScore = (double)item.GetElement(2).Value;
                response.Add(temp);
            }
            // Paging runs in memory after all matches are loaded; a take of zero or less returns
            // every match.
            if (take > 0)
            {
                response = response.Distinct().Skip(skip).Take(take).ToList();
            }
            else
            {
                response = response.Distinct().ToList();
            }
            return response;
        }
    }
}
