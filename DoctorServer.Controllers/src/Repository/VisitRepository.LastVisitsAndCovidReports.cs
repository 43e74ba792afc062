/*
 * Reads and writes visit-related MongoDB data for one partial piece of the visit repository. Most
 * methods are single LINQ queries over collections exposed by the shared _context, and most of
 * them skip records flagged IsDeleted. The COVID methods work together: GetVisitUnReportCovid
 * finds visits in COVID groups that still have no report, and AddReportCovidPatient stores a
 * report. A visit counts as reported once a report with its VisitId exists.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        public Visit GetLastVisitInTreatment(ObjectId patientId)
        {
            // The latest link is picked by descending ObjectId, whose leading bytes are a creation
            // timestamp, so this is roughly the most recently inserted non-deleted entry.
            var lastItem = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.PatientId == patientId && t.IsDeleted == false).OrderByDescending(t => t.Id).FirstOrDefault();
            if (lastItem != null)
            {
                var value = lastItem.VisitId;
                // An empty VisitId means the link has no visit attached, so the method falls
                // through to return null.
                if (lastItem.VisitId != ObjectId.Empty)
                {
                    return _context.Visits.AsQueryable().Where(t => t.Id == lastItem.VisitId).FirstOrDefault();
                }
            }
            return null;
        }

        public Visit GetLastVisit(ObjectId patientId)
        {
            return _context.Visits.AsQueryable().Where(t => t.PatientId == patientId && t.IsDeleted == false).OrderByDescending(t => t.Id).FirstOrDefault();
        }

        public SendEmailForPatient GetSendActiveLinkEmailForPatient(string email, string activeCode)
        {
            // This is a substring match on the email body, and without ordering any matching
            // record may come first.
            return _context.SendEmailForPatients.AsQueryable().Where(t => t.EmailOrPhone.Equals(email) && t.ContentEmail.Contains(activeCode)).FirstOrDefault();
        }

        public List<TreatmentPatientGroup> ExportTreatmentPatientGroup(ObjectId groupId)
        {
            // A null IsTest is treated the same as false, so only records explicitly marked as
            // tests are left out.
            return _context.TreatmentPatientGroups.AsQueryable().Where(t => t.GroupId == groupId && t.IsDeleted == false && (t.IsTest == null || t.IsTest == false)).ToList();
        }

        public List<Visit> AllVisitOfGroup(ObjectId groupId)
        {
            // Sorting by patient and then by date keeps each patient's visits together in
            // chronological order.
            return _context.Visits.AsQueryable().Where(t => t.GroupId == groupId && t.IsDeleted == false).OrderBy(t => t.PatientId).ThenBy(t => t.VisitDate).ToList();
        }

        public List<BsonDocument> GetVisitUnReportCovid()
        {
            List<ObjectId> listGroup = new List<ObjectId>();
            listGroup = _context.Groups.AsQueryable().Where(t => t.isCovidGroup == true).Select(t => t.Id).ToList();

            // The "asReportCovidPatient.0" check means the joined array has no first element, so
            // no report references the visit.
            var filter = Builders<BsonDocument>.Filter.And(Builders<BsonDocument>.Filter.In("GroupId", listGroup),Builders<BsonDocument>.Filter.Exists("asReportCovidPatient.0", false));
            
            // The lookup joins each visit's _id to ReportCovidPatient.VisitId, and the match then
            // keeps unreported visits in COVID groups.
            return _context.Visits.Aggregate().Lookup("ReportCovidPatient", "_id", "VisitId", "asReportCovidPatient").Match(filter).ToList();

        }

        public bool AddReportCovidPatient(ReportCovidPatient item)
        {
            _context.ReportCovidPatients.InsertOne(item);
            // The result is true whenever InsertOne returns without throwing.
            return true;
        }

        public ReportCovidPatient GetReportCovidByVisit(ObjectId visitId)
        {
           return _context.ReportCovidPatients.AsQueryable().Where(t => t.VisitId == visitId).FirstOrDefault();
        }

        public List<ObjectId> GetAllGroupIdsByPatient(ObjectId patientId)
        {
            return _context.Visits.AsQueryable().Where(t => t.PatientId == patientId && t.IsDeleted == false).Select(t => t.GroupId).Distinct().ToList();
        }

        public List<Visit> GetVisitsByIds(List<ObjectId> ids)
        {
            return _context.Visits.AsQueryable().Where(t => ids.Contains(t.Id) && t.IsDeleted == false).Distinct().ToList();
        }

        public List<Visit> GetVisitsByIds(List<ObjectId> ids, List<ObjectId> groupIds)
        {
            // With an empty groupIds list, no group condition is added and every non-deleted visit
            // among ids matches.
            FilterDefinition<BsonDocument> filter = Builders<BsonDocument>.Filter.And(Builders<BsonDocument>.Filter.In("_id", ids), Builders<BsonDocument>.Filter.Eq("IsDeleted", false));
            // A visit passes the group check if its own GroupId or any of its SharedToGroupIds is
            // in groupIds.
            if(groupIds.Count > 0)
            {
                FilterDefinition<BsonDocument> condition = Builders<BsonDocument>.Filter.Or(Builders<BsonDocument>.Filter.In("GroupId", groupIds),
                                                   Builders<BsonDocument>.Filter.In("SharedToGroupIds", groupIds)
                    );
                filter = Builders<BsonDocument>.Filter.And(filter, condition);
            }
            
            var _lst = _context.GetCollection("Visit").Aggregate().Match(filter).ToList();
            List<Visit> lst = new List<Visit>();
            foreach(var document in _lst)
            {
                // Each raw document from the untyped "Visit" collection is mapped to a Visit, so
                // every field must fit that class.
                lst.Add(BsonSerializer.Deserialize<Visit>(document));
            }
            return lst;
        }
    }
}
