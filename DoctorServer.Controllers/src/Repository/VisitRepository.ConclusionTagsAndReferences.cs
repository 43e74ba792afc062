/*
 * Writes a visit's conclusion, tags and core care-team fields in MongoDB, and looks visits up by
 * system code and reference code. Each update method first loads the visit with GetVisit and skips
 * every write when it is missing. It then updates the visit document by Id. Conclusion and tag
 * updates also bump the patient's treatment modified date through the treatment-group repository.
 * The core-field update copies the same values into the matching treatment-group document,
 * resolving staff names through the users repository, and replaces that document whole.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using log4net;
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
        /// <summary>
        /// Sets the conclusion, then records an edit log only when the visit has a doctor and the
        /// same user has not logged the same edit on this visit recently.
        /// </summary>
        public bool UpdateVisitConclusion(ObjectId visitId, string Conclusion, ObjectId modifyBy)
        {
            try
            {
                Visit visiInfo = GetVisit(visitId);

                if (visiInfo != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.Conclusion, Conclusion);

                    // visiInfo still holds the pre-update copy, and that copy is what SaveLogVisit
                    // receives.
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visiInfo.PatientId);
                    //log history user
                    if (visiInfo.DoctorId != ObjectId.Empty)
                    {
                        string visitLog = LogEnum.EDIT_CONCLUSION.getDescription();
                        // This is the start of the de-duplication window. For example, if
                        // LogExtenTime were 30 and the same user edited this conclusion 10 minutes
                        // ago, an entry exists and no new log is written.
                        DateTime lastTime = DateTime.Now.AddMinutes(-Utilities.Constants.LogExtenTime);
                        // A log counts as a repeat only if all four match: newer than the window
                        // start, same user, same description text and same visit.
                        var isExists = _context.VisitLogs.AsQueryable().Where(t => t.ModifiedDate > lastTime && t.UserId == modifyBy && t.Content.Equals(visitLog) && t.ReferId == visitId).FirstOrDefault();
                        if (isExists == null)
                        {
                            SaveLogVisit(visiInfo, modifyBy, LogEnum.EDIT_CONCLUSION.getDescription(), "", LogEnum.EDIT_CONCLUSION);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Also reached when the visit was not found, so true does not prove anything was
            // written.
            return true;
        }
        public long GetTotalVisit()
        {
            // Counts every visit document, including ones flagged IsDeleted, unlike GetAllVisit.
            return _context.Visits.AsQueryable().Count();
        }
        /// <summary>
        /// Pages over non-deleted visits with skip/take; no sort is applied, so page contents
        /// follow the server's natural order.
        /// </summary>
        public List<Visit> GetAllVisit(int skip, int take)
        {
            return _context.Visits.AsQueryable()
                .Where(t => t.IsDeleted == false)
                .Skip(skip)
                .Take(take)
                .ToList();
        }

        public bool CheckExistByReferenceCode(string systemCode, string referenceCode)
        {
            // A null or empty code on either side is reported as existing, without querying.
            if (string.IsNullOrEmpty(systemCode) || string.IsNullOrEmpty(referenceCode))
            {
                return true;
            }
            // A visit matches only when both codes are equal and it is not deleted; the first
            // match is enough.
            var check = _context.Visits.AsQueryable().Where(v => v.HisCode.Equals(systemCode) && v.ReferenceCode.Equals(referenceCode) && v.IsDeleted == false).FirstOrDefault();
            if (check == null)
            {
                return false;
            }

            return true;
        }
        public Visit GetVisitByReferenceCode(string systemCode, string referenceCode)
        {
            // Returns null when no non-deleted visit has both codes.
            var doctorInfo = _context.Visits.AsQueryable().Where(v => v.HisCode.Equals(systemCode) && v.ReferenceCode.Equals(referenceCode) && v.IsDeleted == false).FirstOrDefault();

            return doctorInfo;
        }
        /// <summary>
        /// Replaces the whole tag list and the derived AllTags text. It refuses, and logs an error,
        /// when no modifying user name is given.
        /// </summary>
        public bool UpdateVisitTag(ObjectId visitId, List<string> tagName, string modifyBy)
        {
            try
            {
                if (string.IsNullOrEmpty(modifyBy))
                {
                    // The logger is created here on each call, not held as a field.
                    ILog _logger = LogManager.GetLogger(typeof(VisitRepository));
                    _logger.Error("Empty Username VisitId " + visitId);
                    return false;
                }

                Visit visiInfo = GetVisit(visitId);
                if (visiInfo != null)
                {
                    // The treatment modified date is bumped before the visit is written, even
                    // though the tag writes may follow.
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visiInfo.PatientId);
                    var update = Builders<Visit>.Update
                            .Set(t => t.Tags, tagName);

                    // Tags and AllTags go out as two separate UpdateOne calls, so an exception
                    // between them leaves AllTags holding the old text.
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);

                    //update filter text
                    var tagText = string.Join("#", tagName);
                    // AllTags is the tag list joined with '#', e.g. ["fever", "cough"] becomes
                    // "fever#cough" and a one-tag list has no '#'.
                    var updateFilter = Builders<Visit>.Update
                            .Set(t => t.AllTags, tagText);

                    _context.Visits.UpdateOne(t => t.Id == visitId, updateFilter);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }

        /// <summary>
        /// Overwrites the visit's date, doctor and care-team fields from request, then mirrors them
        /// onto the treatment-group entry for this patient and visit. An empty modifyBy returns
        /// false.
        /// </summary>
        public bool UpdateVisitInfoCoreIsCovid(ObjectId visitId, Visit request, string modifyBy)
        {
            try
            {
                if (string.IsNullOrEmpty(modifyBy))
                {
                    ILog _logger = LogManager.GetLogger(typeof(VisitRepository));
                    _logger.Error("Empty Username VisitId " + visitId);
                    return false;
                }

                Visit visiInfo = GetVisit(visitId);
                if (visiInfo != null)
                {
                    // Every listed field is set from request as given, so a null in request clears
                    // the stored value.
                    var update = Builders<Visit>.Update
                           .Set(t => t.VisitDate, request.VisitDate)
                           .Set(t => t.DoctorId, request.DoctorId)
                           .Set(t => t.VisitDate, request.VisitDate)
                           .Set(t => t.DateOfDiagnosis, request.DateOfDiagnosis)
                           .Set(t => t.DateOfSymptom, request.DateOfSymptom)
                           .Set(t => t.DoctorInCareDoct, request.DoctorInCareDoct)
                           .Set(t => t.NursingInCare, request.NursingInCare)
                           .Set(t => t.Pharmacist, request.Pharmacist)
                           .Set(t => t.Psychiatrist, request.Psychiatrist)
                           .Set(t => t.Coordinator, request.Coordinator)
                           .Set(t => t.Volunteer, request.Volunteer);

                    _context.Visits.UpdateOne(t => t.Id == visitId, update);

                    //Update treatment
                    var patientId = visiInfo.PatientId;
                    // The treatment entry must match both the visit's patient and this visit; only
                    // the first match is updated, and none means only the visit changes.
                    var filterTreatment = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.PatientId.Equals(patientId) && t.VisitId == visitId).FirstOrDefault();
                    if (filterTreatment != null)
                    {
                        filterTreatment.DateOfDiagnosis = request.DateOfDiagnosis;
                        filterTreatment.DoctorId = request.DoctorId;
                        filterTreatment.VisitDate = request.VisitDate;
                        filterTreatment.DateOfSymptom = request.DateOfSymptom;
                        filterTreatment.DoctorInCareDoct = request.DoctorInCareDoct;
                        filterTreatment.NursingInCare = request.NursingInCare;
                        filterTreatment.Pharmacist = request.Pharmacist;
                        filterTreatment.Psychiatrist = request.Psychiatrist;
                        filterTreatment.Coordinator = request.Coordinator;
                        filterTreatment.Volunteer = request.Volunteer;

                        // Each stored name is refreshed only when its id has a value and the user
                        // is found. Otherwise the previous name is kept, even if the id was just
                        // cleared or changed.
                        if (filterTreatment.DoctorInCareDoct.HasValue)
                        {
                            var doctorInCareDoctorInfo = _usersRepository.GetUserByUserId(filterTreatment.DoctorInCareDoct.Value);

                            if (doctorInCareDoctorInfo != null)
                            {
                                filterTreatment.DoctorInCareDoctName = doctorInCareDoctorInfo.GetFullName();
                            }
                        }

                        if (filterTreatment.NursingInCare.HasValue)
                        {
                            var nursingInCareInfo = _usersRepository.GetUserByUserId(filterTreatment.NursingInCare.Value);

                            if (nursingInCareInfo != null)
                            {
                                filterTreatment.NursingInCareName = nursingInCareInfo.GetFullName();
                            }
                        }

                        if (filterTreatment.Pharmacist.HasValue)
                        {
                            var pharmacistInfo = _usersRepository.GetUserByUserId(filterTreatment.Pharmacist.Value);

                            if (pharmacistInfo != null)
                            {
                                filterTreatment.PharmacistName = pharmacistInfo.GetFullName();
                            }
                        }

                        if (filterTreatment.Psychiatrist.HasValue)
                        {
                            var psychiatristInfo = _usersRepository.GetUserByUserId(filterTreatment.Psychiatrist.Value);

                            if (psychiatristInfo != null)
                            {
                                filterTreatment.PsychiatristName = psychiatristInfo.GetFullName();
                            }
                        }

                        if (filterTreatment.Coordinator.HasValue)
                        {
                            var coordinatorInfo = _usersRepository.GetUserByUserId(filterTreatment.Coordinator.Value);

                            if (coordinatorInfo != null)
                            {
                                filterTreatment.CoordinatorName = coordinatorInfo.GetFullName();
                            }
                        }

                        if (filterTreatment.Volunteer.HasValue)
                        {
                            var volumteertInfo = _usersRepository.GetUserByUserId(filterTreatment.Volunteer.Value);

                            if (volumteertInfo != null)
                            {
                                filterTreatment.VolunteerName = volumteertInfo.GetFullName();
                            }
                        }
                        // ReplaceOne writes the whole in-memory document back, so it includes the
                        // fields copied above and the refreshed names.
                        _context.TreatmentPatientGroups.ReplaceOne(t => t.Id == filterTreatment.Id, filterTreatment);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }
    }
}
