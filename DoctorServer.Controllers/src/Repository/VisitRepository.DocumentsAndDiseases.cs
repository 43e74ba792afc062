/*
 * Adds or edits documents embedded in a visit, removes a disease from a visit, and pages a
 * patient's visits. Each write first loads the whole visit with GetVisit, changes its in-memory
 * lists, then writes a single field back with UpdateOne on the visit's Id. Adding a document or
 * removing a disease also refreshes the patient's treatment modified date. Each write except the
 * paging query also records a visit log entry.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        public VisitDocument SaveDocument(ObjectId visitId, VisitDocument visitDocument, ObjectId modifyBy)
        {
            try
            {
                // An empty Id marks a new document, while any other Id is treated as an edit of an
                // existing entry. A missing visit makes either branch do nothing and return the
                // input unchanged.
                if (visitDocument.Id == ObjectId.Empty)
                {
                    var visit = GetVisit(visitId);
                    if (visit != null)
                    {
                        // The flag is taken before Documents is replaced, so it reflects the
                        // stored state. A non-null empty list stays false and is therefore pushed
                        // to.
                        bool hadNoDocuments = visit.Documents == null;
                        if (visit.Documents == null)
                            visit.Documents = new List<VisitDocument>();
                        else if (visit.Documents.Count == 0)
                            visit.Documents = new List<VisitDocument>();

                        // The generated Id is written into the caller's object, which is the one
                        // returned, so the caller learns the new Id.
                        visitDocument.Id = ObjectId.GenerateNewId();

                        visit.Documents.Add(visitDocument);

                        // The new entry is pushed as a single element; the array is set only when
                        // the stored visit had no Documents array yet.
                        var updateDef = hadNoDocuments
                            ? Builders<Visit>.Update.Set(t => t.Documents, visit.Documents)
                            : Builders<Visit>.Update.Push(t => t.Documents, visitDocument);
                        _context.Visits.UpdateOne(t => t.Id == visitId, updateDef);
                        _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                        // The log is written only for visits with a doctor, while the modified
                        // date above is refreshed regardless.
                        if (visit.DoctorId != ObjectId.Empty)
                            SaveLogVisit(visit, modifyBy, LogEnum.ADD_DOCUMENT.getDescription(), "", LogEnum.ADD_DOCUMENT);
                    }
                }
                else
                {
                    var visit = GetVisit(visitId);
                    if (visit != null)
                    {
                        if (visit.Documents != null)
                        {
                            // If no stored document has this Id, nothing is written or logged and
                            // the input is returned as given.
                            var doc = visit.Documents.Where(t => t.Id == visitDocument.Id).FirstOrDefault();
                            if (doc != null)
                            {
                                // Only these five fields are copied, so every other field of the
                                // stored document keeps its saved value.
                                doc.ModifierId = visitDocument.ModifierId;
                                doc.ModifiedDate = visitDocument.ModifiedDate;
                                doc.PrivacyPolicy = visitDocument.PrivacyPolicy;
                                doc.Report = visitDocument.Report;
                                doc.Title = visitDocument.Title;

                                // The whole Documents array from the loaded visit is written back,
                                // not just the changed entry.
                                var updateDef = Builders<Visit>.Update.Set(t => t.Documents, visit.Documents);
                                _context.Visits.UpdateOne(t => t.Id == visitId, updateDef);
                                if (visit.DoctorId != ObjectId.Empty)
                                    SaveLogVisit(visit, modifyBy, LogEnum.EDIT_DOCUMENT.getDescription(), "", LogEnum.EDIT_DOCUMENT);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return visitDocument;
        }

        public bool RemoveDisease(ObjectId visitId, ObjectId diseaseId, ObjectId modifyBy)
        {
            try
            {
                var visit = GetVisit(visitId);
                if (visit != null)
                {
                    if (visit.Diseases != null)
                    {
                        var dis = visit.Diseases.FirstOrDefault(t => t.Id == diseaseId);
                        if (dis != null)
                        {
                            visit.Diseases.Remove(dis);
                        }
                    }

                    // The Diseases field is written and logged even when no disease matched. A
                    // visit with null Diseases has null written back.
                    var updateDef = Builders<Visit>.Update.Combine();
                    updateDef = updateDef.Set(t => t.Diseases, visit.Diseases);
                    _context.Visits.UpdateOne(t => t.Id == visitId, updateDef);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, modifyBy, LogEnum.DELETE_DISEASE.getDescription(), "", LogEnum.DELETE_DISEASE);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The result is true whenever no exception occurred, including when the visit or
            // disease was not found.
            return true;
        }

        public List<Visit> GetListEncounterForPatientByType(ObjectId patientId, VisitType visitType, int skip, int take, out int total)
        {
            var epmQuery = _context.Visits.AsQueryable().Where(t => t.PatientId == patientId && t.IsDeleted == false);

            // VisitType.KhongChon means no type filter.
            if (visitType != VisitType.KhongChon)
                epmQuery = epmQuery.Where(t => t.VisitType == visitType);

            // The total is counted before paging. For example, with 25 matches, skip 20 and take
            // 10 set total to 25 and return 5 visits.
            total = epmQuery.Count();

            // The newest visits come first, so skip 0 returns the latest ones.
            var result = epmQuery.OrderByDescending(t => t.VisitDate).Skip(skip).Take(take).ToList();

            return result;
        }
    }
}
