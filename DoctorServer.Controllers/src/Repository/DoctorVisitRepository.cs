/*
 * Stores and reads doctor-visit records in MongoDB through a DatabaseContext built from app
 * settings. When a record is added, it also writes that record's group onto the linked visit's
 * shared-group list. Records are looked up by their own id, by visit id filtered to share-link or
 * share-group type, or by visit plus doctor or group. Updates replace the whole stored document
 * matched by id. Toggling a link flips IsActive on the read copy before that replace.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Repository
{
    public class DoctorVisitRepository : IDoctorVisitRepository
    {
        private readonly DatabaseContext _context;

        public DoctorVisitRepository(IOptions<AppSettings> settings)
        {
            // Each repository instance builds its own context from the supplied settings.
            _context = new DatabaseContext(settings);
        }

        public async Task AddDoctorVisit(DoctorVisit doctorVisit)
        {
            try
            {
                await _context.DoctorVisits.InsertOneAsync(doctorVisit);
                // The visit is read only after the insert. If no visit has this id, the
                // doctor-visit record stays inserted and no visit is touched.
                var visit = _context.Visits.AsQueryable().Where(t => t.Id == doctorVisit.VisitId).FirstOrDefault();
                // Update the visit with Intended group
                if (visit != null)
                {
                    //Add list for intended group
                    if (visit.SharedToGroupIds == null)
                        visit.SharedToGroupIds = new List<ObjectId>();
                    if (doctorVisit.GroupId != null)
                        visit.SharedToGroupIds.Add(doctorVisit.GroupId);
                    // The whole list is written back instead of pushing one id, so the stored list
                    // becomes the list read plus the new id. Ids already present are not checked,
                    // so adding the same group twice stores it twice. ModifiedDate takes local
                    // time.
                    var update = Builders<Visit>.Update.Set(t => t.SharedToGroupIds, visit.SharedToGroupIds).Set(t => t.ModifiedDate, DateTime.Now);                    
                    _context.Visits.UpdateOne(t => t.Id == doctorVisit.VisitId, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DoctorVisit GetDoctorVisit(ObjectId visitId, ObjectId doctorId, ObjectId groupId)
        {
            // Because && binds before ||, this matches either this doctor's record on the visit or
            // this group's record on the visit. Whichever comes first is returned, or null if
            // neither exists.
            return _context.DoctorVisits.AsQueryable().Where(t => t.DoctorId.Equals(doctorId) && t.VisitId.Equals(visitId) || t.VisitId.Equals(visitId) && t.GroupId.Equals(groupId)).FirstOrDefault();
        }

        public List<DoctorVisit> GetDoctorVisitShareByVisitId(ObjectId visitId)
        {
            return _context.DoctorVisits.AsQueryable().Where(t => t.VisitId.Equals(visitId) && t.Type == DoctorVisitType.ShareLink).ToList();
        }

        public DoctorVisit GetDoctorVisitShareByLink(ObjectId id)
        {
            return _context.DoctorVisits.AsQueryable().Where(t => t.Id.Equals(id)).FirstOrDefault();
        }

        public List<DoctorVisit> GetShareGroupVisitById(ObjectId visitId)
        {
            return _context.DoctorVisits.AsQueryable().Where(t => t.VisitId==visitId && t.Type== DoctorVisitType.ShareGroup).ToList();
        }

        public async Task OnOffShareLink(ObjectId Id)
        {
            var visitShare = _context.DoctorVisits.AsQueryable().Where(t => t.Id == Id).FirstOrDefault();
            if (visitShare != null)
            {
                // Any value other than true, including false, becomes true, so each call flips the
                // flag.
                if (visitShare.IsActive == true)
                {
                    visitShare.IsActive = false;
                }
                else
                {
                    visitShare.IsActive = true;
                }
            }
            var filter = Builders<DoctorVisit>.Filter.Eq(s => s.Id, Id);
            try
            {
                // The stored document is replaced wholesale by the edited copy, so all its fields
                // are rewritten, not only IsActive.
                await _context.DoctorVisits.ReplaceOneAsync(filter, visitShare);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DoctorVisit ShareGroupVisit(ObjectId visitId, ObjectId groupId)
        {
            return _context.DoctorVisits.AsQueryable().Where(t => t.GroupId.Equals(groupId) && t.VisitId.Equals(visitId)).FirstOrDefault();
        }

        public async Task UpdateDoctorVisit(DoctorVisit doctorVisit)
        {
            var filter = Builders<DoctorVisit>.Filter.Eq(s => s.Id, doctorVisit.Id);
            try
            {
                await _context.DoctorVisits.ReplaceOneAsync(filter, doctorVisit);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DoctorVisit GetDoctorVisitShareById(ObjectId objectId)
        {
            return _context.DoctorVisits.AsQueryable().Where(t => t.Id.Equals(objectId)).FirstOrDefault();
        }

        public bool DeleteDoctorVisitShare(ObjectId id)
        {
            bool IsSucess = false;
            try
            {
                var result = _context.DoctorVisits.DeleteOne(t => t.Id.Equals(id));
                // A missing id deletes nothing and yields false without an exception.
                IsSucess =  result.IsAcknowledged && result.DeletedCount == 1;
            }
            catch (Exception ex)
            {
                // Errors are logged at Fatal level and not rethrown, so callers see only false.
                ILog Logger = LogManager.GetLogger(typeof(DoctorVisitRepository));
                Logger.Fatal(ex);
            }
            return IsSucess;
        }
    }
}
