/*
 * Stores and reads patient observations in a MongoDB collection through the DatabaseContext held
 * in _context, and converts observation values between stored fields and display text. Reads
 * filter by visit, patient, observation type id or type code. The save methods overwrite a fixed
 * list of fields on the document with a matching id, or insert when the id is ObjectId.Empty.
 * GetRangeType grades a reading against an observation type's extra ranges or valid bounds as -1,
 * 0 or 1, and GetListRangeText turns the same extra ranges into label text.
 * MigrateCovidNumberAndVaccinated reads ReceivingPatientCovid19s in pages of 200 and writes a
 * vaccination count into TreatmentPatientGroups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Driver.Linq;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Configuration;

namespace DoctorServer.Controllers.Repository
{
    public class ObservationRepository : IObservationRepository
    {
        /// <summary>
        /// Every method reads or writes through this context. It stays null when the parameterless
        /// constructor finds no settings, so any call then throws NullReferenceException.
        /// </summary>
        private readonly DatabaseContext _context;
        private readonly IObservationTypeRepository _observationTypeRepository;
        /// <summary>
        /// Both app settings must be present, or no context is created. This constructor never sets
        /// _observationTypeRepository.
        /// </summary>
        public ObservationRepository()
        {
            if(ConfigurationManager.AppSettings["MongoConnectionString"] != null && ConfigurationManager.AppSettings["MongoDatabase"] != null)
            {
                _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
            }
        }
        /// <summary>
        /// Builds the context from injected AppSettings options rather than from
        /// ConfigurationManager.
        /// </summary>
        public ObservationRepository(IOptions<AppSettings> settings, IObservationTypeRepository observationTypeRepository)
        {
            _context = new DatabaseContext(settings);
            this._observationTypeRepository = observationTypeRepository;
        }

        /// <summary>
        /// Returns the same instance that was passed in after the insert, not a copy read back from
        /// the database.
        /// </summary>
        public HisObservation AddObservation(HisObservation ob)
        {
            _context.Observations.InsertOne(ob);
            return ob;
        }

        /// <summary>
        /// The $in filter on VisitId means an empty visitIds list matches nothing. A category of -1
        /// or lower skips the category filter, while a category of 2 adds an equality test on the
        /// integer value of ObservationCategory.
        /// </summary>
        public List<HisObservation> GetObservationOfVisits(List<ObjectId> visitIds, int observationCategory)
        {
            var filterby = Builders<HisObservation>.Filter.In(t => t.VisitId, visitIds);
           
            List<HisObservation> lstObs = new List<HisObservation>();
            try
            {
                if (observationCategory > -1)
                {
                    var fbVisitType = Builders<HisObservation>.Filter.Eq(en => (int)en.ObservationCategory, observationCategory);
                    filterby = Builders<HisObservation>.Filter.And(filterby, fbVisitType); //&-Adds $and
                }
                // Runs the combined filter against the collection named "Observation" through the
                // context's generic query helper.
                lstObs = _context.GetListObjectByQuery<HisObservation>(filterby, "Observation");
            }
            catch (Exception e)
            {
                // Any query failure is logged as fatal and turned into a null result, not an empty
                // list, so callers must check for null.
                ILog log = LogManager.GetLogger(typeof(ObservationRepository));
                log.Fatal(e);
                return null;
            }

            return lstObs;
        }
        /// <summary>
        /// The result's runtime type depends on DataType: numbers come back as the nullable
        /// ValueInteger or as range text, choices as ValueSelections, dates as ValueDateTime. Any
        /// type not listed gives an empty string.
        /// </summary>
        public object GetValue(HisObservation obser)
        {
            if (obser.DataType == DataType.Number)
            {
                if (obser.ValueInteger.HasValue)
                {
                    // A stored range becomes text. With ValueInteger int.MinValue and max 10 the
                    // result is "<10". With ValueInteger 5 and max int.MaxValue it is ">5". With 3
                    // and 7 it is "3-7".
                    if (obser.ValueIntegerRangeMax.HasValue)
                    {
                        if (obser.ValueInteger.Value == int.MinValue)
                        {
                            return "<" + obser.ValueIntegerRangeMax.ToString();
                        }
                        else if (obser.ValueIntegerRangeMax.Value == int.MaxValue)
                        {
                            return ">" + obser.ValueInteger.ToString();
                        }
                        return obser.ValueInteger.ToString() + "-" + obser.ValueIntegerRangeMax.ToString();
                    }
                }

                // A number without a range max returns the nullable value itself, which may be
                // null.
                return obser.ValueInteger;
            }
            if (obser.DataType == DataType.Boolean)
            {
                return obser.ValueBoolean;
            }
            if (obser.DataType == DataType.String)
            {
                return obser.ValueString;
            }
            if (obser.DataType == DataType.SingleChoice || obser.DataType == DataType.MultipleChoice)
            {
                return obser.ValueSelections;
            }
            if (obser.DataType == DataType.DateTime || obser.DataType == DataType.Date)
            {
                return obser.ValueDateTime;
            }
            if (obser.DataType == DataType.PositiveNegative)
            {
                // PositiveNegative reuses the boolean field, so true and false stand for the two
                // outcomes.
                return obser.ValueBoolean;
            }
            return "";
        }

        /// <summary>
        /// Builds a new observation that holds only the parsed value. The input is read only for
        /// its DataType, and its id, patient and other fields are not copied. Selection types come
        /// back with no value set. Parse errors for number, boolean and date types reach the caller.
        /// </summary>
        public HisObservation SetValue(HisObservation obser, string value)
        {
            HisObservation ob = new HisObservation();
            if (obser.DataType == DataType.Number)
            {
                // float.Parse follows the current culture. Text it rejects, such as "<5", falls
                // into the catch below.
                try
                {
                    //Set standard value
                    ob.ValueInteger = float.Parse(value);
                }
                catch (Exception)
                {
                    // "< 10" is trimmed and stripped of spaces and the sign, leaving "10". That
                    // sets ValueInteger 0 and ValueIntegerRangeMax 10.
                    if (value.Contains("<"))
                    {
                        value = value.Trim().Replace(" ", "").Replace("<","");
                        ob.ValueInteger = 0;
                        ob.ValueIntegerRangeMax = float.Parse(value);
                    }
                    else if (value.Contains(">"))
                    {
                        // "> 5" becomes ValueInteger 5 and ValueIntegerRangeMax int.MaxValue. Text
                        // with neither sign, or a remainder that still fails to parse, throws out
                        // of this catch.
                        value = value.Trim().Replace(" ", "").Replace(">", "");
                        ob.ValueInteger = float.Parse(value);
                        ob.ValueIntegerRangeMax = int.MaxValue;
                    }
                    else
                        throw;
                }
            }
            else if (obser.DataType == DataType.Boolean)
            {
                //Set standard value
                ob.ValueBoolean = bool.Parse(value);
            }
            else if (obser.DataType == DataType.String)
            {
                // String values are stored exactly as given, with no trimming.
                ob.ValueString = value;
            }
            else if (obser.DataType == DataType.SingleChoice || obser.DataType == DataType.MultipleChoice)
            {
            }
            else if (obser.DataType == DataType.DateTime || obser.DataType == DataType.Date)
            {
                // DateTime.Parse follows the current culture, and text it can't read throws to the
                // caller.
                ob.ValueDateTime = DateTime.Parse(value);
            }
            else if (obser.DataType == DataType.PositiveNegative)
            {
                //Set standard value
                ob.ValueBoolean = bool.Parse(value);
            }
            // Only the value fields set above are filled in the returned object. Callers copy them
            // onto their own observation.
            return ob;
        }

        /// <summary>
        /// Returns true whenever InsertMany does not throw. The result carries no count.
        /// </summary>
        public bool AddListObservation(List<HisObservation> lstobs)
        {
            _context.Observations.InsertMany(lstobs);
            return true;
        }
        /// <summary>
        /// Ids that match no document are ignored, and true comes back whatever number of documents
        /// was deleted.
        /// </summary>
        public bool DeleteListObservation(List<ObjectId> lstobs)
        {
            _context.Observations.DeleteMany(Builders<HisObservation>.Filter.In(en => en.Id, lstobs));
            return true;
        }

        /// <summary>
        /// Returns null when no document has this id. Only the fields listed below are overwritten.
        /// Others, such as OTId, keep their stored values.
        /// </summary>
        public HisObservation UpdateObservation(HisObservation ob)
        {
            // The lookup first makes a missing id return null instead of sending an update that
            // matches nothing. It costs an extra round trip.
            var findResult = _context.Observations.AsQueryable().Where(t => t.Id.Equals(ob.Id)).FirstOrDefault();
            if (findResult == null)
            {
                return null;
            }
            // This is the only update list here that also writes ValueIntegerRangeMax. The save
            // methods leave a stored range max untouched.
            var update = Builders<HisObservation>.Update
                            .Set(t => t.Name, ob.Name)
                            .Set(t => t.ValueIntegerRangeMax, ob.ValueIntegerRangeMax)
                            .Set(t => t.OTCode, ob.OTCode)
                            .Set(t => t.Value, ob.Value)
                            .Set(t => t.DataType, ob.DataType)
                            .Set(t => t.PatientId, ob.PatientId)
                            .Set(t => t.VisitId, ob.VisitId)
                            .Set(t => t.ValueString, ob.ValueString)
                            .Set(t => t.ValueBoolean, ob.ValueBoolean)
                            .Set(t => t.ValueDateTime, ob.ValueDateTime)
                            .Set(t => t.ValueInteger, ob.ValueInteger)
                            .Set(t => t.ValueSelections, ob.ValueSelections)
                            .Set(t => t.ValueTime, ob.ValueTime);
            _context.Observations.UpdateOne(u => u.Id == ob.Id, update);

            // Returns the caller's object, not the stored document, so fields outside the Set list
            // may differ from what is in the database.
            return ob;
        }

        /// <summary>
        /// Returns the first match only. If several observations share the visit and type id, which
        /// one comes back depends on the server's natural order.
        /// </summary>
        public HisObservation GetObservationByVisitId(ObjectId visitId, ObjectId OTId)
        {
            return _context.Observations.AsQueryable().Where(o => o.VisitId == visitId && o.OTId == OTId).FirstOrDefault();
        }

        public HisObservation GetObservationByPatientId(ObjectId patientId, ObjectId OTId)
        {
            return _context.Observations.AsQueryable().Where(o => o.PatientId == patientId && o.OTId == OTId).FirstOrDefault();
        }

        /// <summary>
        /// An empty id inserts. A non-empty id updates only when a document with that id exists;
        /// otherwise the method returns null and writes nothing.
        /// </summary>
        public HisObservation SaveObservation(HisObservation ob)
        {
            if(ob.Id != ObjectId.Empty)
            {
                var findResult = _context.Observations.AsQueryable().Where(t => t.Id.Equals(ob.Id)).FirstOrDefault();
                if (findResult == null)
                {
                    return null;
                }
                // ValueIntegerRangeMax and OTId are not in this list, so their stored values
                // survive the update.
                var update = Builders<HisObservation>.Update
                                .Set(t => t.Name, ob.Name)
                                .Set(t => t.OTCode, ob.OTCode)
                                .Set(t => t.Value, ob.Value)
                                .Set(t => t.DataType, ob.DataType)
                                .Set(t => t.PatientId, ob.PatientId)
                                .Set(t => t.VisitId, ob.VisitId)
                                .Set(t => t.ValueString, ob.ValueString)
                                .Set(t => t.ValueBoolean, ob.ValueBoolean)
                                .Set(t => t.ValueDateTime, ob.ValueDateTime)
                                .Set(t => t.ValueInteger, ob.ValueInteger)
                                .Set(t => t.ValueSelections, ob.ValueSelections)
                                .Set(t => t.ValueTime, ob.ValueTime);
                _context.Observations.UpdateOne(u => u.Id == ob.Id, update);

                return ob;
            }

            _context.Observations.InsertOne(ob);
            return ob;
        }

        public List<HisObservation> GetListObservationByVisitId(ObjectId visitId)
        {
            // Loads all of the visit's observations first, then runs one ObservationTypes query
            // per observation to fill in display fields.
            List<HisObservation> lstItem = _context.Observations.AsQueryable().Where(t=> t.VisitId == visitId).ToList();
            lstItem.ForEach(item =>
            {
                // Fills Unit and Description from the type. LoincCode is copied from the
                // observation's own OTCode. Observations whose type is not found keep these fields
                // unset. The changes are made only in memory and are never saved.
                var findResult = _context.ObservationTypes.AsQueryable().Where(t => t.Id.Equals(item.OTId)).FirstOrDefault();
                if(findResult!=null)
                {
                    item.Unit = findResult.Unit;
                    item.LoincCode = item.OTCode;
                    item.Description = findResult.Description;
                }    
            });
            return lstItem;
        }

        public HisObservation CheckExistByReferenceCode(string ReferenceID, string ReferenceSystem)
        {
            // Both reference fields must match exactly, and only the first match is returned.
            return _context.Observations.AsQueryable().Where(t => t.ReferenceID == ReferenceID && t.ReferenceSystem == ReferenceSystem).FirstOrDefault();
        }

        public List<HisObservation> AllObservationByVisitId(ObjectId visitId)
        {
            // Same visit filter as GetListObservationByVisitId, without the type lookup that fills
            // unit and description.
            return _context.Observations.AsQueryable().Where(o => o.VisitId == visitId).ToList();
        }

        public bool RemoveObservation(HisObservation ob)
        {
            // Deletes by id only. It returns true even when no document matched.
            _context.Observations.DeleteOne(t => t.Id == ob.Id);
            return true;
        }

        public List<HisObservation> GetObservationsByVisitId(ObjectId visitId, List<ObjectId> OTIds)
        {
            // OTIds.Contains translates to a $in filter, so an empty list returns an empty result.
            List<HisObservation> rs = _context.Observations.AsQueryable().Where(t => OTIds.Contains(t.OTId) && t.VisitId == visitId).ToList();

            return rs;
        }

        /// <summary>
        /// ObjectIds order by their embedded creation time first, so VisitId &lt; visitId selects
        /// visits created earlier. Matches are sorted by VisitId descending, so the latest earlier
        /// reading comes back. At most one result is returned per type id, and ids with no match are left
        /// out.
        /// </summary>
        public List<HisObservation> GetObservationsRecentByVisitId(ObjectId patientId, ObjectId visitId, List<ObjectId> OTIds)
        {
            List<HisObservation> listObs = new List<HisObservation>();
            foreach (ObjectId ot in OTIds)
            {
                // Runs one query per type id. The strict less-than on VisitId leaves out the
                // current visit itself.
                var findResult = _context.Observations.AsQueryable().Where(o => o.PatientId == patientId && o.VisitId < visitId && o.OTId == ot).OrderByDescending(t => t.VisitId).FirstOrDefault();
                if (findResult != null) listObs.Add(findResult);
            }

            return listObs;
        }

        public List<HisObservation> GetObservationsByOTIds(List<ObjectId> OTIds)
        {
            return _context.Observations.AsQueryable().Where(o => OTIds.Contains(o.OTId)).ToList();
        }

        /// <summary>
        /// Writes each observation with its own call and no transaction. If one write fails, the
        /// earlier ones stay written and the exception goes to the caller.
        /// </summary>
        public bool SaveObservations(List<HisObservation> observations)
        {
            try
            {
                foreach (HisObservation observation in observations)
                {                 
                        // A non-empty id is updated without checking that it exists. UpdateOne
                        // with no matching document changes nothing and inserts nothing.
                        if (observation.Id != ObjectId.Empty)
                        {               
                            var update = Builders<HisObservation>.Update
                                            .Set(t => t.Name, observation.Name)
                                            .Set(t => t.OTCode, observation.OTCode)
                                            .Set(t => t.Value, observation.Value)
                                            .Set(t => t.DataType, observation.DataType)
                                            .Set(t => t.PatientId, observation.PatientId)
                                            .Set(t => t.VisitId, observation.VisitId)
                                            .Set(t => t.ValueString, observation.ValueString)
                                            .Set(t => t.ValueBoolean, observation.ValueBoolean)
                                            .Set(t => t.ValueDateTime, observation.ValueDateTime)
                                            .Set(t => t.ValueInteger, observation.ValueInteger)
                                            .Set(t => t.ValueSelections, observation.ValueSelections)
                                            .Set(t => t.ValueTime, observation.ValueTime);
                            _context.Observations.UpdateOne(u => u.Id == observation.Id, update);
                        }
                        else
                        {
                            _context.Observations.InsertOne(observation);
                        }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same per-type lookup as GetObservationsRecentByVisitId, but with no visit limit, so the
        /// reading from the highest VisitId wins for each type.
        /// </summary>
        public List<HisObservation> GetObservationsMostRecent(ObjectId patientId, List<ObjectId> OTIds)
        {
            List<HisObservation> listObs = new List<HisObservation>();
            foreach (ObjectId ot in OTIds)
            {
                var findResult = _context.Observations.AsQueryable().Where(o => o.PatientId == patientId && o.OTId == ot).OrderByDescending(t=>t.VisitId).FirstOrDefault();
                if (findResult != null) listObs.Add(findResult);
            }

            return listObs;
        }

        /// <summary>
        /// For choice types each selection is followed by "; ", so ["a","b"] becomes "a; b; ". A
        /// null ValueSelections or a null otCode throws. DataType comes from the parameter, not
        /// from the observation.
        /// </summary>
        public OTMetadata ObservationToOTMetadata(HisObservation observation, string otCode, DataType dataType)
        {
            string valueSelection = "";
            if(dataType == DataType.MultipleChoice || dataType == DataType.SingleChoice)
            {
                foreach(string text in observation.ValueSelections)
                {
                    valueSelection += text + "; ";
                }    
            }    
            // OTCode is lowercased. OTId is stored as its string form.
            OTMetadata meta = new OTMetadata
            {
                OTId = observation.OTId.ToString(),
                OTCode = otCode.ToLower(),
                DataType = dataType,
                ValueBoolean = observation.ValueBoolean,
                ValueDateTime = observation.ValueDateTime,
                ValueInteger = observation.ValueInteger,
                ValueString = observation.ValueString,
                ValueSelection = valueSelection
            };
            return meta;
        }

        /// <summary>
        /// Uses the same existence check, field list and insert fallback as SaveObservation.
        /// </summary>
        public HisObservation SaveObservationAndNotUpdateTreatment(HisObservation ob)
        {
            if (ob.Id != ObjectId.Empty)
            {
                var findResult = _context.Observations.AsQueryable().Where(t => t.Id.Equals(ob.Id)).FirstOrDefault();
                if (findResult == null)
                {
                    return null;
                }
                var update = Builders<HisObservation>.Update
                                .Set(t => t.Name, ob.Name)
                                .Set(t => t.OTCode, ob.OTCode)
                                .Set(t => t.Value, ob.Value)
                                .Set(t => t.DataType, ob.DataType)
                                .Set(t => t.PatientId, ob.PatientId)
                                .Set(t => t.VisitId, ob.VisitId)
                                .Set(t => t.ValueString, ob.ValueString)
                                .Set(t => t.ValueBoolean, ob.ValueBoolean)
                                .Set(t => t.ValueDateTime, ob.ValueDateTime)
                                .Set(t => t.ValueInteger, ob.ValueInteger)
                                .Set(t => t.ValueSelections, ob.ValueSelections)
                                .Set(t => t.ValueTime, ob.ValueTime);
                _context.Observations.UpdateOne(u => u.Id == ob.Id, update);

                return ob;
            }

            _context.Observations.InsertOne(ob);
            return ob;
        }

        public bool MigrateCovidNumberAndVaccinated()
        {
            // The count is taken once before paging. With a total of 450 the loop reads pages
            // starting at 0, 200 and 400.
            int total = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.PatientId != null && t.PatientId != ObjectId.Empty ).Count();
            int fetch = 200;
            for (int i = 0; i < total; i = i + fetch)
            {
                // No sort order is given for Skip and Take, so page contents rely on the server
                // returning documents in a stable order between queries.
                var lst = _context.ReceivingPatientCovid19s.AsQueryable().Where(t => t.PatientId != null && t.PatientId != ObjectId.Empty).Skip(i).Take(fetch).ToList();
                foreach(ReceivingPatientCovid19 item in lst)
                {
                    // Only the first treatment group found for the patient is updated. Patients
                    // with no group are skipped.
                    var treatment = _context.TreatmentPatientGroups.AsQueryable().Where(t=> t.PatientId== item.PatientId).FirstOrDefault();
                    if(treatment != null)
                    {
                        int vaccinated = 0;
                        // Only the four exact strings are mapped: "Chưa" to 0, "1 mũi" to 1, "2
                        // mũi" to 2 and "3 mũi" to 3.
                        switch (item.Vaccinated)
                        {
                            case "Chưa":
                                vaccinated = 0;
                                break;
                            case "1 mũi":
                                vaccinated = 1;
                                break;
                            case "2 mũi":
                                vaccinated = 2;
                                break;
                            case "3 mũi":
                                vaccinated = 3;
                                break;
                            // Any other text, including null, leaves vaccinated at 0, so it is
                            // written the same way as "Chưa".
                            default:
                                break;
                        }    
                        var update = Builders<TreatmentPatientGroup>.Update.Set(t => t.Vaccinated, vaccinated);
                        _context.TreatmentPatientGroups.UpdateOne(t => t.Id == treatment.Id, update);
                    }    
                }    
            }    
            // Returns true once every page has been processed. The number of updated groups is not
            // reported.
            return true;
        }

        public List<HisObservation> GetByPatientId(ObjectId patientId)
        {
            // Returns every observation of the patient across all visits and types.
            var lst = _context.Observations.AsQueryable().Where(t => t.PatientId == patientId).ToList();
            return lst;
        }

        public HisObservation GetObservationByPatientId(ObjectId patientId, string OTCode)
        {
            
            // OTCode must match exactly, case included, and only the first match is returned.
            var findResult = _context.Observations.AsQueryable().Where(o => o.PatientId == patientId && o.OTCode == OTCode).FirstOrDefault();
            return findResult;
        }

        public HisObservation GetObservationByVisitId(ObjectId visitId, string OTCode)
        {
            // Same exact OTCode match as the patient overload, scoped to one visit.
            var findResult = _context.Observations.AsQueryable().Where(o => o.VisitId == visitId && o.OTCode == OTCode).FirstOrDefault();
            return findResult;
        }

        /// <summary>
        /// Returns boxed 0 when the reading lies within the bounds, -1 when below and 1 when above.
        /// It returns null when no verdict can be made. The out values carry the bounds that were
        /// used.
        /// </summary>
        public object GetRangeType(ObservationType oT, object value, Patient patient, HisObservation observation, List<OTRangeProperty> lstApplyTo, out decimal? minValue, out decimal? maxValue)
        {
            minValue = null;
            maxValue = null;
            try
            {
                // Number and ContinuousNumber readings go through the extra-range or valid-bound
                // checks below. Any exception in this block, such as a value decimal.Parse
                // rejects, ends in null through the outer catch.
                if(oT.DataType == DataType.ContinuousNumber || oT.DataType == DataType.Number)
                {
                    // Extra ranges are ignored unless at least one has a bound. The reading is
                    // then checked against ValidMinValue and ValidMaxValue instead.
                    var extraRanges = oT.ExtraRanges;
                    if(extraRanges?.FirstOrDefault(en=>en.MinValue.HasValue || en.MaxValue.HasValue) == null)
                    {
                        extraRanges = null;
                    }
                    // Age is counted in whole years, one less before this year's birthday: born in
                    // December 2000 and checked in January 2024 gives 23. A missing DOB throws and
                    // ends in null.
                    if(extraRanges != null && extraRanges.Count >0)
                    {
                        //Cac tieu chi: Gioi tinh, tuoi, luc do/ phut do, sang/chieu
                        int age = Utilities.Utilities.GetAge(patient.DOB.Value);

                        // First looks for a range that applies to every patient: no age limits, no
                        // property ids, and either a MinValue or no MaxValue. Only when none
                        // exists are ranges matched by age and properties.
                        ExtraRange extraRange = extraRanges.FirstOrDefault(en => (en.MinValue != null || en.MaxValue == null) && en.MinAge == null && en.MaxAge == null && en.OTRangePropertyIds == null);
                        if (extraRange == null)
                        {
                            foreach (ExtraRange item in extraRanges)
                            {
                                // MinAge is inclusive and MaxAge exclusive. MinAge 18 with MaxAge
                                // 60 accepts ages 18 to 59.
                                if ((item.MinAge != null && item.MinAge > age) || (item.MaxAge != null && item.MaxAge <= age)) continue;

                                if (item.OTRangePropertyIds != null)
                                {
                                    // Property ids missing from lstApplyTo are skipped. A null
                                    // lstApplyTo throws, which ends in null.
                                    List<OTRangeProperty> lstOTFilter = lstApplyTo.Where(en => item.OTRangePropertyIds.Contains(en.Id)).ToList();
                                    bool pass = true;
                                    foreach (OTRangeProperty interPercription in lstOTFilter)
                                    {
                                        if (interPercription.Type == OTRangePropertyType.Gender)
                                        {
                                            // Code 248153007 requires Sex.Male and 248152002
                                            // requires Sex.Female. The continue only moves to the
                                            // next property, and pass stays false.
                                            if (interPercription.PropertyCode == "248153007" && patient.Sex != Sex.Male)
                                            {
                                                pass = false;
                                                continue;
                                            }

                                            if (interPercription.PropertyCode == "248152002" && patient.Sex != Sex.Female)
                                            {
                                                pass = false;
                                                continue;
                                            }
                                        }

                                        if (interPercription.Type == OTRangePropertyType.CurrentTime)
                                        {
                                            // The hour is rounded up when minutes are non-zero.
                                            // 11:30 gives 12, which passes BDHAM. 12:01 gives 13,
                                            // which fails BDHAM. Exactly 12:00 passes both codes.
                                            int obsTime = observation.CreatedDate.Hour ;
                                            if (observation.CreatedDate.Minute != 0) obsTime = obsTime + 1;
                                            if (interPercription.PropertyCode == "BDHAM" && obsTime > 12)
                                            {
                                                pass = false;
                                            }
                                            else if (interPercription.PropertyCode == "BDHPM" && obsTime < 12)
                                            {
                                                pass = false;
                                            }
                                        }
                                    }

                                    // The first range that passes every property check wins, so
                                    // the order of ExtraRanges decides ties.
                                    if (!pass) continue;
                                    extraRange = item;
                                    break;
                                }
                                else
                                {
                                    extraRange = item;
                                    break;
                                }
                            }
                        }
                        if (extraRange != null)
                        {
                            // A null value returns null before the out bounds are set.
                            if (value == null) return null;
                            minValue = extraRange.MinValue;
                            maxValue = extraRange.MaxValue;
                            decimal decimalValue = decimal.Parse(value.ToString());
                            // Both bounds are inclusive. With MinValue 3 and MaxValue 5, a value
                            // of 5 gives 0 and 5.5 gives 1.
                            if ((extraRange.MinValue == null || extraRange.MinValue <= decimalValue) && (extraRange.MaxValue == null || decimalValue <= extraRange.MaxValue)) return 0;
                            if (extraRange.MinValue != null && extraRange.MinValue > decimalValue) return -1;
                            if (extraRange.MaxValue != null && extraRange.MaxValue < decimalValue) return 1;

                            return null;
                        }
                        // Reached when extra ranges exist but none applies to this patient. Valid
                        // bounds are then not consulted.
                        return null;
                    }

                    // Only Number single values are checked against the valid bounds
                    // here. ContinuousNumber without extra ranges ends in null.
                    if (oT.DataType == DataType.Number && !observation.ValueIntegerRangeMax.HasValue)
                    {
                        // Single Number readings are graded against the type's valid bounds. A
                        // missing bound counts as open, so with both missing the result is 0.
                        minValue = oT.ValidMinValue;
                        maxValue = oT.ValidMaxValue;
                        //Process minValue and maxValue
                        decimal decimalValue = decimal.Parse(value.ToString());
                        if ((oT.ValidMinValue == null || oT.ValidMinValue <= decimalValue) && (oT.ValidMaxValue == null || decimalValue <= oT.ValidMaxValue)) return 0;
                        if (oT.ValidMinValue != null && oT.ValidMinValue > decimalValue) return -1;
                        if (oT.ValidMaxValue != null && oT.ValidMaxValue < decimalValue) return 1;
                    }
                }
                
                // Reached for a Number with a range max, because every other numeric path returned
                // above.
                if (oT.DataType == DataType.Number)
                {
                    if (observation.ValueIntegerRangeMax != null)
                    {
                        minValue = oT.ValidMinValue;
                        maxValue = oT.ValidMaxValue;
                        try
                        {
                            decimal obMin = decimal.Parse(observation.ValueInteger.Value.ToString());
                            decimal obMax = decimal.Parse(observation.ValueIntegerRangeMax.Value.ToString());
                            //Process min and max
                            if ((oT.ValidMinValue == null || oT.ValidMinValue <= obMin) && (oT.ValidMaxValue == null || obMax <= oT.ValidMaxValue)) return 0;
                            if (oT.ValidMinValue != null && oT.ValidMinValue > obMax) return -1;
                            if (oT.ValidMaxValue != null && oT.ValidMaxValue < obMin) return 1;
                        }
                        catch (Exception)
                        {

                        }
                       

                    } 
                }
                return null;
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Builds one label per extra range in input order, and returns null for a null list.
        /// NormalValue takes precedence over NormalString. Otherwise the text is built from age,
        /// properties and bounds: MinAge 18, MaxAge 60, property 248153007, MinValue 3.5 and
        /// MaxValue 5 give "Tuổi 18-60, nam: 3.5 - 5".
        /// </summary>
        public List<ListRange> GetListRangeText(List<ExtraRange> extraRanges, List<OTRangeProperty> lstOTP)
        {
            // A range with MaxAge equal to this value, and MinAge null or 0, gets the fixed "Sơ
            // sinh" label instead of age text.
            int bloodbirth = 2;
            List<ListRange> listRanges = new List<ListRange>();
            if (extraRanges == null) listRanges = null;
            else
            {
                foreach (ExtraRange ex in extraRanges)
                {
                    ListRange listRange = new ListRange();
                    listRange.Id = ex.Id.ToString();
                    listRange.Text = ex.Text;
                    
                    if(ex.NormalValue != null)
                    {
                        // A boolean normal value overrides the range's own Text, and no age,
                        // property or bound text is added.
                        listRange.Text = ex.NormalValue == true?"Normal: Positive": "Normal: Negative";
                        listRanges.Add(listRange);
                        continue;
                    }
                    if(!String.IsNullOrWhiteSpace(ex.NormalString))
                    {
                        // Keeps the range's own Text after the "Normal: " prefix and skips the
                        // rest of the label building.
                        listRange.Text = "Normal: " + listRange.Text;
                        listRanges.Add(listRange);
                        continue;
                    }
                    

                    //Age
                    listRange.Text = "";
                    if (ex.MinAge != null || ex.MaxAge != null)
                    {
                        listRange.EnableAge = true;
                        listRange.MinAge = ex.MinAge;
                        listRange.MaxAge = ex.MaxAge;
                        listRange.NormalValue = ex.NormalValue;
                        // MinAge 0 counts the same as a missing MinAge only in this check. MinAge
                        // 0 with MaxAge 5 falls to the last branch and reads "Tuổi 0-5".
                        if ((ex.MinAge == null || ex.MinAge == 0) && ex.MaxAge == bloodbirth)
                        {
                            listRange.Text = "Sơ sinh";
                        }
                        else if (ex.MinAge == null && ex.MaxAge != null)
                        {
                            listRange.Text = listRange.Text + "Tuổi dưới " + ex.MaxAge;
                        }
                        else if (ex.MaxAge == null && ex.MinAge != null)
                        {
                            listRange.Text = listRange.Text + "Tuổi trên " + ex.MinAge;
                        }
                        else
                        {
                            listRange.Text = listRange.Text + "Tuổi " + ex.MinAge + "-" + ex.MaxAge;
                        }
                    }

                    //Gender, patient time
                    if (ex.OTRangePropertyIds != null)
                    {
                        listRange.RangeTypes = new List<string>();
                        foreach (ObjectId OTRangePropertieId in ex.OTRangePropertyIds)
                        {
                            // Each property id must exist in lstOTP. A missing id yields null, and
                            // the next line then throws NullReferenceException.
                            OTRangeProperty OTRangePropertie = lstOTP.FirstOrDefault(en => en.Id == OTRangePropertieId);
                            // RangeTypes collects the code of every property, including codes that
                            // add no label text.
                            listRange.RangeTypes.Add(OTRangePropertie.PropertyCode);
                            if (OTRangePropertie.PropertyCode == "248153007")
                            {
                                // The first label fragment starts with a capital letter. Later
                                // fragments are appended after ", " in lower case.
                                listRange.Text += listRange.Text.Length > 0 ? ", nam" : "Nam";
                            }

                            if (OTRangePropertie.PropertyCode == "248152002")
                            {
                                listRange.Text += listRange.Text.Length > 0 ? ", nữ" : "Nữ";
                            }

                            if (OTRangePropertie.PropertyCode == "BDHAM")
                            {
                                listRange.Text += listRange.Text.Length > 0 ? ", sáng" : "Sáng";
                            }

                            if (OTRangePropertie.PropertyCode == "BDHPM")
                            {
                                listRange.Text += listRange.Text.Length > 0 ? ", chiều" : "Chiều";
                            }
                        }
                    }

                    // low high
                    if (ex.MinValue == null && ex.MaxValue != null)
                    {
                        // When age or property text already exists, the bound text is joined with
                        // ": ". Otherwise it starts the label with a capital letter.
                        listRange.Text += listRange.Text.Length <= 0 ? "Nhỏ hơn " + ex.MaxValue : ": nhỏ hơn " + ex.MaxValue;
                    }
                    else if (ex.MaxValue == null && ex.MinValue != null)
                    {
                        listRange.Text += listRange.Text.Length <= 0 ? "Lớn hơn " + ex.MinValue : ": lớn hơn " + ex.MinValue;
                    }
                    else if (ex.MinValue != null && ex.MaxValue != null)
                    {
                        // Both bounds print as "min - max". A range with no bounds adds nothing,
                        // so a range without age or properties ends with an empty label.
                        listRange.Text += listRange.Text.Length <= 0 ? ex.MinValue + " - " + ex.MaxValue : ": " + ex.MinValue + " - " + ex.MaxValue;
                    }

                    listRanges.Add(listRange);
                }
            }

            return listRanges;
        }
    }
}
