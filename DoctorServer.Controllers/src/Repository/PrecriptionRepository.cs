using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MongoDB.Bson;
using MongoDB.Driver;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using DoctorServer.Controllers.Interface;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using DoctorServer.Models.Response;

namespace DoctorServer.Controllers.Repository
{
    public partial class PrecriptionRepository : IPrecriptionRepository
    {
        private readonly DatabaseContext _context;
        private readonly ITokenRepository _tokenRepository;
        private readonly IOptions<AppSettings> appSettings;
        private readonly ITreatmentPatientGroupRepository _treatmentPatientGroupRepository;
        /// <summary>
        /// Only this constructor sets the token and group repositories.
        /// </summary>
        public PrecriptionRepository(IOptions<AppSettings> settings, ITokenRepository tokenRepository, ITreatmentPatientGroupRepository treatmentPatientGroupRepository)
        {
            appSettings = settings;
            this._tokenRepository = tokenRepository;
            _context = new DatabaseContext(settings);
            _treatmentPatientGroupRepository = treatmentPatientGroupRepository;
        }
        public PrecriptionRepository(IOptions<AppSettings> settings)
        {
            appSettings = settings;
            _context = new DatabaseContext(settings);
        }
        /// <summary>
        /// Reads the connection from the application config file. If either key is absent, the
        /// context is left unset.
        /// </summary>
        public PrecriptionRepository()
        {
            if (System.Configuration.ConfigurationManager.AppSettings["MongoConnectionString"] != null && System.Configuration.ConfigurationManager.AppSettings["MongoDatabase"] != null)
            {
                _context = new DatabaseContext(System.Configuration.ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), System.Configuration.ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            }


        }
#if false // AddMedicationRequest and AddPrecription are built from PrecriptionRepository.AddAndLoad.cs, whose copies fit the model.
        public async Task<MedicationPrescriptionDetailRequest> AddMedicationRequest(ObjectId prescriptionId, MedicationPrescriptionDetailRequest medicationRequest)
        {
            // Returns null without writing when the prescription does not exist.
            var precription = GetPrecriptionById(prescriptionId);
            if (precription != null)
            {
                if (medicationRequest.SequenceInTreatmentTemplate < 0)
                {
                    // A negative sequence means the line goes after the highest one present.
                    // DefaultIfEmpty makes an empty list yield 0, so the first line gets 1.
                    // Existing 1, 2 and 5 give 6.
                    medicationRequest.SequenceInTreatmentTemplate = precription.MedicationRequests.Select(t => t.SequenceInTreatmentTemplate).DefaultIfEmpty().Max();
                    medicationRequest.SequenceInTreatmentTemplate++;
                }
                // A fresh id is always assigned, replacing any id the caller set.
                medicationRequest.Id = ObjectId.GenerateNewId();
                var update = Builders<Prescription>.Update.Push(t => t.MedicationRequests, medicationRequest);
                await _context.Prescriptions.UpdateOneAsync(t => t.Id == prescriptionId, update);
                return medicationRequest;
            }
            return null;
        }

        public async Task<Prescription> AddPrecription(Prescription item)
        {
            try
            {
                await _context.Prescriptions.InsertOneAsync(item);
                return item;
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);
                throw ex;
            }

        }

#endif
        /// <summary>
        /// The medication lines as returned to the client, ids as strings; null stays null.
        /// </summary>
        private static List<MedicationPrescriptionDetailResponse> ToDetailResponses(List<MedicationPrescriptionDetailRequest> lines)
        {
            return lines?.Select(q => new MedicationPrescriptionDetailResponse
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
            }).ToList();
        }

        public bool ExportPdfUrl(Prescription prescription)
        {
            try
            {
                var item = _context.Prescriptions.Find(t => t.Id == prescription.Id).FirstOrDefault();
                if (item != null)
                {
                    // Prescriptions whose numeric status is 10 or lower move to Exported and take
                    // the caller's exporter. Above 10, the status and exporter stay as stored and
                    // only the PDF path changes.
                    if ((int)item.Status <= 10)
                    {
                        item.Status = PrescriptionStatus.Exported;
                        item.ExporterId = prescription.ExporterId;
                        item.ExporterName = prescription.ExporterName;
                    }


                    var update = Builders<Prescription>.Update.Set(s => s.PDFPath, prescription.PDFPath).Set(s => s.Status, item.Status).Set(s => s.ExporterId, item.ExporterId).Set(s => s.ExporterName, item.ExporterName);
                    var result = _context.Prescriptions.UpdateOne(t => t.Id == prescription.Id, update);
                    // ModifiedCount is 0 when every value already matches, so exporting the same
                    // path again on an already exported prescription returns false.
                    return result.IsAcknowledged && result.ModifiedCount > 0;
                }
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);
                throw ex;
            }
            return false;
            
        }

        public Prescription GetPrecriptionById(ObjectId id)
        {
            // Soft-deleted prescriptions are returned too, since IsDeleted is not checked.
            return _context.Prescriptions.AsQueryable().Where(t => t.Id == id).FirstOrDefault();
        }

        public async Task<List<PrescriptionResponse>> GetPrecriptionsByVisitId(ObjectId visitId)
        {
            var listResult = await Task.Run(() => _context.Prescriptions.AsQueryable().Where(t => t.VisitId == visitId && t.IsDeleted == false).OrderByDescending(t => t.CreatedDate).ToList());
            List<PrescriptionResponse> precripltionResult = new List<PrescriptionResponse>();
            // The practice comes from the current request's practice id, so this needs the
            // constructor that takes a token repository. With no matching practice, the printer
            // URI is null and both print flags are false.
            var practice = await Task.Run(() => _context.Practices.Find(t => t.Id == _tokenRepository.RequestProperties.CurrentPracticeId).FirstOrDefault());
            foreach (var item in listResult)
            {
                // Unlike the patient listing, medication lines are not copied into the response.
                PrescriptionResponse ps = new PrescriptionResponse {
                    Id = item.Id.ToString(),
                    VisitId = item.VisitId.ToString(),
                    CurrentIllness = item.CurrentIllness,
                    Conclusion = item.Conclusion,
                    ExaminationValue = item.ExaminationValue,
                    DoctorComment = item.DoctorComment,
                    CreatedDate = item.CreatedDate,
                    CreatorId = item.CreatorId.ToString(),
                    CreatorName = item.CreatorName,
                    ModifiedDate = item.ModifiedDate,
                    UpdatorId = item.UpdatorId.ToString(),
                    UpdatorName = item.UpdatorName,
                    PatientId = item.PatientId.ToString(),
                    ApprovedDate = item.ApprovedDate,
                    ApproverId = item.ApproverId.ToString(),
                    ApproverName = item.ApproverName,
                    ConfirmationPrinterUri = practice?.ConfirmationPrinterUri,
                    PromptPrintPrescription = practice?.PromptPrintPrescription ?? false,
                    DoNotPrintConfirmation = practice?.DoNotPrintConfirmation ?? false
                };
                precripltionResult.Add(ps);
            }
            return precripltionResult;
        }

        public List<Prescription> FilterPrecriptions(string medicationName, ObjectId creator, DateTime createdDateFrom, DateTime createdDateTo, int status, List<ObjectId> patientIds, List<ObjectId> visitIds, int skip, int take, out int total)
        {
            // CreatedDate must fall in a half-open range: from is inclusive, to is exclusive.
            var result = _context.Prescriptions.AsQueryable().Where(t => t.CreatedDate >= createdDateFrom && t.CreatedDate < createdDateTo && t.IsDeleted == false);
            if (!string.IsNullOrEmpty(medicationName))
            {
                // Both sides are uppercased so the substring match on MedicationCode or Content
                // ignores case.
                medicationName = medicationName.ToUpper();
                result = result.Where(t => t.MedicationRequests.Any(m => (m.MedicationCode.ToUpper().Contains(medicationName) || m.Content.ToUpper().Contains(medicationName))));
            }
            // Any negative status means no status filter.
            if (status > -1)
            {
                result = result.Where(t => (int)t.Status == status);
            }
            // A null or empty list means no patient filter. The same holds for visitIds below.
            if (patientIds != null && patientIds.Count > 0)
            {
                result = result.Where(t => patientIds.Contains(t.PatientId));
            }
            if (visitIds != null && visitIds.Count > 0)
            {
                result = result.Where(t => visitIds.Contains(t.VisitId));
            }
            // ObjectId.Empty means any creator.
            if (creator != ObjectId.Empty)
            {
                result = result.Where(t => t.CreatorId == creator);
            }
            // The total counts all matches before Skip and Take, so it describes the full result,
            // not the page.
            total = result.Count();
            return result.OrderByDescending(t => t.CreatedDate).Skip(skip).Take(take).ToList();

        }

        public List<Prescription> GetPrecriptionsByPatientId(ObjectId patientId)
        {
            // This overload compares the numeric status (9 or above), requires at least one
            // medication line, and leaves the order as returned.
            return _context.Prescriptions.AsQueryable().Where(t => t.MedicationRequests.Count > 0 && (int)t.Status >= 9 && t.PatientId == patientId && t.IsDeleted == false).ToList();
        }

        public async Task<List<PrescriptionResponse>> GetPrecriptionsByPatientId(ObjectId patientId, bool approved, int take = 0)
        {
            // The range is inclusive: statuses from Approved through Exported, newest first.
            var listResult = await Task.Run(() => _context.Prescriptions.AsQueryable().Where(t => t.PatientId == patientId && t.Status >= PrescriptionStatus.Approved && t.Status <= PrescriptionStatus.Exported && t.IsDeleted == false).OrderByDescending(t => t.CreatedDate).ToList());
            // Zero or a negative take returns every match. Otherwise trimming happens after the
            // full list is loaded.
            if(take > 0)
            {
                listResult = listResult.Take(take).ToList();
            }
            List<PrescriptionResponse> printResult = new List<PrescriptionResponse>();
            var practice = await Task.Run(() => _context.Practices.Find(t => t.Id == _tokenRepository.RequestProperties.CurrentPracticeId).FirstOrDefault());
            foreach (var item in listResult)
            {
                PrescriptionResponse pc = new PrescriptionResponse
                {
                    Id = item.Id.ToString(),
                    VisitId = item.VisitId.ToString(),
                    CurrentIllness = item.CurrentIllness,
                    Conclusion = item.Conclusion,
                    ExaminationValue = item.ExaminationValue,
                    DoctorComment = item.DoctorComment,
                    CreatedDate = item.CreatedDate,
                    CreatorId = item.CreatorId.ToString(),
                    CreatorName = item.CreatorName,
                    ModifiedDate = item.ModifiedDate,
                    UpdatorId = item.UpdatorId.ToString(),
                    UpdatorName = item.UpdatorName,
                    PatientId = item.PatientId.ToString(),
                    ApprovedDate = item.ApprovedDate,
                    ApproverId = item.ApproverId.ToString(),
                    ApproverName = item.ApproverName,
                    MedicationRequests = ToDetailResponses(item.MedicationRequests),
                    ConfirmationPrinterUri = practice?.ConfirmationPrinterUri,
                    PromptPrintPrescription = practice?.PromptPrintPrescription ?? false,
                    DoNotPrintConfirmation = practice?.DoNotPrintConfirmation ?? false
                };
                printResult.Add(pc);
            }
            return printResult;
        }


        public async Task<bool> RemoveMedicationRequest(ObjectId prescriptionId, ObjectId medicationRequestId)
        {
            // Removes every line with this id. The result is false when the prescription is
            // missing or holds no such line.
            var delete = Builders<Prescription>.Update.PullFilter(l => l.MedicationRequests, Builders<MedicationPrescriptionDetailRequest>.Filter.Eq(l => l.Id, medicationRequestId));
            var result = await _context.Prescriptions.UpdateOneAsync(t => t.Id == prescriptionId, delete);
            return result.IsAcknowledged && result.ModifiedCount > 0;
        }

        public async Task<bool> RemovePrescription(ObjectId prescriptionId)
        {
            try
            {
                // Soft delete: the document stays and listings filter on IsDeleted. Deleting an
                // already deleted prescription returns false.
                var deleteEvent = Builders<Prescription>.Update.Set(p => p.IsDeleted, true);
                var result = await _context.Prescriptions.UpdateOneAsync(t => t.Id == prescriptionId, deleteEvent);
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);
                throw ex;
            }

        }

        public async Task<bool> RemovePrescriptions(ObjectId patientId)
        {
            try
            {
                var deleteEvent = Builders<Prescription>.Update.Set(p => p.IsDeleted, true);
                // Marks every prescription of the patient. The result is true if at least one was
                // not already deleted.
                var result = await _context.Prescriptions.UpdateManyAsync(t => t.PatientId == patientId, deleteEvent);
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);
                throw ex;
            }
        }

        public string SharePrescription(ObjectId prescriptionId)
        {
            var prescription = _context.Prescriptions.AsQueryable().Where(t => t.Id == prescriptionId).FirstOrDefault();
            if (prescription != null)
            {
                // An existing token is reused only if it is shorter than 40 characters and
                // contains a hyphen. Anything else is replaced by a new token.
                if(!string.IsNullOrEmpty(prescription.ShareToken) && prescription.ShareToken.Length < 40 && prescription.ShareToken.Contains("-"))
                {
                    return prescription.ShareToken;
                }
                // The token is the 24 hex characters of the ObjectId, a hyphen, and the generated
                // part. With 12 generated characters that is 37, which passes the length check
                // above on the next call.
                string shareToken = prescriptionId.ToString() + "-" + Utilities.Utilities.RandomPasswordGenerator(12);
                var update = Builders<Prescription>.Update.Set(t => t.ShareToken, shareToken);
                _context.Prescriptions.UpdateOne(t => t.Id == prescription.Id, update);
                return shareToken;
            }
            // An empty string means no prescription has this id.
            return "";
        }

        public async Task<MedicationPrescriptionDetailRequest> UpdateMedicationRequest(ObjectId prescriptionId, MedicationPrescriptionDetailRequest medicationRequest)
        {
            var precription = GetPrecriptionById(prescriptionId);
            // Only the line whose id matches gets the six copied fields. All other lines are
            // written back as read.
            precription.MedicationRequests.ForEach(p =>
            {
                if (p.Id == medicationRequest.Id)
                {
                    p.Amount = medicationRequest.Amount;
                    p.Content = medicationRequest.Content;
                    p.MedicationName = medicationRequest.MedicationName;
                    p.MedicationCode = medicationRequest.MedicationCode;
                    p.BaseCode = medicationRequest.BaseCode;
                    p.Order = medicationRequest.Order;
                }
            });
            var update = Builders<Prescription>.Update.Set(t => t.MedicationRequests, precription.MedicationRequests);
            var result = await _context.Prescriptions.UpdateOneAsync(t => t.Id == prescriptionId, update);
            // The request is returned as passed, whether or not a line with its id was found.
            return medicationRequest;
        }

        public async Task<bool> UpdateMedicationStatusAndCode(Prescription prescription)
        {
            try
            {
                // Only the status and export fields are written. Other fields of the passed
                // prescription are ignored.
                var update = Builders<Prescription>.Update.Set(t => t.OldStatus, prescription.OldStatus).Set(t => t.Status, prescription.Status)
                    .Set(t => t.ExporterId, prescription.ExporterId).Set(t => t.ExporterName, prescription.ExporterName).Set(t => t.ExportCode, prescription.ExportCode);
                var result = await _context.Prescriptions.UpdateOneAsync(t => t.Id == prescription.Id, update);
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);
                throw ex;
            }

        }

        public async Task<bool> UpdatePrescriptionStatus(ObjectId prescriptionId, PrescriptionStatus status)
        {
            try
            {
                var update = Builders<Prescription>.Update.Set(t => t.Status, status);
                var result = await _context.Prescriptions.UpdateOneAsync(t => t.Id == prescriptionId, update);
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);
                throw ex;
            }

        }
    }
}
