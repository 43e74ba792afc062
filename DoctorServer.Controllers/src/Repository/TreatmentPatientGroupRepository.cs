/*
 * Stores and updates per-patient treatment-group records in a MongoDB collection, and keeps their
 * summary fields in step with observations, visits, prescriptions and intake records held in other
 * collections of the same database context. Most methods are one query followed by one UpdateOne
 * with a partial update. Those updates write only the listed fields, so other fields keep their
 * stored values. Several methods look records up by PatientId and others by the record's own Id or
 * VisitId, so callers must pass the matching kind of ObjectId. OTValues, a per-observation-type
 * list of latest values, is rebuilt by Add, UpdateOTValue and UpdateOTValues with the same
 * upsert-by-OTId rule. The SOS score is derived from vital-sign observations in
 * UpdateSOSRangeByVisit.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class TreatmentPatientGroupRepository : ITreatmentPatientGroupRepository
    {
        /// <summary>
        /// Every method reads and writes through this context; each repository instance builds its
        /// own from the settings it is given.
        /// </summary>
        private readonly DatabaseContext _context;

        private readonly IObservationRepository _observationRepository;
        /// <summary>
        /// Used by Add to resolve the observation types of a patient's observations in one batch
        /// call.
        /// </summary>
        private readonly IObservationTypeRepository _observationTypeRepository;
        /// <summary>
        /// Constructor for dependency injection: the database context comes from the injected app
        /// settings, and both collaborating repositories are supplied by the caller.
        /// </summary>
        public TreatmentPatientGroupRepository(IOptions<AppSettings> settings,
            IObservationRepository observationRepository,
            IObservationTypeRepository observationTypeRepository
            )
        {
            _context = new DatabaseContext(settings);

            _observationRepository = observationRepository;
            _observationTypeRepository = observationTypeRepository;
        }
        /// <summary>
        /// Constructor for use without dependency injection: connection string and database name
        /// come from the MongoConnectionString and MongoDatabase app settings. ToString() on a
        /// missing key throws here, so both keys must be configured.
        /// </summary>
        public TreatmentPatientGroupRepository()
        {
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            // The same two config values are wrapped in IOptions so the observation type
            // repository can be built with the settings-based constructor it expects.
            var settings = Options.Create(new AppSettings { MongoConnectionString = ConfigurationManager.AppSettings["MongoConnectionString"], MongoDatabase = ConfigurationManager.AppSettings["MongoDatabase"] });
            _observationTypeRepository = new ObservationTypeRepository(settings, new OTGroupRepository(settings));
        }
        /// <summary>
        /// Fills the new record's OTValues from every observation already stored for its PatientId,
        /// then inserts it. The argument itself is changed and returned, so the caller's object
        /// carries the filled list and, after InsertOne, the driver-assigned Id if it had none.
        /// </summary>
        public TreatmentPatientGroup Add(TreatmentPatientGroup treatmentPatientGroup)
        {
            var observations = _context.Observations.AsQueryable().Where(o => o.PatientId == treatmentPatientGroup.PatientId).ToList();
            // Collecting all type ids first lets one repository call fetch every needed
            // observation type instead of one query per observation.
            var observationTypeIds = observations.Select(t => t.OTId).ToList();
            var observationTypes = _observationTypeRepository.GetObservationTypeByIds(observationTypeIds);
            foreach (var observation in observations)
            {

                // The in-memory type list is searched per observation; each observation's type is
                // expected to be in the batch result, because OTCode is read from it below.
                var observationType = observationTypes.Where(t => t.Id == observation.OTId).FirstOrDefault();

                var OTValue = new OTValue
                {
                    OTId = observation.OTId.ToString(),
                    Value = ObservationHelper.GetStringValue(observation, observationType),
                    Code = observationType.OTCode
                };

                // Created lazily so a caller may pass a record with no list; an existing list is
                // kept and merged into.
                if (treatmentPatientGroup.OTValues == null)
                {
                    treatmentPatientGroup.OTValues = new List<OTValue>();
                }

                // Upsert keyed by the type id string: an entry for the same type is overwritten in
                // place, so the list holds at most one entry per type added here. When a patient
                // has several observations of one type, the one iterated last decides the value.
                // For example, readings 37.0 then 38.5 for the same type leave 38.5.
                var currentOtValue = treatmentPatientGroup.OTValues.Where(t => t.OTId == observationType.Id.ToString()).FirstOrDefault();
                if (currentOtValue != null)
                {
                    currentOtValue.Value = OTValue.Value;
                    currentOtValue.Code = OTValue.Code;
                }
                else
                {
                    treatmentPatientGroup.OTValues.Add(OTValue);
                }
            }

            _context.TreatmentPatientGroups.InsertOne(treatmentPatientGroup);
            return treatmentPatientGroup;
        }

        /// <summary>
        /// Returns true when at least one treatment-group record exists for the given patient id.
        /// </summary>
        public bool CheckPatientExist(ObjectId patientId)
        {
            return _context.TreatmentPatientGroups.AsQueryable().Where(t => t.PatientId == patientId).FirstOrDefault() == null ? false : true;
        }

        /// <summary>
        /// Despite the parameter usage elsewhere, the lookup is by PatientId, not by the record's
        /// Id; returns null when the patient has no record, and the first match if there are
        /// several.
        /// </summary>
        public TreatmentPatientGroup GetById(ObjectId patientId)
        {
            return _context.TreatmentPatientGroups.AsQueryable().Where(t => t.PatientId == patientId).FirstOrDefault();
        }

        /// <summary>
        /// Overwrites the listed profile, visit and group fields of an existing record matched by
        /// Id and stamps ModifiedDate with the local server time. Fields not listed, such as
        /// OTValues, SOSRange and the address fields, are left untouched.
        /// </summary>
        public TreatmentPatientGroup Update(TreatmentPatientGroup treatmentPatientGroup)
        {
            // Existence check by Id; when no record matches nothing is written, yet the input
            // object is still returned, so callers cannot tell from the result whether an update
            // happened.
            var isExists = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.Id.Equals(treatmentPatientGroup.Id)).FirstOrDefault();
            if (isExists != null)
            {
                var update = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.FirstName, treatmentPatientGroup.FirstName)
                    .Set(t => t.MiddleName, treatmentPatientGroup.MiddleName)
                    .Set(t => t.LastName, treatmentPatientGroup.LastName)
                    .Set(t => t.FullName, treatmentPatientGroup.FullName)
                    .Set(t => t.FullNameUnsign, treatmentPatientGroup.FullNameUnsign)
                    .Set(t => t.Sex, treatmentPatientGroup.Sex)
                    .Set(t => t.DOB, treatmentPatientGroup.DOB)
                    .Set(t => t.DOBString, treatmentPatientGroup.DOBString)
                    .Set(t => t.PhoneNo, treatmentPatientGroup.PhoneNo)
                    .Set(t => t.Email, treatmentPatientGroup.Email)
                    .Set(t => t.IdNumber, treatmentPatientGroup.IdNumber)
                    .Set(t => t.Address, treatmentPatientGroup.Address)
                    .Set(t => t.Avatar, treatmentPatientGroup.Avatar)
                    .Set(t => t.BHYTCode, treatmentPatientGroup.BHYTCode)
                    .Set(t => t.Addition_Images, treatmentPatientGroup.Addition_Images)
                    .Set(t => t.ValidDate, treatmentPatientGroup.ValidDate)
                    .Set(t => t.ExpireDate, treatmentPatientGroup.ExpireDate)
                    .Set(t => t.PatientType, treatmentPatientGroup.PatientType)
                    .Set(t => t.Color, treatmentPatientGroup.Color)
                    .Set(t => t.ShortName, treatmentPatientGroup.ShortName)
                    .Set(t => t.VisitId, treatmentPatientGroup.VisitId)
                    .Set(t => t.DoctorId, treatmentPatientGroup.DoctorId)
                    .Set(t => t.CreatorId, treatmentPatientGroup.CreatorId)
                    .Set(t => t.VisitType, treatmentPatientGroup.VisitType)
                    .Set(t => t.VisitReason, treatmentPatientGroup.VisitReason)
                    .Set(t => t.VisitDate, treatmentPatientGroup.VisitDate)
                    .Set(t => t.DateOfDiagnosis, treatmentPatientGroup.DateOfDiagnosis)
                    .Set(t => t.DateOfSymptom, treatmentPatientGroup.DateOfSymptom)
                    .Set(t => t.DoctorInCareDoct, treatmentPatientGroup.DoctorInCareDoct)
                    .Set(t => t.NursingInCare, treatmentPatientGroup.NursingInCare)
                    .Set(t => t.GroupId, treatmentPatientGroup.GroupId)
                    .Set(t => t.GroupName, treatmentPatientGroup.GroupName)
                    .Set(t => t.ModifiedDate, DateTime.Now)
                    .Set(t => t.ExaminedStatus, treatmentPatientGroup.ExaminedStatus);
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
            }
            return treatmentPatientGroup;
        }

        /// <summary>
        /// Writes only SOSRange for the record with the given Id. Any driver exception is logged
        /// and turned into a null return, which is how callers detect failure.
        /// </summary>
        public TreatmentPatientGroup UpdateSOSRange(TreatmentPatientGroup treatmentPatientGroup)
        {
            try
            {
                var update = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.SOSRange, treatmentPatientGroup.SOSRange);
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
                return treatmentPatientGroup;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
                return null;
            }
        }

        /// <summary>
        /// Sets the end-of-treatment flag, type and date on the first record of the patient and
        /// saves the whole document with ReplaceOne, so every field of the loaded copy is written
        /// back.
        /// </summary>
        public bool UpdateStatusTreatmentPatientGroup(ObjectId patientId, bool IsEnd, int TypeEnd, DateTime? DateEnd)
        {
            var treatment = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.PatientId == patientId).FirstOrDefault();
            if (treatment != null)
            {
                treatment.IsEndTreatmented = IsEnd;
                treatment.TypeEndTreatmented = TypeEnd;
                treatment.DateEndTreatmented = DateEnd;
                var result = _context.TreatmentPatientGroups.ReplaceOne(t => t.Id == treatment.Id, treatment);
                // ModifiedCount is zero when the stored document already had identical values, so
                // repeating the same call returns false even though the record is in the requested
                // state; a patient with no record also yields false.
                return result.IsAcknowledged && result.ModifiedCount > 0;
            }
            return false;
        }

        /// <summary>
        /// Recomputes a record's SOSRange from the vital-sign observations of one visit. The record
        /// is found through the visit's own PatientId together with the visit id; the patientId
        /// argument is used only in the log line.
        /// </summary>
        public TreatmentPatientGroup UpdateSOSRangeByVisit(ObjectId patientId, ObjectId currentVisit)
        {
            try
            {
                var visit = _context.Visits.AsQueryable().Where(t => t.Id.Equals(currentVisit)).FirstOrDefault();

                if (visit == null)
                {
                    // Unknown visit: nothing is changed and null is returned, the same result as a
                    // missing record or an error.
                    return null;
                }
                var treatmentPatientGroup = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.PatientId == visit.PatientId && t.VisitId == currentVisit).FirstOrDefault();
                if (treatmentPatientGroup == null)
                {
                    return null;
                }

                // Only observations of this visit in the vital_signs category count
                // towards the score.
                var lstObservation = _context.Observations.AsQueryable().Where(t => t.VisitId.Equals(currentVisit) && t.ObservationCategory == ObservationCategory.vital_signs).ToList();
                var maxObservation = new HisObservation();
                // MinSOSRange acts as a floor: the result is the larger of it and the highest
                // per-observation score. For example, floor 1 with scores 0, 3 and 2 gives 3,
                // while scores of 0 only leave 1.
                var maxSOSRange = treatmentPatientGroup.MinSOSRange;

                foreach (var item in lstObservation)
                {
                    // Each observation's type is loaded one at a time, costing one query per
                    // observation in the visit.
                    var observationType = _context.ObservationTypes.AsQueryable().Where(t => t.Id.Equals(item.OTId)).FirstOrDefault();
                    if (observationType == null)
                    {
                        var log1 = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                        log1.Fatal("No ObservationType: " + item.Id.ToString());
                        // One observation without a type aborts the whole recalculation, leaving
                        // the stored SOSRange unchanged.
                        return null;
                    }
                    // Each observation is mapped to a score using the SOS range definition of its
                    // observation type; only the maximum score is kept.
                    var itemValue = DoctorServer.Utilities.Utilities.SOSRangeToValue(item, observationType.SOSRange);
                    if (maxSOSRange < itemValue)
                    {
                        maxSOSRange = itemValue;
                    }
                }

                var log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Info(String.Format("[UpdateSOSRangeByVisit] patientId = {0}, MaxSOS = {1}, MaxObservation = {2}", patientId.ToString(), maxSOSRange.ToString(), maxObservation.ToJson()));

                // The returned object gets the new score too, so callers see the same value that
                // is stored.
                treatmentPatientGroup.SOSRange = maxSOSRange;
                var update = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.ModifiedDate, DateTime.Now)
                    .Set(t => t.SOSRange, treatmentPatientGroup.SOSRange);
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
                return treatmentPatientGroup;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
                // Errors from any of the queries or the update are logged and reported as null, so
                // callers must null-check.
                return null;
            }
        }

        /// <summary>
        /// Returns every record whose treatment has not been marked ended and whose IsDisable is
        /// explicitly false, loaded fully into memory with no paging.
        /// </summary>
        public List<TreatmentPatientGroup> GetListToReminder()
        {
            return _context.TreatmentPatientGroups.AsQueryable().Where(t => t.IsEndTreatmented != true && t.IsDisable == false).ToList();
        }
        /// <summary>
        /// Clears UserReported on the record with this document Id. Returns true whether or not a
        /// record matched.
        /// </summary>
        public bool SetUnReport(ObjectId objectId)
        {
            var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.UserReported, false);
            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == objectId, update);
            return true;
        }

        /// <summary>
        /// Unlike SetUnReport, this matches by PatientId; UpdateOne changes only the first matching
        /// record, and true is returned even when none matched.
        /// </summary>
        public bool SetUserReported(ObjectId patiendId)
        {
            var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.UserReported, true);
            _context.TreatmentPatientGroups.UpdateOne(t => t.PatientId == patiendId, update);
            return true;
        }

        /// <summary>
        /// Stores how many prescriptions of the patient have status 5, but only while the patient
        /// has no prescription at status 9 or higher. Once one such prescription exists the count
        /// is forced to 0. For example, statuses {5, 5, 3} give 2, while {5, 9} give 0.
        /// </summary>
        public bool SetTotalNewPrescription(ObjectId patientId)
        {
            try
            {
                var totalNewPrescription = 0;
                if (_context.Prescriptions.AsQueryable().Where(t => t.PatientId == patientId && (int)t.Status >= 9).Count() == 0)
                {
                    // Casting the status enum to int lets the filter compare numeric status codes
                    // on the server.
                    totalNewPrescription = _context.Prescriptions.AsQueryable().Where(t => t.PatientId == patientId && (int)t.Status == 5).Count();
                }
                var update = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.TotalNewPrescription, totalNewPrescription);
                _context.TreatmentPatientGroups.UpdateOne(t => t.PatientId == patientId, update);
            }
            catch (Exception ex)
            {
                var update = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.TotalNewPrescription, 0);
                _context.TreatmentPatientGroups.UpdateOne(t => t.PatientId == patientId, update);
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
            }

            return true;
        }

        /// <summary>
        /// Marks a visit as examined by the given doctor, copies the same three fields onto the
        /// treatment-group record linked to that visit, and appends a visit log entry. The three
        /// writes are separate operations, so an error part way leaves the earlier ones in place.
        /// </summary>
        public bool SetExaminedStatus(ObjectId visitId, ObjectId doctorId, string doctorName)
        {
            // The visit lookup sits outside the try block, so an exception from this query reaches
            // the caller instead of being logged.
            var visit = _context.Visits.AsQueryable().Where(t => t.Id == visitId).FirstOrDefault();
            try
            {
                if (visit != null)
                {
                    var updateVisit = Builders<Visit>.Update
                    .Set(t => t.ExaminedStatus, true)
                    .Set(t => t.ExaminedByDoctorId, doctorId)
                    .Set(t => t.ExaminedByDoctorName, doctorName);
                    _context.Visits.UpdateOne(t => t.Id == visitId, updateVisit);

                    // The record is located by VisitId, so only the record whose current visit is
                    // this one is updated.
                    var currentTreatmentPatient = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.VisitId == visitId).FirstOrDefault();
                    if (currentTreatmentPatient != null)
                    {
                        var update = Builders<TreatmentPatientGroup>.Update
                        .Set(t => t.ExaminedStatus, true)
                        .Set(t => t.ExaminedByDoctorId, doctorId)
                        .Set(t => t.ExaminedByDoctorName, doctorName);
                        _context.TreatmentPatientGroups.UpdateOne(t => t.VisitId == visitId, update);
                    }
                    // The log entry stores the doctor's name as ModifiedBy and the visit id as
                    // ReferId; its Id is generated client-side before insertion.
                    var log = new VisitLog()
                    {
                        Id = ObjectId.GenerateNewId(),
                        ModifiedBy = doctorName,
                        Content = "Đã được khám",
                        ReferId = visitId,
                    };
                    _context.VisitLogs.InsertOne(log);
                }
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
            }
            // True is returned even when the visit does not exist or a write failed, so the result
            // carries no status.
            return true;
        }


        /// <summary>
        /// Case-insensitive substring search over the full name and its unsigned variant, limited
        /// to one group and to records with IsDisable false, ordered by creation date. textSearch
        /// must not be null because it is lowercased first.
        /// </summary>
        public List<TreatmentPatientGroup> SearchPatient(string textSearch, ObjectId groupId, int skip, int take, out long total)
        {
            textSearch = textSearch.ToLower();
            var query = _context.TreatmentPatientGroups.AsQueryable().Where(t => (t.FullName.ToLower().Contains(textSearch) || t.FullNameUnsign.ToLower().Contains(textSearch)) && t.GroupId == groupId && t.IsDisable == false)
                    .OrderBy(t => t.CreatedDate);
            // The total is counted on the filtered query before paging, so it gives the number of
            // all matches. For example, 45 matches with skip 40 and take 10 return 5 records with
            // total 45.
            total = query.Count();

            return query.Skip(skip)
                .Take(take)
                .ToList();
        }
        /// <summary>
        /// Writes only PatientDiseases for the record with this Id; HasDiseases is not recalculated
        /// here, unlike SetMinSOSRangeAndPatientDiseases.
        /// </summary>
        public bool SetPatientDiseases(TreatmentPatientGroup treatmentPatientGroup, string diseases)
        {
            var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.PatientDiseases, diseases);
            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);

            return true;
        }
        /// <summary>
        /// Stores the floor that UpdateSOSRangeByVisit starts from when computing SOSRange.
        /// </summary>
        public bool SetMinSOSRange(TreatmentPatientGroup treatmentPatientGroup, int minValue)
        {
            var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.MinSOSRange, minValue);
            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
            return true;
        }

        /// <summary>
        /// Copies the scoring, disease, address, treatment-start, CovidNumber and vaccination
        /// fields from the given object onto the stored record with the same Id.
        /// </summary>
        public bool SetInfoFromReceivingPatientGroup19(TreatmentPatientGroup treatmentPatientGroup)
        {
            // HasDiseases is derived rather than taken from the caller: a disease text containing
            // "Không" counts as no disease, any other non-empty text as having disease, and null
            // or empty as no disease. For example, "Không" gives false and "Diabetes" gives true.
            if (!String.IsNullOrEmpty(treatmentPatientGroup.PatientDiseases))
            {
                treatmentPatientGroup.HasDiseases = treatmentPatientGroup.PatientDiseases.Contains("Không") ? false : true;
            }
            else
            {
                treatmentPatientGroup.HasDiseases = false;
            }
            var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.SOSRange, treatmentPatientGroup.SOSRange)
                .Set(t => t.MinSOSRange, treatmentPatientGroup.MinSOSRange)
                .Set(t => t.PatientDiseases, treatmentPatientGroup.PatientDiseases)
                .Set(t => t.HasDiseases, treatmentPatientGroup.HasDiseases)
                .Set(t => t.DistrictId, treatmentPatientGroup.DistrictId)
                .Set(t => t.DistrictName, treatmentPatientGroup.DistrictName)
                .Set(t => t.WardId, treatmentPatientGroup.WardId)
                .Set(t => t.WardName, treatmentPatientGroup.WardName)
                .Set(t => t.ProvinceId, treatmentPatientGroup.ProvinceId)
                .Set(t => t.ProvinceName, treatmentPatientGroup.ProvinceName)
                .Set(t => t.BeginDateTreatment, treatmentPatientGroup.BeginDateTreatment)
                .Set(t => t.CovidNumber, treatmentPatientGroup.CovidNumber)
                .Set(t => t.Vaccinated, treatmentPatientGroup.Vaccinated)
                ;

            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
            return true;
        }

        /// <summary>
        /// Loads every record and logs the total, then logs a migrated count of 0; no record is
        /// written.
        /// </summary>
        public bool MigrateMinSOSRange()
        {
            try
            {
                var lstTreatmentPatient = _context.TreatmentPatientGroups.AsQueryable().ToList();
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Info("[MigrateMinSOSRange] Total:" + lstTreatmentPatient.Count);

                var countItem = 0;

                log.Info("[MigrateMinSOSRange] Migrated:" + countItem);
                return true;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
                return false;
            }
        }
        /// <summary>
        /// Flags the treatment-group record, its patient and, when one exists, the patient's intake
        /// record as test data. Nothing is written unless both the treatment record and the patient
        /// exist.
        /// </summary>
        public bool SetIsTest(ObjectId treatmentId)
        {
            var treatment = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.Id == treatmentId).FirstOrDefault();
            if (treatment == null)
            {
                return false;
            }
            var patient = _context.Patients.AsQueryable().Where(t => t.Id == treatment.PatientId).FirstOrDefault();

            // The intake record is optional; its absence does not stop the other two updates.
            var covidRecord = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.PatientId == treatment.PatientId).FirstOrDefault();
            if (patient == null)
            {
                return false;
            }

            var update = Builders<TreatmentPatientGroup>.Update
            .Set(t => t.IsTest, true);

            var update2 = Builders<Patient>.Update
            .Set(t => t.IsTest, true);

            // The updates run one after another without a transaction, so a failure after the
            // first write leaves the records partly flagged.
            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatment.Id, update);
            _context.Patients.UpdateOne(t => t.Id == patient.Id, update2);

            if (covidRecord != null)
            {
                var update3 = Builders<ReceivingPatientCovid19>.Update
                .Set(t => t.IsTest, true);
                _context.ReceivingPatientCovid19s.UpdateOne(t => t.Id == covidRecord.Id, update3);
            }
            return true;
        }
        /// <summary>
        /// Writes SOSRange together with a fresh ModifiedDate, unlike UpdateSOSRange which writes
        /// SOSRange alone; errors are logged and returned as null.
        /// </summary>
        public TreatmentPatientGroup UpdateSOSRangeAndVital(TreatmentPatientGroup treatmentPatientGroup)
        {
            try
            {
                var update = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.ModifiedDate, DateTime.Now)
                    .Set(t => t.SOSRange, treatmentPatientGroup.SOSRange);
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
                return treatmentPatientGroup;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
                return null;
            }
        }

        /// <summary>
        /// Loads the whole collection into memory with no filter or paging.
        /// </summary>
        public List<TreatmentPatientGroup> GetAll()
        {
            return _context.TreatmentPatientGroups.AsQueryable().ToList();
        }

        /// <summary>
        /// Copies province, district and ward from each intake record that has both DistrictId and
        /// WardId onto the first treatment-group record of the same patient. The logged count
        /// includes only records that found a match.
        /// </summary>
        public bool MigrateAddressFromReceive()
        {
            try
            {
                var lstPatient = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.DistrictId != null && t.WardId != null).ToList();
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Info("[MigrateAddressFromReceive] Total: " + lstPatient.Count);

                var countItem = 0;
                foreach (var item in lstPatient)
                {
                    // Intake records without a usable patient id are skipped, because an empty id
                    // could match unrelated treatment records.
                    if (item.PatientId != null && item.PatientId != ObjectId.Empty)
                    {
                        var treatment = _context.TreatmentPatientGroups.AsQueryable().Where(t => t.PatientId == item.PatientId).FirstOrDefault();
                        if (treatment != null)
                        {
                            var update = Builders<TreatmentPatientGroup>.Update
                                .Set(t => t.ProvinceId, item.ProvinceId)
                                .Set(t => t.ProvinceName, item.ProvinceName)
                                .Set(t => t.DistrictId, item.DistrictId)
                                .Set(t => t.DistrictName, item.DistrictName)
                                .Set(t => t.WardId, item.WardId)
                                .Set(t => t.WardName, item.WardName)
                                ;
                            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatment.Id, update);
                            countItem++;
                        }
                    }
                }

                log.Info("[MigrateAddressFromReceive] Migrated: " + countItem);
                return true;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Writes only the six address fields by record Id, returning false and logging when the
        /// driver throws.
        /// </summary>
        public bool UpdateAddress(TreatmentPatientGroup treatmentPatientGroup)
        {
            try
            {
                var update = Builders<TreatmentPatientGroup>.Update
                                .Set(t => t.ProvinceId, treatmentPatientGroup.ProvinceId)
                                .Set(t => t.ProvinceName, treatmentPatientGroup.ProvinceName)
                                .Set(t => t.DistrictId, treatmentPatientGroup.DistrictId)
                                .Set(t => t.DistrictName, treatmentPatientGroup.DistrictName)
                                .Set(t => t.WardId, treatmentPatientGroup.WardId)
                                .Set(t => t.WardName, treatmentPatientGroup.WardName)
                                ;
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
                return true;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the ten records with the highest Id; since ObjectIds begin with their creation
        /// time, these are roughly the most recently inserted.
        /// </summary>
        public List<TreatmentPatientGroup> SearchTreatment()
        {
            return _context.TreatmentPatientGroups.AsQueryable().OrderByDescending(t => t.Id).Skip(0).Take(10).ToList();
        }

        public bool SaveTestTreatment(TreatmentPatientGroup treatmentPatientGroup)
        {
            return true;
        }

        /// <summary>
        /// Only UserReported is set to true here, by record Id; no vital-sign data is written.
        /// </summary>
        public bool SetUserReportAndUpdateLstVitalSigns(TreatmentPatientGroup treatmentPatientGroup)
        {
            try
            {
                var update = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.UserReported, true);
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
                return true;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Performs the same unfiltered full-collection load as GetAll.
        /// </summary>
        public List<TreatmentPatientGroup> GetAllPatientNoUser()
        {
            return _context.TreatmentPatientGroups.AsQueryable().ToList();
        }

        /// <summary>
        /// Writes only CovidNumber by record Id; false signals a logged exception.
        /// </summary>
        public bool UpdateCovidNumber(TreatmentPatientGroup treatmentPatientGroup)
        {
            try
            {
                var update = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.CovidNumber, treatmentPatientGroup.CovidNumber);
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
                return true;
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger(typeof(TreatmentPatientGroupRepository));
                log.Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Stores the SOS floor and disease text together, deriving HasDiseases with the same
        /// "Không" rule as SetInfoFromReceivingPatientGroup19. The passed object's HasDiseases is
        /// changed as well, but its MinSOSRange and PatientDiseases are not.
        /// </summary>
        public bool SetMinSOSRangeAndPatientDiseases(TreatmentPatientGroup treatmentPatientGroup, int minValue, string diseases)
        {
            if (!String.IsNullOrEmpty(diseases))
            {
                treatmentPatientGroup.HasDiseases = diseases.Contains("Không") ? false : true;
            }
            else
            {
                treatmentPatientGroup.HasDiseases = false;
            }


            var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.MinSOSRange, minValue)
                .Set(t => t.PatientDiseases, diseases)
                .Set(t => t.HasDiseases, treatmentPatientGroup.HasDiseases);
            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);
            return true;
        }

        /// <summary>
        /// Touches ModifiedDate on the patient's record, found by PatientId through GetById; does
        /// nothing when the patient has no record.
        /// </summary>
        public void UpdateTreatmentModifiedDate(ObjectId patientId)
        {
            var treatment = GetById(patientId);

            if (treatment != null)
            {
                var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.ModifiedDate, DateTime.Now);
                _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatment.Id, update);
            }
        }

        /// <summary>
        /// Upserts one observation's value into the record's OTValues using the same keyed rule as
        /// Add, then writes the whole list back. The caller's object is changed in place, and
        /// observationType must be the type of this observation, since its Id is the key.
        /// </summary>
        public TreatmentPatientGroup UpdateOTValue(TreatmentPatientGroup treatmentPatientGroup, HisObservation observation, ObservationType observationType)
        {
            var OTValue = new OTValue
            {
                OTId = observation.OTId.ToString(),
                Value = ObservationHelper.GetStringValue(observation, observationType),
                Code = observationType.OTCode
            };

            if (treatmentPatientGroup.OTValues == null)
            {
                treatmentPatientGroup.OTValues = new List<OTValue>();
            }

            var currentOtValue = treatmentPatientGroup.OTValues.Where(t => t.OTId == observationType.Id.ToString()).FirstOrDefault();
            if (currentOtValue != null)
            {
                currentOtValue.Value = OTValue.Value;
                currentOtValue.Code = OTValue.Code;
            }
            else
            {
                treatmentPatientGroup.OTValues.Add(OTValue);
            }

            // Replacing the full array means concurrent callers holding older copies of the list
            // can overwrite each other's entries.
            var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.OTValues, treatmentPatientGroup.OTValues);
            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);

            return treatmentPatientGroup;
        }

        /// <summary>
        /// Batch form of UpdateOTValue: observations whose type is not in the supplied list are
        /// skipped instead of failing, and the merged list is saved with a single update.
        /// </summary>
        public TreatmentPatientGroup UpdateOTValues(TreatmentPatientGroup treatmentPatientGroup, List<HisObservation> observations, List<ObservationType> observationTypes)
        {
            foreach (var observation in observations)
            {

                var observationType = observationTypes.Where(t => t.Id == observation.OTId).FirstOrDefault();
                if (observationType != null)
                {
                    var OTValue = new OTValue
                    {
                        OTId = observation.OTId.ToString(),
                        Value = ObservationHelper.GetStringValue(observation, observationType),
                        Code = observationType.OTCode
                    };

                    if (treatmentPatientGroup.OTValues == null)
                    {
                        treatmentPatientGroup.OTValues = new List<OTValue>();
                    }

                    var currentOtValue = treatmentPatientGroup.OTValues.Where(t => t.OTId == observationType.Id.ToString()).FirstOrDefault();
                    if (currentOtValue != null)
                    {
                        currentOtValue.Value = OTValue.Value;
                        currentOtValue.Code = OTValue.Code;
                    }
                    else
                    {
                        treatmentPatientGroup.OTValues.Add(OTValue);
                    }
                }
            }

            // When no observation matches and the record had no list, OTValues is still null here
            // and null is what gets stored.
            var update = Builders<TreatmentPatientGroup>.Update
                .Set(t => t.OTValues, treatmentPatientGroup.OTValues);
            _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatmentPatientGroup.Id, update);

            return treatmentPatientGroup;
        }
    }
}
