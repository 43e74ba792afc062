/*
 * Updates visit records in MongoDB and builds the flat data a visit form needs. Both update
 * methods read the visit first and write nothing when it is absent, yet still return true; any
 * exception is rethrown to the caller. UpdateVisitInfo turns disease ids into id/name pairs and
 * stores them with the reason and clinical text. It then copies the reason to the patient's
 * treatment group when that group belongs to this visit, and logs the edit. GetCommonInfoForVisit
 * starts from the visit, fetches its patient, doctor, treatment group and COVID-19 intake record,
 * and copies chosen fields into one VisitReturnForForm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;
using DoctorServer.Utilities;
using DoctorServer.Models.Response;
using DoctorServer.Models.Utility;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        public bool UpdateVisitTestSampleId(ObjectId visitId, string testSampleId)
        {
            try
            {
                // Only this read decides whether to write; a missing visit leaves the method
                // returning true with nothing changed.
                var visit = GetVisit(visitId);
                if (visit != null)
                {
                    var update = Builders<Visit>.Update
                               .Set(t => t.TestSampleId, testSampleId);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        public bool UpdateVisitInfo(ObjectId visitId, string Reason, string ClinicalInfo, List<ObjectId> DiseaseIds, string modifyBy)
        {
            try
            {
                var visit = GetVisit(visitId);
                var pUser = _usersRepository.GetUserByUserName(modifyBy);
                List<DiseaseView> diseases = new List<DiseaseView>();
                if (visit != null)
                {
                    // Ids with no disease record are dropped without error, so [a, b] where only a
                    // exists stores one entry; an empty list replaces Diseases with an empty list.
                    foreach (var item in DiseaseIds)
                    {
                        var diseaseInfo = _diseaseRepository.GetById(item);
                        if (diseaseInfo != null)
                        {
                            diseases.Add(new DiseaseView { Id = item, Name = diseaseInfo.Name });
                        }
                    }

                    var update = Builders<Visit>.Update
                               .Set(t => t.ClinicalInfomation, ClinicalInfo)
                               .Set(t => t.VisitReason, Reason)
                               .Set(t=>t.Diseases, diseases);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    // The patient id is what is passed to GetById here; the VisitId check limits
                    // the reason copy to the group tied to this visit.
                    var treatmentPatientGroup = _treatmentPatientGroupRepository.GetById(visit.PatientId);
                    if (treatmentPatientGroup != null && treatmentPatientGroup.VisitId == visit.Id)
                    {
                        var updateTreatmentPatientGroup = Builders<TreatmentPatientGroup>.Update
                               .Set(t => t.VisitReason, Reason)
                               .Set(t => t.ModifiedDate, DateTime.Now)
                               ;
                        _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, updateTreatmentPatientGroup);
                    }
                    // An unknown modifyBy is logged by its raw name with the visit id; a known
                    // user is logged by user id with the whole visit.
                    if (pUser == null)
                    {
                        this.SaveLogVisit(visit.Id, modifyBy, LogEnum.EDIT_VISIT_INFO.getDescription(), LogEnum.EDIT_VISIT_INFO);
                    } else
                    {
                        this.SaveLogVisit(visit, pUser.Id, LogEnum.EDIT_VISIT_INFO.getDescription(), "", LogEnum.EDIT_VISIT_INFO);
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
        /// Expects the visit and its patient to exist, since both are dereferenced without null
        /// checks; doctor, treatment group and intake record may be missing.
        /// </summary>
        public VisitReturnForForm GetCommonInfoForVisit(ObjectId objectId)
        {
            var visit = this.GetVisit(objectId);
            var patientInfo = _context.Patients.AsQueryable().Where(v => v.Id == visit.PatientId).FirstOrDefault();
            var doctorInfo = _context.Users.AsQueryable().Where(v => v.Id == visit.DoctorId).FirstOrDefault();
            // Takes the patient's first treatment group, without matching it to this visit.
            var treatmentPatientGroup = _context.TreatmentPatientGroups.AsQueryable().Where(v => v.PatientId == visit.PatientId).FirstOrDefault();
            // The cast makes both sides of the comparison ObjectId? so it can match the intake
            // record's patient id.
            var receivingPatientCovid19 = _context.ReceivingPatientCovid19s.AsQueryable().Where(v => v.PatientId == (ObjectId?)visit.PatientId).FirstOrDefault();
            VisitReturnForForm visitReturnInfo = new VisitReturnForForm();
            visitReturnInfo.Id = objectId.ToString();
            visitReturnInfo.VisitDate = visit.VisitDate;
            
            visitReturnInfo.Address = visit.Address;
            visitReturnInfo.Sex = patientInfo.Sex;
            // A missing doctor leaves DoctorName null rather than failing.
            visitReturnInfo.DoctorName = doctorInfo?.GetFullName();
            visitReturnInfo.PatientName = visit.PatientName;
            visitReturnInfo.PatientSexText = visit.PatientSex.ToLabelString();
            visitReturnInfo.PatientCode = visit.PatientCode;
            visitReturnInfo.YOB = Utilities.Utilities.GetYOB(patientInfo.DOB);
            visitReturnInfo.DOBString = patientInfo.DOBString;
            visitReturnInfo.DOB = patientInfo.DOB;
            visitReturnInfo.DateOfBirth = patientInfo.DOBString;
            visitReturnInfo.CMND = patientInfo.IdNumber;
            visitReturnInfo.PhoneNo = patientInfo.PhoneNo;
            visitReturnInfo.VisitReason = visit.VisitReason;
            // The form date is the current UTC time shifted by the whole hours of the local UTC
            // offset, so minutes are dropped. With +7, 20:00 local on the 1st gives Day 1, and +5:30
            // adds 5 hours.
            var curretDatetime = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            var curretTimeZone = curretDatetime.Hours;
            var date = DateTime.UtcNow.AddHours(curretTimeZone);
            visitReturnInfo.Day = date.Day;
            visitReturnInfo.Month = date.Month;
            visitReturnInfo.Year = date.Year;
            if (treatmentPatientGroup != null)
            {
                // IsolationAddress is set to empty only when a group exists; otherwise it keeps
                // its default.
                visitReturnInfo.IsolationAddress = "";
                if (!string.IsNullOrEmpty(treatmentPatientGroup.PatientDiseases))
                {
                    // The stored list is separated by '#', so "a#b" becomes "a; b".
                    visitReturnInfo.PatientDiseases = treatmentPatientGroup.PatientDiseases.Replace("#", "; ");
                }
                // The symptom date falls back to the diagnosis date; with neither, DateOfSymptom
                // keeps its default.
                if (treatmentPatientGroup.DateOfSymptom.HasValue)
                {
                    visitReturnInfo.DateOfSymptom = treatmentPatientGroup.DateOfSymptom.Value;
                }
                else if (treatmentPatientGroup.DateOfDiagnosis.HasValue)
                {
                    visitReturnInfo.DateOfSymptom = treatmentPatientGroup.DateOfDiagnosis.Value;
                }
                if (treatmentPatientGroup.DateEndTreatmented.HasValue)
                {
                    visitReturnInfo.DateEndTreatmented = treatmentPatientGroup.DateEndTreatmented.Value;
                }
            }
            if (receivingPatientCovid19 != null)
            {
                if (receivingPatientCovid19.DateOfTestCovid.HasValue)
                {
                    visitReturnInfo.DateOfTestCovid = receivingPatientCovid19.DateOfTestCovid.Value;
                }
            }

            string diseasesString = "";
            // Names are joined with ", " and the trailing pair removed: A and B give "A, B, "
            // (length 6), cut to "A, B". The count check ensures at least two characters exist
            // before trimming; no diseases gives "".
            if(visit.Diseases != null && visit.Diseases.Count > 0)
            {
                foreach (var item in visit.Diseases)
                {
                    diseasesString += item.Name + ", ";
                }
                int count = diseasesString.Length;
                diseasesString = diseasesString.Substring(0, (count - 2));
            }

            visitReturnInfo.DiseasesString = diseasesString;
            // The "/" in a custom format is the current culture's date separator, and HH gives a
            // 24-hour time.
            visitReturnInfo.VisitDateString = visit.VisitDate.ToString("dd/MM/yyyy HH:mm");

            return visitReturnInfo;
        }
    }
}
