using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Repository
{
    public partial class PrecriptionRepository : IPrecriptionRepository
    {
        public async Task<MedicationPrescriptionDetailRequest> AddMedicationRequest(ObjectId prescriptionId, MedicationPrescriptionDetailRequest medicationRequest)
        {
            try
            {
                // An empty id gets a fresh one, so each medication line can be told apart and the
                // caller gets the id back.
                if (medicationRequest.Id == ObjectId.Empty)
                    medicationRequest.Id = ObjectId.GenerateNewId();
                var existingItem = _context.Prescriptions.Find(t => t.Id == prescriptionId).FirstOrDefault();
                // When no prescription has this id, nothing is written, but the request is still
                // returned with its id.
                if (existingItem != null)
                {
                    // A stored prescription may have no medication array yet; creating one keeps
                    // Add from throwing.
                    if (existingItem.MedicationRequests == null)
                        existingItem.MedicationRequests = new List<MedicationPrescriptionDetailRequest>();
                    existingItem.MedicationRequests.Add(medicationRequest);
                    // Set replaces the whole stored array with the loaded list plus the new line,
                    // so each existing line is written back as it was read.
                    var definition = Builders<Prescription>.Update
                        .Set(s => s.MedicationRequests, existingItem.MedicationRequests);
                    _context.Prescriptions.UpdateOne(t => t.Id == prescriptionId, definition);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return medicationRequest;
        }

        public async Task<Prescription> AddPrecription(Prescription item)
        {
            try
            {
                _context.Prescriptions.InsertOne(item);
                return item;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<int> CountPrescription(ObjectId visitId)
        {
            int result;
            try
            {
                // The >= test counts Saved and every status the enum orders after it.
                // Soft-deleted prescriptions are left out.
                result = _context.Prescriptions.AsQueryable()
                    .Where(t => t.VisitId == visitId
                        && t.Status >= PrescriptionStatus.Saved
                        && t.IsDeleted == false
                        ).Count();
            }
            catch (Exception ex)
            {
                // On any query failure the error is logged and the count is reported as 0 rather
                // than thrown.
                log4net.LogManager.GetLogger(typeof(TreatmentPatientGroupRepository)).Fatal(ex);
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Copies a prescription's medication lines into a group template. Line ids, ExistingAmount
        /// and Order are not carried over.
        /// </summary>
        public async Task<PrescriptionSample> CreatePrescriptionSample(string title, ObjectId creatorId,
            string creatorName, ObjectId groupId, Prescription item)
        {
            try
            {
                var sample = new PrescriptionSample
                {
                    Id = ObjectId.GenerateNewId(),
                    Title = title,
                    CreatorId = creatorId,
                    CreatorName = creatorName,
                    CreatedDate = DateTime.Now,
                    ModifiedDate = DateTime.Now,
                    GroupId = groupId,
                    MedicationRequests = new List<MedicationPrescriptionSampleDetail>(),
                    DoctorComment = item.DoctorComment
                };
                // item.MedicationRequests must not be null, or the loop throws, which is logged
                // and rethrown.
                foreach (var medicationRequest in item.MedicationRequests)
                {
                    sample.MedicationRequests.Add(new MedicationPrescriptionSampleDetail
                    {
                        MedicationId = medicationRequest.MedicationId,
                        MedicationName = medicationRequest.MedicationName,
                        MedicationCode = medicationRequest.MedicationCode,
                        Amount = medicationRequest.Amount,
                        Text = medicationRequest.Text,
                        ActiveIngredient = medicationRequest.ActiveIngredient,
                        UnitName = medicationRequest.UnitName,
                        Content = medicationRequest.Content,
                        IsFunctionalFoods = medicationRequest.IsFunctionalFoods
                    });
                }
                _context.PrescriptionSamples.InsertOne(sample);
                return sample;
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal($"Exception in CreatePrescriptionSample, title: {title}", ex);
                throw ex;
            }
        }

        public async Task<List<PrescriptionResponse>> GetPrecriptions(ObjectId visitId)
        {
            List<PrescriptionResponse> result;
            try
            {
                // Only saved-or-later, non-deleted prescriptions with at least one medication
                // line are listed, newest change first. ToList runs the query before the
                // projection, so the id-to-string mapping happens in memory.
                result = _context.Prescriptions.AsQueryable()
                    .Where(t => t.VisitId == visitId
                        && t.MedicationRequests.Count > 0
                        && t.Status >= PrescriptionStatus.Saved
                        && t.IsDeleted == false)
                    .OrderByDescending(t => t.ModifiedDate).ToList()
                    .Select(t => new PrescriptionResponse
                    {
                        Id = t.Id.ToString(),
                        MedicationRequests = t.MedicationRequests.Select(q => new MedicationPrescriptionDetailResponse
                        {
                            Id = q.Id.ToString(),
                            MedicationId = q.MedicationId.ToString(),
                            MedicationName = q.MedicationName,
                            MedicationCode = q.MedicationCode,
                            ActiveIngredient = q.ActiveIngredient,
                            Content = q.Content,
                            UnitName = q.UnitName,
                            Amount = q.Amount,
                            ExistingAmount = q.ExistingAmount,
                            Text = q.Text,
                            Order = q.Order,
                            IsFunctionalFoods = q.IsFunctionalFoods
                        }).ToList(),
                        Status = t.Status,
                        Title = t.Title,
                        VisitId = t.VisitId.ToString(),
                        CreatedDate = t.CreatedDate,
                        DoctorComment = t.DoctorComment,
                        VisitAgainAfter = t.VisitAgainAfter,
                        ReExaminationDate = t.ReExaminationDate
                    }).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

#if false // GetPrecriptionSamplesByGroupId is built from PrecriptionRepository.ApprovalSaveAndSamples.cs, whose Status filter hides removed samples.
        public async Task<List<PrescriptionSample>> GetPrecriptionSamplesByGroupId(ObjectId groupId)
        {
            try
            {
                // Templates are sorted by title for display, and only those of the given group are
                // returned.
                var result = _context.PrescriptionSamples.AsQueryable()
                    .Where(t => t.GroupId == groupId).OrderBy(en => en.Title).ToList();
                return result;
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PrecriptionRepository))
                    .Fatal($"Exception in GetPrecriptionSamplesByGroupId, groupId: {groupId.ToString()}", ex);
                throw ex;
            }
        }

#endif
        public async Task<List<PrescriptionResponse>> LoadPatientApprovedPrecriptions(ObjectId patientId,
            bool approved, int take)
        {
            List<PrescriptionResponse> result;
            try
            {
                // The status must match exactly: approved picks only Approved, otherwise only
                // Saved. Unlike the visit listing, prescriptions with no medication lines are
                // included.
                result = _context.Prescriptions.AsQueryable()
                    .Where(t => t.PatientId == patientId
                        && t.Status == (approved ? PrescriptionStatus.Approved : PrescriptionStatus.Saved)
                        && t.IsDeleted == false
                    )
                    .OrderByDescending(t => t.ModifiedDate)
                    .Take(take)
                    .ToList()
                    .Select(t => new PrescriptionResponse
                    {
                        Id = t.Id.ToString(),
                        MedicationRequests = ToDetailResponses(t.MedicationRequests),
                        Status = t.Status,
                        Title = t.Title,
                        VisitId = t.VisitId.ToString(),
                        CreatedDate = t.CreatedDate,
                        DoctorComment = t.DoctorComment,
                        VisitAgainAfter = t.VisitAgainAfter,
                        ReExaminationDate = t.ReExaminationDate
                    }).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        public async Task<Prescription> UpdatePrecription(Prescription item)
        {
            try
            {
                // Only these fields are overwritten. MedicationRequests, PatientId and CreatedDate
                // keep their stored values, so medication lines must be added through
                // AddMedicationRequest.
                var definition = Builders<Prescription>.Update
                     .Set(s => s.CreatorId, item.CreatorId)
                     .Set(s => s.CreatorName, item.CreatorName)
                     .Set(s => s.Status, item.Status)
                     .Set(s => s.DoctorComment, item.DoctorComment)
                     .Set(s => s.Title, item.Title)
                     .Set(s => s.VisitId, item.VisitId)
                     .Set(s => s.ModifiedDate, item.ModifiedDate)
                     .Set(s => s.IsDeleted, item.IsDeleted)
                     .Set(s => s.VisitAgainAfter, item.VisitAgainAfter)
                          .Set(s => s.ReExaminationDate, item.ReExaminationDate);
                // If no document has item.Id, nothing changes and the item is still returned.
                _context.Prescriptions.UpdateOne(t => t.Id == item.Id, definition);
                return item;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
