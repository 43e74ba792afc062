/*
 * Reads diseases from the Diseases collection of a DatabaseContext built from the application
 * settings. It looks them up by id, by partial code, or by keyword across several name fields. It
 * can also rewrite every stored NameNonUnicode from Name.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Linq;
using System;
using DoctorServer.Utilities;

namespace DoctorServer.Controllers.Repository
{
    public class DiseaseRepository : IDiseaseRepository
    {
        private readonly DatabaseContext _context;

        public DiseaseRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        public List<Disease> GetAll()
        {
            return _context.Diseases.AsQueryable().ToList();
        }

        public Disease GetByCode(string Code)
        {
            // Code must not be null. Matching is case-insensitive and partial: "A0" matches a
            // stored "A01", and the first match is returned.
            Code = Code.ToLower();
            return _context.Diseases.AsQueryable().Where(t => t.Code.ToLower().Contains(Code)).FirstOrDefault();
        }

        public Disease GetById(ObjectId id)
        {
            return _context.Diseases.AsQueryable().Where(t => t.Id == id).FirstOrDefault();
        }

        public List<object> GetListDisease(string Keyword)
        {
            Keyword = Keyword.ToLower();
            // Keyword must not be null. The filter runs in the database, and after ToList the
            // projection runs in memory, turning Id into a string and copying Name into SelectText
            // and SearchText.
            var q = _context.Diseases.AsQueryable().Where(t => t.Code.ToLower().Contains(Keyword) || t.OriginalName.ToLower().Contains(Keyword) || t.Name.ToLower().Contains(Keyword) || t.NameNonUnicode.ToLower().Contains(Keyword)).ToList().Select(obj => new { Code = obj.Code, Name = obj.Name, OriginalName = obj.OriginalName, NameNonUnicode = obj.NameNonUnicode, Id = obj.Id.ToString(), SelectText = obj.Name, SearchText = obj.Name }).ToList<object>();
            return q;
        }

        public bool UpdateNameNonUnicode()
        {
            try
            {
                // Each disease gets its own UpdateOne by Id, so an error midway leaves the earlier
                // updates applied.
                foreach (Disease disease in _context.Diseases.AsQueryable().ToList())
                {
                    var name = Utilities.Utilities.NonUnicode(disease.Name);
                    var update = Builders<Disease>.Update.Set(t => t.NameNonUnicode, name);
                    _context.Diseases.UpdateOne(t => t.Id == disease.Id, update);
                }
                // Errors are rethrown, so this never returns false.
                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }
}
