/*
 * Copies each medication's PMR code onto the medication requests stored in prescription samples
 * and prescriptions, and reports whether a medication code still appears in them. The migration
 * loads every sample, then every prescription, looks up the referenced medications by id, sets the
 * code on each request and writes the whole document back. The usage check counts matching
 * documents in both collections, samples first.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using DoctorServer.Utilities;
using MongoDB.Bson;
using MongoDB.Driver;

namespace DoctorServer.Controllers.Repository
{
    public partial class PrecriptionRepository : IPrecriptionRepository
    {
        public void MigrateMedicalCodeInPrescription()
        {
            try
            {
                // Loads the whole collection into memory before any write, so replacements made in
                // this loop do not affect what is iterated.
                foreach (var prescriptionSample in _context.PrescriptionSamples.AsQueryable().ToList()) {
                    if (prescriptionSample.MedicationRequests != null)
                    {
                        var medicationIds = prescriptionSample.MedicationRequests.Select(t => t.MedicationId).ToList();
                        // Runs one query per document, fetching only the medications this
                        // document's requests reference.
                        var medications = _context.Medications.AsQueryable().Where(t => medicationIds.Contains(t.Id)).ToList();
                        foreach (var item in prescriptionSample.MedicationRequests)
                        {
                            var medication = medications.Where(t => t.Id == item.MedicationId).FirstOrDefault();
                            // A request whose medication id matches no medication gets a null
                            // code, replacing whatever code it held.
                            item.MedicationCode = medication?.PMRCode;
                        }
                    }
                    // Replaces the full document even when it has no requests.
                    _context.PrescriptionSamples.ReplaceOne(t => t.Id == prescriptionSample.Id, prescriptionSample);
                }
                
                foreach (var prescription in _context.Prescriptions.AsQueryable().ToList()) {
                    if (prescription.MedicationRequests != null)
                    {
                        var medicationIds = prescription.MedicationRequests.Select(t => t.MedicationId).ToList();
                        var medications = _context.Medications.AsQueryable().Where(t => medicationIds.Contains(t.Id)).ToList();
                        foreach (var item in prescription.MedicationRequests)
                        {
                            var medication = medications.Where(t => t.Id == item.MedicationId).FirstOrDefault();
                            item.MedicationCode = medication?.PMRCode;
                        }
                    }
                    _context.Prescriptions.ReplaceOne(t => t.Id == prescription.Id, prescription);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns true only when no sample and no non-deleted prescription has a request carrying
        /// this code; any match returns false.
        /// </summary>
        public bool CheckMedicationCodeIsUsed(string code)
        {
            var sampleCount = _context.PrescriptionSamples.Count(t => t.MedicationRequests != null && t.MedicationRequests.Any(m => m.MedicationCode == code));
            if (sampleCount > 0)
            {
                return false;
            }

            // Comparing IsDeleted with not-true also counts prescriptions whose flag is null.
            // Samples are not filtered by deletion.
            var requestCount = _context.Prescriptions.Count(t => t.IsDeleted != true && t.MedicationRequests != null && t.MedicationRequests.Any(m => m.MedicationCode == code));
            if (requestCount > 0)
            {
                return false;
            }

            return true;
        }
    }
}
