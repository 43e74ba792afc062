/*
 * Updates stored prescriptions and prescription samples in MongoDB through the shared _context
 * collections. Sample edits and medication-line edits overwrite chosen fields. Each of the three
 * status methods first reads the current prescription, so its present Status can be copied into
 * OldStatus in the same update that writes the new status. The status methods report success only
 * when the write was acknowledged and changed a document, and they log exceptions as fatal before
 * rethrowing them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DoctorServer.Controllers.Interface;

using DynamicExpresso;
using MongoDB.Bson;
using MongoDB.Driver;

using DoctorServer.Models;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Conventions;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using log4net;

namespace DoctorServer.Controllers.Repository
{
    public partial class PrecriptionRepository : IPrecriptionRepository
    {
        /// <summary>
        /// Overwrites the title, doctor comment, modified date and the whole MedicationRequests
        /// list of the sample whose Id matches. It returns false when no sample has that Id, and
        /// also when every value equals what is already stored.
        /// </summary>
        public async Task<bool> UpdatePrescriptionSample(PrescriptionSample sample)
        {

            try
            {

                UpdateDefinition<PrescriptionSample> update =
                    Builders<PrescriptionSample>.Update
                        .Set(s => s.Title, sample.Title)
                        .Set(s => s.DoctorComment, sample.DoctorComment)
                        .Set(s => s.ModifiedDate, sample.ModifiedDate)
                        .Set(s => s.MedicationRequests, sample.MedicationRequests);

                var cuResult = _context.PrescriptionSamples.UpdateOne(
                    t => t.Id == sample.Id,
                    update);

                return cuResult.ModifiedCount > 0;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Edits one medication line by writing the prescription's whole MedicationRequests array
        /// back from the copy read here.
        /// </summary>
        public async Task<MedicationPrescriptionDetailRequest> UpdatePrescriptionDetail(
            ObjectId prescriptionId,
            MedicationPrescriptionDetailRequest medicationRequest
        )
        {

            try
            {
                var updatePrescription = _context.Prescriptions.Find(t => t.Id == prescriptionId).FirstOrDefault();
                // A missing prescription or a null MedicationRequests list means nothing is
                // written.
                if (updatePrescription != null && updatePrescription.MedicationRequests != null)
                {
                    // Lines are matched on Id, and only the first match is edited.
                    var mRequest = updatePrescription.MedicationRequests.Where(p => p.Id == medicationRequest.Id).FirstOrDefault();
                    // When no line matches, execution still reaches the update below, which writes
                    // the unchanged list back.
                    if (mRequest != null)
                    {
                        mRequest.MedicationId = medicationRequest.MedicationId;
                        mRequest.MedicationName = medicationRequest.MedicationName;
                        mRequest.MedicationCode = medicationRequest.MedicationCode;
                        mRequest.ActiveIngredient = medicationRequest.ActiveIngredient;
                        mRequest.Content = medicationRequest.Content;
                        mRequest.UnitName = medicationRequest.UnitName;
                        mRequest.Amount = medicationRequest.Amount;
                        mRequest.ExistingAmount = medicationRequest.ExistingAmount;
                        mRequest.Text = medicationRequest.Text;
                    }

                    // The entire array is replaced, including the lines this call did not touch.
                    var update = Builders<Prescription>.Update.Set(s => s.MedicationRequests, updatePrescription.MedicationRequests);
                    var cuResult = _context.Prescriptions.UpdateOne(
                        t => t.Id == prescriptionId,
                        update
                    );

                }

                // The input is returned as is, whether or not a line matched or the update
                // modified anything.
                return medicationRequest;

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Records an export. The stored Status moves to OldStatus, and the status, exporter id,
        /// exporter name and export code come from the argument. It returns false when no
        /// prescription has the argument's Id.
        /// </summary>
        public async Task<bool> ExportPrescription(Prescription prescription)
        {

            try
            {
                var oldPrescription = _context.Prescriptions.Find(t => t.Id == prescription.Id).FirstOrDefault();
                if (oldPrescription != null)
                {
                    var update =
                   Builders<Prescription>.Update
                       .Set(s => s.OldStatus, oldPrescription.Status)
                       .Set(s => s.Status, prescription.Status)
                       .Set(s => s.ExporterId, prescription.ExporterId)
                       .Set(s => s.ExporterName, prescription.ExporterName)
                       .Set(s => s.ExportCode, prescription.ExportCode);

                    var cuResult = _context.Prescriptions.UpdateOne(
                        t => t.Id == prescription.Id,
                        update);
                    // ModifiedCount is 0 when all five set values equal the stored ones. For
                    // example, after two identical exports with status B, OldStatus and Status are
                    // both already B, so a third identical call returns false.
                    return cuResult.IsAcknowledged && cuResult.ModifiedCount > 0;
                }
            }
            catch (Exception e)
            {
                // The error is logged as fatal here before it propagates to the caller.
                LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(e);
                throw e;
            }

            return false;
        }

        /// <summary>
        /// Records an approval decision. It stores the previous status, the new status, the
        /// message, the approver's id and full name, and the server's local time as ApprovedDate.
        /// </summary>
        public async Task<bool> ConvertToExport(ObjectId prescriptionId, PrescriptionStatus status, string message,User approver)
        {

            try
            {
                var prescription = _context.Prescriptions.Find(t => t.Id == prescriptionId).FirstOrDefault();
                if (prescription != null)
                {
                    // approver is dereferenced inside the try, so a null approver raises an
                    // exception that is logged and rethrown.
                    var update =
                   Builders<Prescription>.Update
                       .Set(s => s.OldStatus, prescription.Status)
                       .Set(s => s.Status, status)
                       .Set(s => s.ApproverMessage, message)
                       .Set(s => s.ApproverId, approver.Id)
                       .Set(s => s.ApproverName, approver.GetFullName())
                       .Set(s => s.ApprovedDate, DateTime.Now);
                    var cuResult = _context.Prescriptions.UpdateOne(
                        t => t.Id == prescriptionId,
                        update);
                    // Because ApprovedDate takes the current time on each call, a found
                    // prescription is normally modified even when the other values repeat.
                    return cuResult.IsAcknowledged && cuResult.ModifiedCount > 0;
                }
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(e);
                throw e;
            }

            return false;
        }

        /// <summary>
        /// Changes only the status, keeping the previous one in OldStatus. Approval and export
        /// fields are left as they are.
        /// </summary>
        public async Task<bool> ConvertToPrescription(ObjectId prescriptionId,PrescriptionStatus status)
        {

            try
            {
                var prescription = _context.Prescriptions.Find(t => t.Id == prescriptionId).FirstOrDefault();
                if (prescription != null)
                {
                    var update =
                     Builders<Prescription>.Update
                         .Set(s => s.OldStatus, prescription.Status)
                         .Set(s => s.Status, status);
                    var cuResult = _context.Prescriptions.UpdateOne(
                        t => t.Id == prescriptionId,
                        update);
                    // With the same status twice in a row, the second call finds OldStatus and
                    // Status already equal to it and returns false.
                    return cuResult.IsAcknowledged && cuResult.ModifiedCount > 0;
                }
            }
            catch (Exception e)
            {
                LogManager.GetLogger(typeof(PrecriptionRepository)).Fatal(e);
                throw e;
            }

            return false;
        }
    }


}
