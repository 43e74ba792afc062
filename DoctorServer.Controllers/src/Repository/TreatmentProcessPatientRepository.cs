/*
 * Reads and writes the records that tie a patient to a treatment process, stored in MongoDB
 * through a DatabaseContext owned by each repository instance. Add expands the chosen process
 * template before inserting the record: it stores one dated Reminder per reminder sample and
 * copies the template's clinical form ids onto the record. UpdateEndTreatment sets the ended flag,
 * and GetByPatientId and GetListToRemind then leave those records out.
 */
using DoctorServer.Models;
using DynamicExpresso;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DoctorServer.Controllers.Interface;
using log4net;
using DoctorServer.Utilities;
using Newtonsoft.Json;
namespace DoctorServer.Controllers.Repository
{
    public class TreatmentProcessPatientRepository : ITreatmentProcessPatientRepository
    {
        private readonly DatabaseContext _context;

        public TreatmentProcessPatientRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }


        /// <summary>
        /// Reads the connection string and database name from application configuration; if either
        /// key is absent, the ToString call throws.
        /// </summary>
        public TreatmentProcessPatientRepository()
        {
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }

        public TreatmentProcessPatient GetById(ObjectId id)
        {
            return _context.TreatmentProcessPatients.AsQueryable().Where(en => en.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Only records whose treatment has not ended match. If a patient has several such records,
        /// the one returned depends on the order the server yields them.
        /// </summary>
        public TreatmentProcessPatient GetByPatientId(ObjectId id)
        {
            return _context.TreatmentProcessPatients.AsQueryable().Where(en => en.PatientId == id && en.IsEndTreatmented == false).FirstOrDefault();
        }

        public TreatmentProcessPatient GetByTreatmentProcessId(ObjectId id)
        {
            return _context.TreatmentProcessPatients.AsQueryable().Where(en => en.TreatmentProcessId == id).FirstOrDefault();
        }
        

        /// <summary>
        /// Flags every record of the patient, not only the active one. It returns true whatever the
        /// number of matched documents, including zero.
        /// </summary>
        public bool UpdateEndTreatment(ObjectId patientId)
        {

            var update = Builders<TreatmentProcessPatient>.Update
                                 .Set(t => t.IsEndTreatmented, true);
            _context.TreatmentProcessPatients.UpdateMany(u => u.PatientId == patientId, update);
            return true;
        }

        /// <summary>
        /// Gathers logs from all of the patient's records, ended or not, into one list sorted
        /// newest first. For example, logs dated 1 and 3 on one record and 2 on another come back
        /// as 3, 2, 1.
        /// </summary>
        public List<ProcessLog> GetLogsByPatientId(ObjectId id)
        {

            var query = _context.TreatmentProcessPatients.AsQueryable().Where(en => en.PatientId == id).ToList();
            var result = new List<ProcessLog>();
            foreach (var en in query)
            {
                foreach (var log in en.Logs)
                {
                    result.Add(log);
                }
            }
            result = result.OrderByDescending(en => en.DateModified).ToList();

            return result;
            
        }

        public bool Add(TreatmentProcessPatient request)
        {
            try
            {
                var treatment = _context.TreatmentProcesses.AsQueryable().Where(en => en.Id == request.TreatmentProcessId).FirstOrDefault();
                var patient = _context.Patients.AsQueryable().Where(en => en.Id == request.PatientId).FirstOrDefault();

                foreach (var en in treatment.ReminderSamples)
                {
                    // Each sample's ActiveDate is a day offset from the record's start. A start on
                    // the 10th with an offset of 3 gives a reminder on the 13th.
                    var activeDate = (request.ActiveDate).AddDays(en.ActiveDate);
                    var reminder = new Reminder
                    {
                        GroupId = request.GroupId,
                        PatientId = patient.Id,
                        PatientName = patient.GetFullName(),
                        PatientCode = patient.Code,
                        PatientPhoneNo = patient.PhoneNo,
                        Title = en.Title,
                        Detail = en.Detail,
                        ActiveDate = activeDate,
                        DoctorId = request.CreatorId,
                        DoctorName = request.CreatorName
                    };
                    // Reminders are inserted one at a time and before the record itself. An
                    // exception part way through therefore leaves the earlier reminders stored
                    // without their record.
                    _context.Reminders.InsertOne(reminder);
                }

                // Both lists are replaced, so only the template's form ids end up on the record.
                // Null and empty ids are skipped.
                request.ClinicalFormMobile = new List<ObjectId>();
                request.ClinicalFormWeb = new List<ObjectId>();
                foreach (var en in treatment.ClinicalInfoForms)
                {
                    if (en.ClinicalFormMobile != null && en.ClinicalFormMobile != ObjectId.Empty) request.ClinicalFormMobile.Add(en.ClinicalFormMobile.Value);
                    if (en.ClinicalFormWeb != null && en.ClinicalFormWeb != ObjectId.Empty) request.ClinicalFormWeb.Add(en.ClinicalFormWeb.Value);
                }



                _context.TreatmentProcessPatients.InsertOne(request);
            }
            catch (Exception ex)
            {
                var log = LogManager.GetLogger(typeof(TreatmentProcessRepository));
                // Logs the patient id with the exception, then rethrows it to the caller.
                log.Fatal("Exception in AddTreatmentProcessPatient, patientId: " + request.PatientId.ToString(), ex);
                throw ex;
            }


            return true;
        }

        public bool Update(TreatmentProcessPatient request, ObjectId oId)
        {
            try
            {
                // Only these four fields are replaced on record oId. The end flag and the clinical
                // form lists keep their stored values.
                var update = Builders<TreatmentProcessPatient>.Update
                                    .Set(t => t.TreatmentProcessId, request.TreatmentProcessId)
                                    .Set(t => t.TreatmentProcessName, request.TreatmentProcessName)
                                    .Set(t => t.ActiveDate, request.ActiveDate)
                                    .Set(t => t.Logs, request.Logs);
                _context.TreatmentProcessPatients.UpdateOne(en => en.Id == oId, update);
            }
            catch (Exception ex)
            {
                var log = LogManager.GetLogger(typeof(TreatmentProcessRepository));
                log.Fatal(ex);
            }
            // Exceptions are logged above rather than rethrown, so callers receive true whether or
            // not the write succeeded.
            return true;
        }

        public List<TreatmentProcessPatient> GetListToRemind()
        {
            var now = DateTime.Now;
            // Selects records that have not ended, have started by the local time now, and carry
            // at least one form list. Add always stores both lists, even empty ones, so every
            // record it inserts passes the last test.
            return _context.TreatmentProcessPatients.AsQueryable().Where(en => en.IsEndTreatmented == false && en.ActiveDate <= now && (en.ClinicalFormMobile != null || en.ClinicalFormWeb != null)).ToList();

        }
    }
}
