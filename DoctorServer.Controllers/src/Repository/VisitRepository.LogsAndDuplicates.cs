/*
 * Writes and reads audit log entries for visits, finds possible duplicate visits of a patient, and
 * pages through a patient's visit history as one user may see it. Both visit queries decide
 * visibility through _groupMemberRepository: a visit counts when its GroupId is in the user's
 * nested doctor groups, or when it is shared, either to those groups (duplicate search) or to the
 * user through DoctorVisit records (history). Each log writer inserts one VisitLog with a fresh
 * ObjectId, and GetVisitLogById reads entries back by ReferId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using MongoDB.Driver;
using DoctorServer.Models.Utility;
using log4net;
using DoctorServer.Utilities;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        public List<Visit> SearchDuplicatesVisitByUser(string fullName, string dob, Sex gender, string cmnd, string phone, ObjectId userId, out int total)
        {
            // The group ids must be gathered first, because the shared-visit lookup on the next
            // lines takes them as its input.
            var lstGroupIdsDoctor = new List<ObjectId>();
            var lstVisitIdsShareGroup = new List<ObjectId>();
            lstGroupIdsDoctor.AddRange(_groupMemberRepository.GetListGroupDoctorNested(userId));
            lstVisitIdsShareGroup.AddRange(_groupMemberRepository.GetListVisitDoctorSharedGroup(lstGroupIdsDoctor));
            // A candidate duplicate must match the name, the DOB string and the sex exactly, and
            // must not be deleted.
            var listVisit = _context.Visits.AsQueryable()
                .Where(t => !t.IsDeleted
                            && t.PatientName.Equals(fullName)
                            && t.DOBString.Equals(dob)
                            && t.PatientSex.Equals(gender));
            total = listVisit.Count();
            // The ID number only narrows the results when one is given, and visits with an empty
            // IDNumber are kept. For a given "X", visits holding "X" or nothing stay, while those
            // holding "Y" are dropped.
            if (!string.IsNullOrEmpty(cmnd))
            {
                listVisit = listVisit.Where(t =>t.IDNumber.Equals(cmnd)||string.IsNullOrEmpty(t.IDNumber));
            }

            // The phone filter follows the same rule as the ID number: a visit with a matching or
            // empty PhoneNo is kept.
            if (!string.IsNullOrEmpty(phone))
            {
                listVisit = listVisit.Where(t => t.PhoneNo.Equals(phone)||string.IsNullOrEmpty(t.PhoneNo));
            }
            // This restricts the results to visits the user can see, either through a nested group
            // or through a visit shared to one of those groups.
            listVisit = listVisit.Where(t => lstGroupIdsDoctor.Contains(t.GroupId) || lstVisitIdsShareGroup.Contains(t.Id));
            total = listVisit.Count();
            var listVisit1 = listVisit.ToList();
            total = 0;
            return listVisit1;
        }
        /// <summary>
        /// This overload records only the author name, so Type and UserId keep their defaults.
        /// </summary>
        public void SaveLogVisit(ObjectId visitId, string modifiedBy, string contentLog)
        {
            var newVisitLog = new VisitLog
            {
                Id = ObjectId.GenerateNewId(),
                ModifiedBy = modifiedBy,
                Content = contentLog,
                ReferId = visitId
            };
            _context.VisitLogs.InsertOne(newVisitLog);

        }
        /// <summary>
        /// This overload records the user id and type, and leaves ModifiedBy unset.
        /// </summary>
        public void SaveLogVisit(ObjectId visitId, ObjectId modifyByUserId, string contentLog, LogEnum type)
        {
            var newVisitLog = new VisitLog
            {
                Id = ObjectId.GenerateNewId(),
                Content = contentLog,
                ReferId = visitId,
                Type = (int)type,
                UserId = modifyByUserId
            };
            _context.VisitLogs.InsertOne(newVisitLog);

        }
        /// <summary>
        /// This overload uses a name instead of a user, so UserId is stored as ObjectId.Empty.
        /// </summary>
        public void SaveLogVisit(ObjectId visitId, string modifiedBy, string contentLog, LogEnum type)
        {
            var newVisitLog = new VisitLog
            {
                Id = ObjectId.GenerateNewId(),
                ModifiedBy = modifiedBy,
                Content = contentLog,
                ReferId = visitId,
                Type = (int)type,
                UserId = ObjectId.Empty
            };
            _context.VisitLogs.InsertOne(newVisitLog);

        }
        /// <summary>
        /// Returns every log whose ReferId equals the given id, in store order and unsorted. The
        /// list is empty if there are none.
        /// </summary>
        public List<VisitLog> GetVisitLogById(ObjectId Id)
        {
            var filterLog = _context.VisitLogs.AsQueryable()
                .Where(t => t.ReferId == Id).ToList();
            return filterLog;
        }
        /// <summary>
        /// The user lookup is skipped for ObjectId.Empty. The author name is the user's full name
        /// when that user is found, and referInfo otherwise.
        /// </summary>
        public void SaveLogVisit(Visit visit, ObjectId modifyByUserId, string contentLog, string referInfo, LogEnum type)
        {
            try
            {
                User user = null;
                if (modifyByUserId != ObjectId.Empty)
                {
                    user = _context.Users.AsQueryable().Where(t => t.Id == modifyByUserId).FirstOrDefault();
                }
                // A null visit writes nothing.
                if (visit != null)
                {
                    var createdBy = user != null ? user.GetFullName() : referInfo;
                    var newVisitLog = new VisitLog
                    {
                        Id = ObjectId.GenerateNewId(),
                        ModifiedBy = createdBy,
                        Content = contentLog,
                        ReferId = visit.Id,
                        Type = (int)type,
                        UserId = modifyByUserId,
                        ReferInfo = referInfo
                    };
                    _context.VisitLogs.InsertOne(newVisitLog);
                    var newVisitLogString = new VisitLogString
                    {
                        Id = newVisitLog.Id.ToString(),
                        ModifiedBy = createdBy,
                        Content = contentLog,
                        ReferId = visit.Id.ToString(),
                        Type = (int)type,
                        UserId = modifyByUserId.ToString(),
                        ReferInfo = referInfo,
                        CreatedDate = newVisitLog.CreatedDate
                    };
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as fatal and swallowed, so callers get no sign that the
                // log was not written.
                ILog log = LogManager.GetLogger(typeof(VisitRepository));
                log.Fatal(ex);
            }
        }
        /// <summary>
        /// A log is inserted only when the user and the visit both exist and no matching entry is
        /// found inside the recent window.
        /// </summary>
        public void CheckAndSaveLogVisit(ObjectId visitId, string modifiedBy, string contentLog, ObjectId modifyByUserId)
        {
            var user = _context.Users.AsQueryable().Where(t => t.Id == modifyByUserId).FirstOrDefault();
            var visit = GetVisit(visitId);
            // The window reaches back Constants.LogExtenTime minutes from local time.
            var lastTime = DateTime.Now.AddMinutes(-Constants.LogExtenTime);
            // An earlier entry counts as a match when its ModifiedDate is later than the window
            // start and it has the same user and the same content.
            var visitLog = _context.VisitLogs.AsQueryable().Where(t => t.ModifiedDate > lastTime && t.UserId.Equals(modifyByUserId) && t.Content.Equals(contentLog)).FirstOrDefault();
            if (visit != null && user != null && visitLog == null)
            {
                var newVisitLog = new VisitLog
                {
                    Id = ObjectId.GenerateNewId(),
                    ModifiedBy = modifiedBy,
                    Content = contentLog,
                    ReferId = visitId,
                    UserId = modifyByUserId
                };
                _context.VisitLogs.InsertOne(newVisitLog);
            }

        }

        /// <summary>
        /// Loads all non-deleted visits of the patient, then filters them in memory by group
        /// membership or by a DoctorVisit share.
        /// </summary>
        public List<Visit> ListVisitHistoryOfPatientByUser(ObjectId userId, ObjectId patientId, int take, int skip, ref int total)
        {
            var listVisitFound = new List<Visit>();
            var fbPatientId = Builders<Visit>.Filter.Eq(t => t.PatientId, patientId);
            var fbIsDeleted = Builders<Visit>.Filter.Eq(t => t.IsDeleted, false);
            var fb = Builders<Visit>.Filter.And(fbIsDeleted, fbPatientId);
            var afListVisit = _context.GetListObjectByQuery<Visit>(fb, "Visit").ToList();
            var listGroupNested = _groupMemberRepository.GetListGroupDoctorNested(userId);
            IEnumerable<Visit> visitByGroupNestedIds = afListVisit.Where(t => listGroupNested.Contains(t.GroupId));
            List<ObjectId> listVisitShareId;
            // A share counts if it is of ShareDoctor type, not yet expired, or has ExpireTime 9999
            // and was accepted.
            var fbListDoctorVisit = Builders<DoctorVisit>.Filter.Where(dv => dv.DoctorId == userId && (dv.Type == DoctorVisitType.ShareDoctor || dv.ExpireDate >= DateTime.Now || (dv.ExpireTime == 9999 && dv.State == DoctorVisitState.active)));
            listVisitShareId = _context.GetListObjectByQuery<DoctorVisit>(fbListDoctorVisit, "DoctorVisit").Select(dv => dv.VisitId).Distinct().ToList();
            IEnumerable<Visit> visitByListShareIds = afListVisit.Where(en => listVisitShareId.Contains(en.Id));
            // Both sets are drawn from afListVisit, so Distinct removes visits that appear in
            // both. The result is sorted newest first by VisitDate.
            listVisitFound = visitByGroupNestedIds.Concat(visitByListShareIds).Distinct().OrderByDescending(en => en.VisitDate).ToList();
            // Total counts the visible visits before paging. With 25 visible visits, skip 20 and
            // take 10 return 5 visits while total stays 25.
            total = listVisitFound.Count();
            // A take of -1 returns the whole list and ignores skip.
            if (take == -1)
            {
                listVisitFound = listVisitFound.ToList();
            }
            else
            {
                listVisitFound = listVisitFound.Skip(skip).Take(take).ToList();
            }
            return listVisitFound;
        }
    }
}
