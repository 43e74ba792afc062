/*
 * Reads and deletes prescription data held in MongoDB collections reached through the shared
 * _context. Listing by visit first looks up the visit, then fetches that visit's live
 * prescriptions and shapes each one into a response that carries the visit's date. Prescription
 * deletes are soft: they set IsDeleted so later listings filter them out. Prescription samples are
 * removed outright, and single medicine lines are pulled from their prescription's embedded list.
 * Each update-based delete reports success only when the server acknowledges the write and at
 * least one document actually changed.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using DoctorServer.Utilities;
using log4net;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DoctorServer.Controllers.Repository
{
    using Visit = Models.Visit;

    public partial class PrecriptionRepository : IPrecriptionRepository
    {
        /// <summary>
        /// Returns null when the visit id is unknown, and an empty list when the visit exists but
        /// has no matching prescriptions, so callers can tell the two cases apart. Prescriptions
        /// with an empty medicine list or marked deleted are left out, and the most recently
        /// modified one comes first. Both queries run synchronously through AsQueryable before the
        /// task is returned.
        /// </summary>
        public async Task<List<PrescriptionResponse>> GetByVisitId(ObjectId visitId)
        {
            try
            {
                var visit = _context.Visits.AsQueryable().FirstOrDefault(t => t.Id == visitId);
                if (visit != null)
                {
                    // Filtering and ordering are part of the database query. ToList fetches the
                    // rows, and the projection after it runs in memory, where the
                    // ObjectId-to-string conversions and the approver fallback are evaluated.
                    var lstPrescription = _context.Prescriptions.AsQueryable()
                        .Where(t => t.MedicationRequests.Count > 0 && t.VisitId == visitId && t.IsDeleted == false)
                        .OrderByDescending((t) => t.ModifiedDate).ToList()
                        .Select(t => new PrescriptionResponse
                        {
                            Id = t.Id.ToString(),
                            CreatorName = t.CreatorName,
                            CreatorId = t.CreatorId.ToString(),
                            CreatorRole = t.CreatorRole,
                            ApproverId = (int)t.Status >= (int)PrescriptionStatus.Approved &&
                                t.ApproverId == ObjectId.Empty ? t.ExporterId.ToString() : t.ApproverId.ToString(),
                            ApproverName = (int)t.Status >= (int)PrescriptionStatus.Approved &&
                            t.ApproverId == ObjectId.Empty ? t.ExporterName : t.ApproverName,
                            UpdatorId = t.UpdatorId.ToString(),
                            UpdatorName = t.UpdatorName,
                            ExporterId = t.ExporterId.ToString(),
                            ExporterName = t.ExporterName,
                            ExportCode = t.ExportCode,
                            MedicationRequests = t.MedicationRequests.Select(q => new MedicationPrescriptionDetailResponse
                            {
                                Id = q.Id.ToString(),
                                MedicationId = q.MedicationId.ToString(),
                                MedicationName = q.MedicationName,
                                MedicationCode = q.MedicationCode,
                                ActiveIngredient = q.ActiveIngredient,
                                UnitName = q.UnitName,
                                Amount = q.Amount,
                                ExistingAmount = q.ExistingAmount,
                                Text = q.Text,
                                Order = q.Order,
                                IsFunctionalFoods = q.IsFunctionalFoods,
                                Content = q.Content
                            }).ToList(),
                            Status = t.Status,
                            Title = t.Title,
                            VisitId = t.VisitId.ToString(),
                            CreatedDate = t.CreatedDate,
                            ModifiedDate = t.ModifiedDate,
                            ApprovedDate = t.ApprovedDate,
                            DoctorComment = t.DoctorComment,
                            VisitAgainAfter = t.VisitAgainAfter,
                            ReExaminationDate = t.ReExaminationDate,
                            PaymentMethod = t.PaymentMethod,
                            RecipientAddress = t.RecipientAddress,
                            RecipientName = t.RecipientName,
                            RecipientTimePlan = t.RecipientTimePlan,
                            RecipientNote = t.RecipientNote,
                            RecipientPhoneNo = t.RecipientPhoneNo,
                            VisitDate = visit.VisitDate
                        }).ToList();
                    return lstPrescription;
                }
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Marks one prescription deleted rather than removing it. Returns false when no
        /// prescription has that id. It also returns false for a prescription that is already
        /// deleted, because setting IsDeleted to true again leaves the document unchanged and
        /// MongoDB then reports a modified count of zero.
        /// </summary>
        public async Task<bool> DeletePrescription(ObjectId prescriptionId)
        {
            try
            {
                var prescription = await _context.Prescriptions.Find(t => t.Id == prescriptionId).FirstOrDefaultAsync();
                if (prescription != null)
                {
                    var updateData = Builders<Prescription>.Update
                        .Set(s => s.IsDeleted, true);
                    var result = await _context.Prescriptions.UpdateOneAsync(t => t.Id == prescriptionId, updateData);

                    return (result.IsAcknowledged && result.ModifiedCount > 0);
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Removes the sample document permanently. True is returned whether or not any sample had
        /// that id, so only a thrown exception signals failure.
        /// </summary>
        public async Task<bool> DeletePrescriptionSampleAsync(ObjectId sampleId)
        {
            try
            {
                await _context.PrescriptionSamples.DeleteOneAsync(t => t.Id == sampleId);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Soft-deletes every prescription of the patient in one update. False means none changed,
        /// for example when the patient has no prescriptions or all of them are already deleted.
        /// </summary>
        public async Task<bool> DeletePrescriptionByPatientId(ObjectId patientId)
        {
            try
            {
                var updateData = Builders<Prescription>.Update
                    .Set(s => s.IsDeleted, true);
                var result = await _context.Prescriptions.UpdateManyAsync(t => t.PatientId == patientId, updateData);

                return (result.IsAcknowledged && result.ModifiedCount > 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The prescription is read first so the method can return false when it is missing or has
        /// no medicine list. After that, the outcome rests on the database pull: if no line has
        /// medicationRequestId, nothing is pulled, ModifiedCount is zero and the method returns
        /// false.
        /// </summary>
        public async Task<bool> DeleteMedicationRequest(ObjectId prescriptionId, ObjectId medicationRequestId)
        {
            try
            {
                var prescription = await _context.Prescriptions.Find(t => t.Id == prescriptionId).FirstOrDefaultAsync();
                if (prescription != null && prescription.MedicationRequests != null)
                {
                    var medicationDetailRequest = prescription.MedicationRequests.Where(d => d.Id == medicationRequestId).FirstOrDefault();
                    prescription.MedicationRequests.Remove(medicationDetailRequest);
                    // Only the matched line is pulled from the stored medicine list, so other
                    // lines in the stored list are left as they are.
                    var updateData = Builders<Prescription>.Update
                        .PullFilter(s => s.MedicationRequests, d => d.Id == medicationRequestId);
                    var result = await _context.Prescriptions.UpdateOneAsync(t => t.Id == prescriptionId, updateData);

                    return (result.IsAcknowledged && result.ModifiedCount > 0);
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
