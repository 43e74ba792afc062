using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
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
        #region Lists and lookups

        /// <summary>
        /// The patient's non-deleted visits that belong to the group or were shared to it, newest
        /// first.
        /// </summary>
        public List<Visit> ListVisitOfPatientInGroup(ObjectId groupId, ObjectId patientId)
        {
            return _context.Visits.AsQueryable()
                .Where(t => t.PatientId == patientId && t.IsDeleted == false
                            && (t.GroupId == groupId || t.SharedToGroupIds.Contains(groupId)))
                .OrderByDescending(t => t.VisitDate)
                .ToList();
        }

        /// <summary>
        /// Non-deleted visits of the group, oldest visit date first.
        /// </summary>
        public List<Visit> AllVisitOfGroupOrderByAsc(ObjectId groupId)
        {
            return _context.Visits.AsQueryable()
                .Where(t => t.GroupId == groupId && t.IsDeleted == false)
                .OrderBy(t => t.VisitDate)
                .ToList();
        }

        /// <summary>
        /// The patient's earliest non-deleted visit by visit date, or null when there is none.
        /// </summary>
        public Visit GetFirstVisitOfPatient(ObjectId patientId)
        {
            return _context.Visits.AsQueryable()
                .Where(t => t.PatientId == patientId && t.IsDeleted == false)
                .OrderBy(t => t.VisitDate)
                .FirstOrDefault();
        }

        /// <summary>
        /// The patient's non-deleted visits, newest visit date first. Deleted visits are left out
        /// because callers pick one of these and then load it with GetVisit, which skips deleted
        /// visits.
        /// </summary>
        public List<Visit> GetVisitsByPatientId(ObjectId patientId)
        {
            return _context.Visits.AsQueryable()
                .Where(t => t.PatientId == patientId && t.IsDeleted == false)
                .OrderByDescending(t => t.VisitDate)
                .ToList();
        }

        /// <summary>
        /// Number of non-deleted visits of the patient.
        /// </summary>
        public long CountVisitByPatientId(ObjectId patientId)
        {
            return _context.Visits.CountDocuments(t => t.PatientId == patientId && t.IsDeleted == false);
        }

        /// <summary>
        /// Related visits of one visit: the visit, the visit it refers to through RefVisitId, and
        /// the visits that refer to either of them. See GetRelatedVisits(id, refVisitId).
        /// </summary>
        public List<Visit> GetRelatedVisits(ObjectId id)
        {
            // A missing visit or an unparsable RefVisitId leaves refVisitId empty, which matches
            // nothing extra.
            ObjectId refVisitId = ObjectId.Empty;
            var visit = GetVisit(id);
            if (visit != null)
            {
                ObjectId.TryParse(visit.RefVisitId, out refVisitId);
            }
            return GetRelatedVisits(id, refVisitId);
        }

        /// <summary>
        /// Related visits of the visit that carries this test sample id. Returns an empty list
        /// when no visit has it.
        /// </summary>
        public List<Visit> GetRelatedVisitsByTestSampleId(string testSampleId)
        {
            var visit = GetVisitByTestSampleId(testSampleId);
            if (visit == null)
            {
                return new List<Visit>();
            }
            return GetRelatedVisits(visit.Id);
        }

        /// <summary>
        /// Documents of a non-deleted visit. Returns an empty list when the visit is not found or
        /// has no documents.
        /// </summary>
        public List<VisitDocument> GetListDocumentByVisitId(ObjectId visitId)
        {
            var visit = GetVisit(visitId);
            return visit?.Documents ?? new List<VisitDocument>();
        }

        /// <summary>
        /// One document, looked up in the Documents of non-deleted visits. Null when not found.
        /// </summary>
        public VisitDocument DocumentById(ObjectId documentId)
        {
            var visit = _context.Visits.AsQueryable()
                .Where(t => t.IsDeleted == false && t.Documents.Any(d => d.Id == documentId))
                .FirstOrDefault();
            return visit?.Documents.FirstOrDefault(d => d.Id == documentId);
        }

        public Visit GetVisitHasNursingInCare(ObjectId patientId)
        {
            try
            {
                // Same rule as GetVisitHasDoctorInCare: any non-deleted visit of the patient with
                // the role set, in no defined order.
                return _context.Visits.AsQueryable().Where(t => t.IsDeleted == false && t.PatientId.Equals(patientId) && t.NursingInCare != null).FirstOrDefault();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public Visit GetVisitHasPharmacist(ObjectId patientId)
        {
            try
            {
                return _context.Visits.AsQueryable().Where(t => t.IsDeleted == false && t.PatientId.Equals(patientId) && t.Pharmacist != null).FirstOrDefault();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public Visit GetVisitHasPsychiatrist(ObjectId patientId)
        {
            try
            {
                return _context.Visits.AsQueryable().Where(t => t.IsDeleted == false && t.PatientId.Equals(patientId) && t.Psychiatrist != null).FirstOrDefault();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public Visit GetVisitHasCoordinator(ObjectId patientId)
        {
            try
            {
                return _context.Visits.AsQueryable().Where(t => t.IsDeleted == false && t.PatientId.Equals(patientId) && t.Coordinator != null).FirstOrDefault();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Non-deleted visits of the group (own or shared to it) with the same patient name,
        /// date-of-birth string and sex. Unless searchWith3Field is set, a given ID number, phone
        /// or address narrows the match, and a visit with that field blank is still kept, as in
        /// SearchDuplicatesVisitByUser.
        /// </summary>
        public List<Visit> SearchDuplicatesVisitByGroup(string fullName, string dob, Sex gender, string cmnd, string phone, string address, ObjectId groupId, bool searchWith3Field)
        {
            var listVisit = _context.Visits.AsQueryable()
                .Where(t => !t.IsDeleted
                            && t.PatientName == fullName
                            && t.DOBString == dob
                            && t.PatientSex == gender
                            && (t.GroupId == groupId || t.SharedToGroupIds.Contains(groupId)));
            if (!searchWith3Field)
            {
                if (!string.IsNullOrEmpty(cmnd))
                {
                    listVisit = listVisit.Where(t => t.IDNumber == cmnd || string.IsNullOrEmpty(t.IDNumber));
                }
                if (!string.IsNullOrEmpty(phone))
                {
                    listVisit = listVisit.Where(t => t.PhoneNo == phone || string.IsNullOrEmpty(t.PhoneNo));
                }
                if (!string.IsNullOrEmpty(address))
                {
                    listVisit = listVisit.Where(t => t.Address == address || string.IsNullOrEmpty(t.Address));
                }
            }
            return listVisit.ToList();
        }

        /// <summary>
        /// COVID-19 intake requests of the group. For the default group, requests without a group
        /// (null or empty GroupId) are included, as in ReceivingPatientCovid19Repository.GetByFilter.
        /// </summary>
        public List<ReceivingPatientCovid19> AllReceivingPatientOfGroup(ObjectId groupId, ObjectId defaultGroupId)
        {
            if (defaultGroupId != ObjectId.Empty && defaultGroupId == groupId)
            {
                return _context.ReceivingPatientCovid19s.AsQueryable()
                    .Where(t => t.GroupId == groupId || t.GroupId == ObjectId.Empty || t.GroupId == null)
                    .ToList();
            }
            return _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.GroupId == groupId).ToList();
        }

        #endregion

        #region Field updates

        /// <summary>
        /// Saves the visit reason, marks the treatment group modified, copies the reason to the
        /// patient's treatment group when it points at this visit, and logs at most once an hour
        /// per user and visit. Returns true even when no visit matches.
        /// </summary>
        public bool UpdateVisitReason(ObjectId visitId, string Reason, ObjectId modifyBy)
        {
            try
            {
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.VisitReason, Reason)
                            .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);

                    // Same rule as UpdateVisitInfo: only the group entry that points at this visit
                    // takes the new reason.
                    var treatmentPatientGroup = _treatmentPatientGroupRepository.GetById(visit.PatientId);
                    if (treatmentPatientGroup != null && treatmentPatientGroup.VisitId == visit.Id)
                    {
                        var updateTreatment = Builders<TreatmentPatientGroup>.Update
                                .Set(t => t.VisitReason, Reason);
                        _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, updateTreatment);
                    }

                    if (visit.DoctorId != ObjectId.Empty)
                    {
                        SaveLogVisitOncePerHour(visit, modifyBy, LogEnum.EDIT_VISIT_REASON);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Moves the visit to another room, storing the room id and name together, and logs the
        /// change. Returns true even when no visit matches.
        /// </summary>
        public bool UpdateVisitRoom(ObjectId visitId, ObjectId roomId, string roomName, ObjectId modifyBy)
        {
            try
            {
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.RoomId, roomId)
                            .Set(t => t.RoomName, roomName)
                            .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, modifyBy, LogEnum.EDIT_VISIT_ROOM.getDescription(), "", LogEnum.EDIT_VISIT_ROOM);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Sets the visit status and logs it under userId. Finished also stamps VisitEndDate. An
        /// empty modifyBy is rejected with false before anything is read; modifyBy is otherwise
        /// only checked, as in EditImage. Returns true even when no visit matches.
        /// </summary>
        public bool UpdateVisitStatus(ObjectId visitId, VisitStatus visitStatus, string modifyBy, ObjectId userId)
        {
            try
            {
                if (string.IsNullOrEmpty(modifyBy))
                {
                    LogManager.GetLogger(typeof(VisitRepository)).Error("Empty Username VisitId " + visitId.ToString());
                    return false;
                }

                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.Status, visitStatus)
                            .Set(t => t.ModifiedDate, DateTime.Now);
                    if (visitStatus == VisitStatus.Finished)
                    {
                        update = update.Set(t => t.VisitEndDate, DateTime.Now);
                    }
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, userId, LogEnum.UPDATE_VISIT_STATUS.getDescription(), "", LogEnum.UPDATE_VISIT_STATUS);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Saves the clinical information and logs at most once an hour per user and visit, like
        /// UpdateVisitConclusion. Returns true even when no visit matches.
        /// </summary>
        public bool UpdateVisitClinicalInfo(ObjectId visitId, string ClinicalInfo, ObjectId modifyBy)
        {
            try
            {
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.ClinicalInfomation, ClinicalInfo)
                            .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    if (visit.DoctorId != ObjectId.Empty)
                    {
                        SaveLogVisitOncePerHour(visit, modifyBy, LogEnum.EDIT_CLILIC_INFO);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Saves the sub-clinical (lab and imaging) conclusion and logs at most once an hour per
        /// user and visit, like UpdateVisitConclusion. Returns true even when no visit matches.
        /// </summary>
        public bool UpdateSubClinicalConclusion(ObjectId visitId, string SubClinicalConclusion, ObjectId modifyBy)
        {
            try
            {
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.SubClinicalConclusion, SubClinicalConclusion)
                            .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    if (visit.DoctorId != ObjectId.Empty)
                    {
                        SaveLogVisitOncePerHour(visit, modifyBy, LogEnum.EDIT_SUBCLILIC_CONCLU);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        #endregion

        #region Images and PDFs

        /// <summary>
        /// Appends the images to the visit, giving an Id to each image that has none, writes the
        /// whole list back and logs once. Returns true even when no visit matches.
        /// </summary>
        public bool SaveListImage(ObjectId id, List<VisitImage> images, ObjectId modifyBy)
        {
            try
            {
                Visit visit = GetVisit(id);
                if (visit != null)
                {
                    if (visit.Images == null)
                    {
                        visit.Images = new List<VisitImage>();
                    }
                    foreach (var image in images)
                    {
                        if (image.Id == ObjectId.Empty)
                        {
                            image.Id = ObjectId.GenerateNewId();
                        }
                        visit.Images.Add(image);
                    }
                    var update = Builders<Visit>.Update
                                                .Set(t => t.Images, visit.Images);
                    _context.Visits.UpdateOne(t => t.Id == id, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, modifyBy, LogEnum.ADD_OR_EDIT_IMAGE.getDescription(), "", LogEnum.ADD_OR_EDIT_IMAGE);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Appends the PDFs to the visit, the same way SaveListImage appends images.
        /// </summary>
        public bool SaveListPdf(ObjectId id, List<VisitPdf> pdfDocuments, ObjectId modifyBy)
        {
            try
            {
                Visit visit = GetVisit(id);
                if (visit != null)
                {
                    if (visit.PdfDocuments == null)
                    {
                        visit.PdfDocuments = new List<VisitPdf>();
                    }
                    foreach (var pdf in pdfDocuments)
                    {
                        if (pdf.Id == ObjectId.Empty)
                        {
                            pdf.Id = ObjectId.GenerateNewId();
                        }
                        visit.PdfDocuments.Add(pdf);
                    }
                    var update = Builders<Visit>.Update
                                                .Set(t => t.PdfDocuments, visit.PdfDocuments);
                    _context.Visits.UpdateOne(t => t.Id == id, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, modifyBy, LogEnum.ADD_OR_EDIT_PDF.getDescription(), "", LogEnum.ADD_OR_EDIT_PDF);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Removes an image and returns its stored URL through fileName, the same way RemovePdf
        /// handles PDFs.
        /// </summary>
        public bool RemoveImage(ObjectId visitId, ObjectId imageId, ref string fileName, ObjectId modifyBy)
        {
            // Cleared first so the caller gets an empty name when the visit or image is not found.
            fileName = string.Empty;
            try
            {
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    if (visit.Images != null)
                    {
                        VisitImage image = visit.Images.FirstOrDefault(t => t.Id == imageId);
                        if (image != null)
                        {
                            fileName = image.ImageURL;
                            visit.Images.Remove(image);
                        }
                    }
                    var update = Builders<Visit>.Update
                                                .Set(t => t.Images, visit.Images);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, modifyBy, LogEnum.DELETE_IMAGE.getDescription(), "", LogEnum.DELETE_IMAGE);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Soft-deletes the visit (IsDeleted) and returns through lastVisit the patient's newest
        /// remaining visit by visit date, or ObjectId.Empty when none is left. A null visit returns
        /// false with lastVisit empty.
        /// </summary>
        public bool DeleteVisit(Visit visit, out ObjectId lastVisit)
        {
            lastVisit = ObjectId.Empty;
            if (visit == null)
            {
                return false;
            }
            try
            {
                var update = Builders<Visit>.Update
                        .Set(t => t.IsDeleted, true)
                        .Set(t => t.ModifiedDate, DateTime.Now);
                _context.Visits.UpdateOne(t => t.Id == visit.Id, update);

                var last = GetVisitsByPatientId(visit.PatientId).FirstOrDefault();
                if (last != null)
                {
                    lastVisit = last.Id;
                }
                _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        #endregion

        #region Send mail log

        /// <summary>
        /// Writes the send count, last send time and content of an existing send record, found by
        /// its Id. Always returns true.
        /// </summary>
        public bool UpdateSendMailLog(SendEmailForPatient sendEmailForPatient)
        {
            var update = Builders<SendEmailForPatient>.Update
                    .Set(t => t.LastTimeSend, sendEmailForPatient.LastTimeSend)
                    .Set(t => t.TotalSend, sendEmailForPatient.TotalSend)
                    .Set(t => t.SubjectEmail, sendEmailForPatient.SubjectEmail)
                    .Set(t => t.ContentEmail, sendEmailForPatient.ContentEmail)
                    .Set(t => t.ContentType, sendEmailForPatient.ContentType)
                    .Set(t => t.PartnerReferId, sendEmailForPatient.PartnerReferId)
                    .Set(t => t.ModifiedDate, DateTime.Now);
            _context.SendEmailForPatients.UpdateOne(t => t.Id == sendEmailForPatient.Id, update);
            return true;
        }

        #endregion

        #region Treatment group names

        /// <summary>
        /// Refreshes the doctor and care-team names of a treatment group entry (found by its own
        /// Id) from the user records, then writes the entry back. A name is changed only when its
        /// id is set and the user is found. Returns null when the entry does not exist.
        /// </summary>
        public TreatmentPatientGroup UpdateAllName(ObjectId objectId)
        {
            var item = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.Id == objectId).FirstOrDefault();
            if (item != null)
            {
                if (item.DoctorId != ObjectId.Empty)
                    item.DoctorName = _usersRepository.GetUserByUserId(item.DoctorId)?.GetFullName() ?? item.DoctorName;
                if (item.DoctorInCareDoct.HasValue)
                    item.DoctorInCareDoctName = _usersRepository.GetUserByUserId(item.DoctorInCareDoct.Value)?.GetFullName() ?? item.DoctorInCareDoctName;
                if (item.NursingInCare.HasValue)
                    item.NursingInCareName = _usersRepository.GetUserByUserId(item.NursingInCare.Value)?.GetFullName() ?? item.NursingInCareName;
                if (item.Pharmacist.HasValue)
                    item.PharmacistName = _usersRepository.GetUserByUserId(item.Pharmacist.Value)?.GetFullName() ?? item.PharmacistName;
                if (item.Psychiatrist.HasValue)
                    item.PsychiatristName = _usersRepository.GetUserByUserId(item.Psychiatrist.Value)?.GetFullName() ?? item.PsychiatristName;
                if (item.Coordinator.HasValue)
                    item.CoordinatorName = _usersRepository.GetUserByUserId(item.Coordinator.Value)?.GetFullName() ?? item.CoordinatorName;
                if (item.Volunteer.HasValue)
                    item.VolunteerName = _usersRepository.GetUserByUserId(item.Volunteer.Value)?.GetFullName() ?? item.VolunteerName;

                _context.TreatmentPatientGroups.ReplaceOne(t => t.Id == item.Id, item);
            }
            return item;
        }

        #endregion

        #region Cập nhật từ HIS

        /// <summary>
        /// Overwrites the visit with the values sent by HIS; a null argument clears its field.
        /// Returns true even when no visit matches.
        /// </summary>
        public bool UpdateVisitFromHis(ObjectId id, ObjectId doctorId, DateTime visitDate, string visitReason, string clinicalInfomation, ObjectId roomId, string roomName, ObjectId presenterDoctor, List<DiseaseView> diseases, string DiagnoseInit, VisitService service)
        {
            try
            {
                Visit visit = GetVisit(id);
                if (visit != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.DoctorId, doctorId)
                            .Set(t => t.VisitDate, visitDate)
                            .Set(t => t.VisitReason, visitReason)
                            .Set(t => t.ClinicalInfomation, clinicalInfomation)
                            .Set(t => t.RoomId, roomId)
                            .Set(t => t.RoomName, roomName)
                            .Set(t => t.PresenterDoctor, presenterDoctor)
                            .Set(t => t.Diseases, diseases)
                            .Set(t => t.DiagnoseInit, DiagnoseInit)
                            .Set(t => t.Service, service)
                            .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Visits.UpdateOne(t => t.Id == id, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Replaces the visit's examination service. Returns true even when no visit matches.
        /// </summary>
        public bool UpdateVisitService(ObjectId id, VisitService service)
        {
            try
            {
                if (GetVisit(id) != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.Service, service)
                            .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Visits.UpdateOne(t => t.Id == id, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Clears the visit's examination service (stored as null) after HIS removed it. The visit
        /// itself is kept. Returns true even when no visit matches.
        /// </summary>
        public bool DeleteVisitServiceFromHis(ObjectId id)
        {
            try
            {
                if (GetVisit(id) != null)
                {
                    var update = Builders<Visit>.Update
                            .Set(t => t.Service, (VisitService)null)
                            .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Visits.UpdateOne(t => t.Id == id, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Writes visit.DoctorId onto the stored visit with the same Id. Only DoctorId (and
        /// ModifiedDate) change. Returns true whether or not a visit matched.
        /// </summary>
        public bool SetDoctor(Visit visit)
        {
            var update = Builders<Visit>.Update
                    .Set(t => t.DoctorId, visit.DoctorId)
                    .Set(t => t.ModifiedDate, DateTime.Now);
            _context.Visits.UpdateOne(t => t.Id == visit.Id, update);
            return true;
        }

        #endregion

        /// <summary>
        /// Writes the log unless the same user already logged the same change on this visit within
        /// the last hour, as UpdateVisitConclusion does.
        /// </summary>
        private void SaveLogVisitOncePerHour(Visit visit, ObjectId modifyBy, LogEnum logEnum)
        {
            string content = logEnum.getDescription();
            DateTime lastTime = DateTime.Now.AddMinutes(-Constants.LogExtenTime);
            var isExists = _context.VisitLogs.AsQueryable().Where(t => t.ModifiedDate > lastTime && t.UserId == modifyBy && t.Content.Equals(content) && t.ReferId == visit.Id).FirstOrDefault();
            if (isExists == null)
            {
                SaveLogVisit(visit, modifyBy, content, "", logEnum);
            }
        }
    }
}
