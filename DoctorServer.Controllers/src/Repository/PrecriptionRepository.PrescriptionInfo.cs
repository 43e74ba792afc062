/*
 * Updates stored prescriptions in MongoDB through three async methods that each look up a matching
 * document, build a field-by-field update and apply it with one UpdateOne call. Each returns true
 * only when the write is acknowledged and changed the document, and false when no document
 * matches. Any exception is logged as fatal and rethrown to the caller. The driver calls are
 * synchronous despite the async signatures. SetPrescriptionInfoInfo also notifies
 * _treatmentPatientGroupRepository for the patient after its update.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Core.Bindings;
using MongoDB.Driver.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using LogManager = log4net.LogManager;

namespace DoctorServer.Controllers.Repository
{
    public partial class PrecriptionRepository : IPrecriptionRepository
    {

        public async Task<bool> UpdatePrescriptionInfo(Prescription prescription)
        {
            
            try
            {

                // The found document's fields are not used here; it only gates the update. The
                // update below filters by the same Id again, so a document removed between the two
                // calls makes it match nothing and return false.
                var oldPresable = _context.Prescriptions.Find(t => t.Id == prescription.Id).FirstOrDefault();
                if (oldPresable !=null) { 
                // Only updater, recipient, payment and medication fields are overwritten; Status,
                // creator and doctor fields keep their stored values, while null inputs are
                // written as null.
                var updater = Builders<Prescription>.Update
                    .Set(s => s.UpdatorId, prescription.UpdatorId)
                    .Set(s => s.UpdatorName, prescription.UpdatorName)
                    .Set(s => s.RecipientName, prescription.RecipientName)
                    .Set(s => s.RecipientPhoneNo, prescription.RecipientPhoneNo)
                    .Set(s => s.RecipientAddress, prescription.RecipientAddress)
                    .Set(s => s.PaymentMethod, prescription.PaymentMethod)
                    .Set(s => s.RecipientTimePlan, prescription.RecipientTimePlan)
                    .Set(s => s.RecipientNote, prescription.RecipientNote)
                    .Set(s => s.MedicationRequests, prescription.MedicationRequests);

                var updateResult = _context.Prescriptions
                        .UpdateOne(t => t.Id == prescription.Id, updater);

                    // ModifiedCount is 0 when every value equals the stored one, so resubmitting
                    // identical data returns false although the document exists.
                    return updateResult.IsAcknowledged
                            && updateResult.ModifiedCount > 0;
                }


                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);

                throw ex;
            }
        }

        public async Task<bool> SetPrescriptionInfoInfo(Prescription prescription)
        {
            try
            {

                // The stored document is read so its current Status can be copied into OldStatus
                // before Status is replaced, keeping one step of history: stored "A", incoming "B"
                // gives OldStatus "A", Status "B".
                var item = _context.Prescriptions.Find(t => t.Id == prescription.Id).FirstOrDefault();
                if (item != null)
                {
                    var updater = Builders<Prescription>.Update
                    .Set(s => s.OldStatus, item.Status)
                    .Set(s => s.Status, prescription.Status)
                    .Set(s => s.MedicationRequests, prescription.MedicationRequests)
                    .Set(s => s.CreatorId, prescription.CreatorId)
                    .Set(s => s.CreatorName, prescription.CreatorName)
                    .Set(s => s.CreatorRole, prescription.CreatorRole)

                    .Set(s => s.DoctorComment, prescription.DoctorComment)
                    .Set(s => s.VisitAgainAfter, prescription.VisitAgainAfter)
                    .Set(s => s.ReExaminationDate, prescription.ReExaminationDate)

                    .Set(s => s.RecipientName, prescription.RecipientName)
                    .Set(s => s.RecipientPhoneNo, prescription.RecipientPhoneNo)
                    .Set(s => s.RecipientAddress, prescription.RecipientAddress)
                    .Set(s => s.PaymentMethod, prescription.PaymentMethod)
                    .Set(s => s.RecipientTimePlan, prescription.RecipientTimePlan)
                    .Set(s => s.RecipientNote, prescription.RecipientNote);


                    var updateResult = _context.Prescriptions
                            .UpdateOne(t => t.Id == prescription.Id, updater);

                    // Runs after the update whatever its outcome, using PatientId from the input
                    // rather than the stored document; it is skipped when no group repository was
                    // supplied.
                    if (_treatmentPatientGroupRepository != null)
                    {
                        _treatmentPatientGroupRepository.SetTotalNewPrescription(prescription.PatientId);
                    }
                    return updateResult.IsAcknowledged
                            && updateResult.ModifiedCount > 0;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);

                throw ex;
            }
        }

        public async Task<bool> SetClinicNote(ObjectId visitId, DateTime? ReExaminationDate, string Note)
        {

            try
            {

                // Prescriptions with no medication requests or marked deleted are ignored; if
                // several remain for the visit, sorting by CreatedDate descending picks the
                // newest.
                var item = _context.Prescriptions.Find(t => t.MedicationRequests.Count>0 && t.VisitId == visitId && t.IsDeleted==false).SortByDescending(t => t.CreatedDate).FirstOrDefault();
                if (item != null)
                {
                    // ModifiedDate receives a fresh local timestamp, so a matched document
                    // normally counts as modified even when the date and note are unchanged.
                    var updater = Builders<Prescription>.Update
                    .Set(s => s.ModifiedDate, DateTime.Now)
                    .Set(s => s.ReExaminationDate, ReExaminationDate)
                    .Set(s => s.DoctorComment, Note);


                    var updateResult = _context.Prescriptions
                            .UpdateOne(t => t.Id == item.Id, updater);

                    return updateResult.IsAcknowledged
                            && updateResult.ModifiedCount > 0;
                }
                else
                {
                    // Reached when the visit has no qualifying prescription.
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(ex);

                throw ex;
            }
        }
    }
}
