/*
 * Persists prescription changes to MongoDB: approval status transitions, full saves,
 * re-examination dates, general info, and reusable prescription samples (templates) that can be
 * created, listed, soft-deleted and merged back into a prescription. Writes go through the shared
 * `_context` collections, and the samples collection uses `Status` as a visibility flag: creation
 * sets 1, listing filters on 1, and removal sets -1. A prescription save also upserts a companion
 * `ForbidModifyPrecriptionEntity` record keyed by the prescription id. Merging a sample into a
 * prescription checks each sample medication against the medication catalogue and collects a
 * message for every item it skips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using MongoDB.Bson;
using MongoDB.Driver;
using log4net;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Linq.Expressions;
using Microsoft.Extensions.Options;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;
using System.Security.Claims;

namespace DoctorServer.Controllers.Repository
{
    public partial class PrecriptionRepository : IPrecriptionRepository
    {
        /// <summary>
        /// Builds one update per target status and applies it to the prescription with the given
        /// id. `New` and any status without a case leave `update` null, so nothing is written and
        /// false is returned. `approver` is dereferenced for every other status, so it must be
        /// non-null there. `Querying` records the approver as the submitter, while the approval and
        /// denial cases record them as the approver. `DateTime.Now` stores local server time.
        /// </summary>
        public async Task<bool> UpdatePrescriptionApprovingStatus(ObjectId prescriptionId, PrescriptionStatus status, string message, User approver)
        {
            UpdateDefinition<Prescription> update = null;
            var builder = Builders<Prescription>.Update;
            switch (status)
            {
                case PrescriptionStatus.New:
                    {
                        break;
                    }
                case PrescriptionStatus.Querying:
                    {
                        // Querying stores the acting user in the `SubmittedBy*` fields, not in
                        // `ApproverId`, and sets no date.
                        update = builder.Set(s => s.Status, status).Set(s => s.SubmittedById, approver.Id).Set(s => s.SubmittedBy,approver.GetFullName());
                        break;
                    }
                case PrescriptionStatus.Approved:
                    {
                        // `Approved` and `ApprovedWaitingForExam` produce identical updates apart
                        // from the status value itself.
                        update = builder.Set(s => s.Status, status).Set(s=>s.ApproverId,approver.Id).Set(s=>s.ApprovedDate, DateTime.Now);
                        break;
                    }
                case PrescriptionStatus.ApprovedWaitingForExam:
                    {
                        update = builder.Set(s => s.Status, status).Set(s => s.ApproverId, approver.Id).Set(s => s.ApprovedDate, DateTime.Now);
                        break;
                    }
                case PrescriptionStatus.Denied:
                    {
                        // For a denial, `ApproverMessage` is set only when a message is given, but
                        // `DeniedReason` is always set, so a null or empty message overwrites
                        // `DeniedReason` with that value.
                        update = builder.Set(s => s.Status, status);
                        if (!String.IsNullOrEmpty(message))
                        {
                            update = update.Set(s => s.ApproverMessage, message);
                        }
                        update = update.Set(s => s.DeniedReason, message).Set(s=> s.ApproverId, approver.Id).Set(s => s.ApprovedDate, DateTime.Now);
                        break;
                    }

            }
            if (update == null)
            {
                return false;
            }
            // The update result is not inspected, so true means an update was sent, even if no
            // document had this id.
            var result = await _context.Prescriptions.UpdateOneAsync(s => s.Id == prescriptionId,
                update);
            return true;
        }

        /// <summary>
        /// An id other than `ObjectId.Empty` means the prescription already exists, and only the
        /// listed content fields are overwritten. Status, approver and other fields are left as
        /// stored. An empty id inserts the whole object. In both cases the forbid-modify record is
        /// then ensured, and true is returned.
        /// </summary>
        public async Task<bool> SavePrescription(Prescription prescription)
        {
            var m_prescriptionId = prescription.Id;
            var function = "SavePrescription";
            var logger = LogManager.GetLogger("MongoDbErrorLogger");
            if (m_prescriptionId != ObjectId.Empty)
            {
                var update = Builders<Prescription>.Update
                        .Set(s => s.DosageDescription, prescription.DosageDescription)
                        .Set(s => s.MedicationRequests, prescription.MedicationRequests)
                        .Set(s => s.DoctorComment, prescription.DoctorComment)
                        .Set(s => s.Symptom, prescription.Symptom)
                        .Set(s => s.ICDCode, prescription.ICDCode)
                        .Set(s => s.ICD10Code, prescription.ICD10Code)
                        .Set(s => s.ICDName, prescription.ICDName)
                        .Set(s => s.ICDSubCode, prescription.ICDSubCode)
                        .Set(s => s.ReExaminationDate, prescription.ReExaminationDate)
                        .Set(s => s.ReExaminationNote, prescription.ReExaminationNote)
                        .Set(s => s.PrescriptionContent, prescription.PrescriptionContent)
                        .Set(s => s.PrescriptionPrintData, prescription.PrescriptionPrintData)
                        .Set(s => s.PrescriptionType, prescription.PrescriptionType);

                var result = await _context.Prescriptions.UpdateOneAsync(s => s.Id == prescription.Id, update);
                
            }
            else
            {
                // In this branch the id already equals `ObjectId.Empty`, which is
                // `default(ObjectId)`, so a fresh id is always generated before the insert. The
                // upsert below relies on that id.
                if (prescription.Id == null || prescription.Id == default(ObjectId))
                {
                    prescription.Id = ObjectId.GenerateNewId();
                }
                await _context.Prescriptions.InsertOneAsync(prescription);
            }

            string key = "prescriptId";
            string entities = prescription.Id.ToString();
            // Only `SetOnInsert` operators are used, so an existing record for this prescription
            // is left untouched. A new record gets Key "prescriptId" and Status 1. MongoDB also
            // copies the equality fields of the filter into an upserted document, so `PrescriptId`
            // is filled from the filter.
            var builder = Builders<ForbidModifyPrecriptionEntity>.Update.Combine(new UpdateDefinition<ForbidModifyPrecriptionEntity>[]
            {
                        Builders<ForbidModifyPrecriptionEntity>.Update.SetOnInsert("Key", key),
                        Builders<ForbidModifyPrecriptionEntity>.Update.SetOnInsert("Status", 1),
            });
            var options = new UpdateOptions { IsUpsert = true };
            // The filter matches on both the fixed key and the prescription id string, so repeated
            // saves of the same prescription find the same record rather than creating duplicates.
            await _context.ForbidModifyPrecriptionEntity.UpdateOneAsync((e) => (e.Key == key && e.PrescriptId == entities), builder, options);


            return true;
        }

        /// <summary>
        /// Applies the same re-examination date and note to every Approved prescription of the
        /// visit, and prescriptions in other statuses are not changed. A null date is stored as
        /// null, while a null note is stored as an empty string.
        /// </summary>
        public async Task<bool> SavePrescriptionReExaminationDateByVisit(ObjectId visitId, DateTime? ReExaminationDate, string Note)
        {
            Note = Note == null ? "" : Note;
            var update = Builders<Prescription>.Update.Set(s => s.ReExaminationDate, ReExaminationDate).Set(s => s.ReExaminationNote, Note);
            var result = await _context.Prescriptions.UpdateManyAsync(s => s.VisitId == visitId && s.Status == PrescriptionStatus.Approved, update);
            return true;
        }

        public async Task<bool> SaveGeneralInfo(Prescription prescription)
        {
            // Only `GeneralInfo` is written, and every other field of the stored prescription
            // keeps its value.
            var update = Builders<Prescription>.Update.Set(s => s.GeneralInfo, prescription.GeneralInfo);
            var result = await _context.Prescriptions.UpdateManyAsync(s => s.Id == prescription.Id, update);
            return true;
        }
        /// <summary>
        /// Function generate JWT token for digital signature
        /// </summary>
        private string generatePrescriptionJwtToken(Prescription prescription)
        {
            // generate token that is valid for 30 days
            var tokenHandler = new JwtSecurityTokenHandler();
            // The signing key is the ASCII bytes of the configured secret, so the same secret must
            // be used wherever these tokens are validated.
            var key = System.Text.Encoding.ASCII.GetBytes(appSettings.Value.Secret);
            // The token carries the prescription id and visit id as claims and expires 30 days
            // after creation.
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new Claim[] 
                { 
                    new Claim("prescriptId", prescription.Id.ToString()),
                    new Claim("visitId", prescription.VisitId.ToString())
                }),
                Expires = DateTime.Now.AddDays(30),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256")
            };
            var token = tokenHandler.CreateToken(tokenDescriptor);
            return tokenHandler.WriteToken(token);
        }
        

        /// <summary>
        /// Only samples with Status 1 are listed, so samples soft-deleted by
        /// `RemovePrescriptionSample` (Status -1) drop out of the group's list.
        /// </summary>
        public async Task<List<PrescriptionSample>> GetPrecriptionSamplesByGroupId(ObjectId groupId)
        {
            var result = await _context.PrescriptionSamples.Find(s => s.GroupId == groupId && s.Status == 1).ToListAsync();
            return result;
        }

        /// <summary>
        /// Copies the comment, type and medication lines of a prescription into a new active
        /// sample, enriches each line from the medication catalogue, then inserts it and returns
        /// the inserted object. `item.MedicationRequests` must be non-null because `Select` is
        /// called on it directly.
        /// </summary>
        public async Task<PrescriptionSample> CreatePrescriptionSample(Prescription item, string title, ObjectId creatorId, string creatorName, ObjectId groupId)
        {
            var sampleContent = new PrescriptionSample();
            
            sampleContent.CreatorId = creatorId;
            sampleContent.CreatorName = creatorName;
            sampleContent.Title = title;
            sampleContent.DoctorComment = item.DoctorComment;
            sampleContent.GroupId = groupId;
            sampleContent.PrescriptionType = item.PrescriptionType;
            sampleContent.PrintType = item.Type;
            sampleContent.Status = 1;
            // Only the listed medication fields are copied. The sample does not keep per-line ids,
            // dates or existing amounts from the prescription.
            sampleContent.MedicationRequests = item.MedicationRequests
                .Select(t => new MedicationPrescriptionSampleDetail
                {
                    MedicationId = t.MedicationId,
                    MedicationCode = t.MedicationCode,
                    MedicationName = t.MedicationName,
                    ActiveIngredient = t.ActiveIngredient,
                    IsFunctionalFoods = t.IsFunctionalFoods,
                    Content = t.Content,
                    UnitName = t.UnitName,
                    Amount = t.Amount,
                    Text = t.Text
                }).ToList();

            sampleContent.MedicationGroup = item.MedicationGroup;
           

            // This loop runs one catalogue query per line. A line whose medication no longer
            // exists, or has no manufacturer, is still saved but with `MedInfo` left unset.
            foreach(var med in sampleContent.MedicationRequests)
            {
                var medicationResult = await _context.Medications.Find(x => x.Id == med.MedicationId).FirstOrDefaultAsync();
                if (medicationResult == null)
                {
                    continue;
                }
                var manufacturer = medicationResult.Manufacturer;
                if (manufacturer == null)
                {
                    continue;
                }
                var country = manufacturer.Country;
                med.MedInfo = new MedicationObject
                {
                    Id = medicationResult.Id,
                    Country = country,
                    Manufacturer = manufacturer
                };
                   
            }

            await _context.PrescriptionSamples.InsertOneAsync(sampleContent);

            return sampleContent;
        }


        /// <summary>
        /// Replaces the whole stored sample whose id matches, with no upsert, so a sample with an
        /// unknown id is not created.
        /// </summary>
        public async Task<bool> SavePrescriptionSample(PrescriptionSample sample)
        {
            await _context.PrescriptionSamples.ReplaceOneAsync(s=>s.Id == sample.Id, sample);
            return true;
        }

        /// <summary>
        /// Create prescription from sample, validate links with medication to ensure links between medications and prescription still active
        /// </summary>
        public bool AddPrescriptionFromSample(ObjectId prescriptionId, ObjectId sampleId, out string errMsg, out Prescription newPres)
        {
            errMsg = "";
            newPres = new Prescription();
            try
            {
                var prescription = _context.Prescriptions.AsQueryable().Where(t => t.Id == prescriptionId).FirstOrDefault();
                if (prescription == null)
                {
                    LogManager.GetLogger(typeof(PrecriptionRepository)).Info($"CreatePrescriptionFromSample, not found prescription: {prescriptionId.ToString()}");
                    return false;
                }
                var sample = _context.PrescriptionSamples.AsQueryable().Where(t => t.Id == sampleId).FirstOrDefault();
                if (sample == null)
                {
                    LogManager.GetLogger(typeof(PrecriptionRepository)).Info($"CreatePrescriptionFromSample, not found prescription: {prescriptionId.ToString()}");
                    return false;
                }
                // An empty comment in the sample keeps the prescription's own comment instead of
                // clearing it.
                if (!String.IsNullOrEmpty( sample.DoctorComment))
                {
                    prescription.DoctorComment = sample.DoctorComment;
                }
               
                if(prescription.MedicationRequests == null)
                {
                    prescription.MedicationRequests = new List<MedicationPrescriptionDetailRequest>();
                }
                var allMedicationReq = new List<ObjectId>();
                allMedicationReq.AddRange(sample.MedicationRequests.Select(t => t.MedicationId));
                // Distinct ids let a single query fetch every catalogue entry the sample refers
                // to. The loop below then looks up each line in memory.
                allMedicationReq = allMedicationReq.Distinct().ToList();
                List<string> unvalidAddedMedication = new List<string>();
                 
                var medications = _context.Medications.AsQueryable().Where(t => allMedicationReq.Contains(t.Id)).ToList();
                foreach(var medication in sample.MedicationRequests)
                {
                    var dbMedication = medications.FirstOrDefault(t => t.Id == medication.MedicationId);
                    if (dbMedication != null)
                    {
                        // Each line must pass the checks in order: it must exist in the catalogue
                        // and be ACTIVE, have a code equal to the catalogue `PMRCode`, and have a
                        // matching name. The first failed check adds one message and skips the
                        // line.
                        if (dbMedication.Status != (int)MedicationStatus.ACTIVE)
                        {
                            unvalidAddedMedication.Add($"- Thuốc \"{medication.MedicationName}\" ID: {medication.MedicationId.ToString()} đã bị ẩn.");
                            continue;
                        }
                        if (String.IsNullOrEmpty(medication.MedicationCode))
                        {
                            unvalidAddedMedication.Add($"- Thuốc \"{medication.MedicationName}\" có mã/MedicationCode bị rỗng");
                            continue;
                        }
                        else
                        {
                            if (dbMedication.PMRCode != medication.MedicationCode)
                            {
                                unvalidAddedMedication.Add($"- Thuốc \"{medication.MedicationName}\" có mã/MedicationCode {medication.MedicationCode} không hợp lệ.");
                                continue;
                            }
                        }
                        if (dbMedication.Name != medication.MedicationName)
                        {
                            unvalidAddedMedication.Add($"- Tên thuốc \"{medication.MedicationName}\" không hợp lệ");
                            continue;
                        }
                        // The line is rejected here only when both the active ingredient and the
                        // content differ from the catalogue. A mismatch in just one of them lets
                        // the line through.
                        if(dbMedication.ActiveIngredient != medication.ActiveIngredient && dbMedication.Content != medication.Content)
                        {
                            unvalidAddedMedication.Add($"- Thuốc \"{medication.MedicationName}\" có hoạt chất/hàm lượng không hợp lệ. Bạn nên xóa thuốc này khỏi đơn và thêm lại");
                            continue;
                        }

                        // Lines are matched by `MedicationId`. For example, if the prescription
                        // already holds a medication with Amount 2 and the sample has Amount 5,
                        // the stored Amount becomes 5, not 7. If a sample lists the same
                        // medication twice, the second line overwrites the entry added by the
                        // first.
                        var exist = prescription.MedicationRequests.Find(e => e.MedicationId == medication.MedicationId);
                        if (exist != null)
                        {
                            // already exist, no need create new -> update amount
                            if (exist.Id == ObjectId.Empty)
                            {
                                exist.Id = ObjectId.GenerateNewId();
                            }
                            exist.Amount = medication.Amount;
                            exist.Text = medication.Text;
                            continue;
                        }
                        // New lines get a fresh id, `ExistingAmount` 0 and the current local time
                        // as `CreatedDate`.
                        prescription.MedicationRequests.Add(new MedicationPrescriptionDetailRequest
                        {
                            Id = ObjectId.GenerateNewId(),
                            MedicationId = medication.MedicationId,
                            MedicationName = medication.MedicationName,
                            MedicationCode = medication.MedicationCode,
                            ActiveIngredient = medication.ActiveIngredient,
                            UnitName = medication.UnitName,
                            Amount = medication.Amount,
                            ExistingAmount = 0,
                            Text = medication.Text,
                            CreatedDate = DateTime.Now,
                            Content = medication.Content,
                            IsFunctionalFoods = medication.IsFunctionalFoods
                        });
                    } else
                    {
                        unvalidAddedMedication.Add($"- Thuốc \"{medication.MedicationName}\" ID: {medication.MedicationId.ToString()} không tồn tại trong DM thuốc.");
                    }
                }
                // This count includes lines that were already on the prescription, so false here
                // means neither the prescription nor the sample contributed a valid line.
                if(prescription.MedicationRequests.Count == 0)
                {
                    return false;
                }
                var update = Builders<Prescription>.Update.Set(s => s.DoctorComment, prescription.DoctorComment)
                    .Set(s => s.MedicationRequests, prescription.MedicationRequests);
                _context.Prescriptions.UpdateOne(t => t.Id == prescriptionId, update);
                newPres = prescription;
                // Messages are joined as HTML. For example, two rejections A and B give "<br/>A\n
                // <br/>B", and no rejections leave `errMsg` as "".
                if(unvalidAddedMedication.Count>0)
                    errMsg = "<br/>"+string.Join("\n <br/>", unvalidAddedMedication);
            }
            catch (Exception ex)
            {
                // The exception is logged with both ids and then rethrown to the caller, so a
                // failure never returns false.
                LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal($"Exception in CreatePrescriptionFromSample, prescriptionId: {prescriptionId.ToString()}, sampleId: {sampleId.ToString()}", ex);
                throw ex;
            }
            return true;
        }


        /// <summary>
        /// Counts Approved prescriptions of the visit using the same filter as
        /// `GetApprovedPrecriptionsByVisitId`. The driver's long count is narrowed to int.
        /// </summary>
        public async Task<int> CountApprovedPrescriptionInVisit(ObjectId visitId)
        {
            var result = await _context.Prescriptions.Find(t => t.VisitId == visitId && t.Status == PrescriptionStatus.Approved).CountAsync();
            return (int)result;
        }

        public async Task<List<PrescriptionResponse>> GetApprovedPrecriptionsByVisitId(ObjectId visitId)
        {
            // Only APPROVED prescriptions of the visit are returned, as CountApprovedPrescriptionInVisit
            // counts them. Only the fields listed below are copied to the response.
            var result = await _context.Prescriptions.Find(t => t.VisitId == visitId && t.Status == PrescriptionStatus.Approved).ToListAsync();
            // Each stored prescription maps to one response, with ObjectId fields converted to
            // their string form.
            var response = new List<PrescriptionResponse>();
            foreach(var item in result)
            {
                response.Add(new PrescriptionResponse
                {
                    Action = item.Action,
                    BloodPressure = item.BloodPressure,
                    ApproverId = item.ApproverId.ToString(),
                    ApprovedDate = item.ApprovedDate,
                    CreatedDate = item.CreatedDate,
                    DaysOffWorkRequested = item.DaysOffWorkRequested,
                    DenialCause = item.DeniedReason,
                    Diag = item.Diag,
                    DosageDescription = item.DosageDescription,
                    Examiner = item.Examiner,
                    Height = item.Height,
                    Id = item.Id.ToString(),
                    IntendedForId = item.IntendedForId.ToString(),
                    IsEMR = item.IsEMR,
                    LabSampleCollectedDate = item.LabSampleCollectedDate,
                    ManagementMethod = item.ManagementMethod,
                    MedicationRequests = ToDetailResponses(item.MedicationRequests),
                    Message = item.ApproverMessage,
                    PatientName = item.PatientName,
                    PrescriptionContent = item.PrescriptionContent,
                    PrescriptionPrintData = item.PrescriptionPrintData,
                    PrescriptionTemplateCode = item.PrescriptionTemplateCode,
                    PrescriptionType = item.PrescriptionType,
                    Status = item.Status,
                    StatusString = item.StatusString,
                    SubmittedById = item.SubmittedById.ToString(),
                    SubmittedBy = item.SubmittedBy,
                    Symptom = item.Symptom,
                    Type = item.Type,
                    Unit = item.Unit,
                    VisitId = item.VisitId.ToString(),
                    Weight = item.Weight,
                    ICDCode = item.ICDCode
                });
            }
            return response;
        }

        /// <summary>
        /// This is a soft delete: the document stays in the collection, but Status -1 keeps it out
        /// of `GetPrecriptionSamplesByGroupId`. True is returned whether or not a sample matched.
        /// </summary>
        public async Task<bool> RemovePrescriptionSample(ObjectId sampleId)
        {
            var builder = Builders<PrescriptionSample>.Update.Set(x => x.Status, -1);
            await _context.PrescriptionSamples.UpdateOneAsync(t => t.Id == sampleId, builder);
            return true;
        }
    }
}
