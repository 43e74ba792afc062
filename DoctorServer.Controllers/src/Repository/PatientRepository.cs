/*
 * Stores, updates and searches patient records held in MongoDB, using one DatabaseContext per
 * repository for the Patient, Visit, observation and treatment-group collections. Lookups and
 * field updates go through the typed Patients collection. The search methods run untyped
 * aggregation pipelines that apply a $text match, a textScore threshold and extra filters, then
 * build each result row from the patient document or from the patient's newest Visit. The two
 * SearchPatient overloads are the entry points: a quoted term is searched as one phrase, while an
 * unquoted term is searched as a phrase first and then topped up from a loose search until the
 * page is full. UpdatePatientInfo copies demographic edits into the patient, its treatment-group
 * record and every one of its visits inside one session transaction.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Response;
using DoctorServer.Utilities;
using DoctorServer.Models.Utility;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;
using MongoDB.Driver.Linq;

namespace DoctorServer.Controllers.Repository
{
    /// <summary>
    /// Implements IPatientRepository on top of a single DatabaseContext. Each method runs its own
    /// queries on that context and keeps no other state between calls.
    /// </summary>
    public class PatientRepository : IPatientRepository
    {
        /// <summary>
        /// Set once by whichever constructor runs, and shared by every method for the life of the
        /// instance.
        /// </summary>
        private readonly DatabaseContext _context;
        /// <summary>
        /// Builds the context from injected application settings.
        /// </summary>
        public PatientRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        /// <summary>
        /// Contains becomes an $in query, so ids with no document are skipped and an empty list
        /// returns an empty list. The result order is whatever order the database returns, not the
        /// order of patientIds.
        /// </summary>
        public List<Patient> GetPatientByIds(List<ObjectId> patientIds)
        {
            return _context.Patients.AsQueryable().Where(p => patientIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// Reads the connection string and database name from the MongoConnectionString and
        /// MongoDatabase app settings. Both keys must be present, because ToString is called on
        /// each value.
        /// </summary>
        public PatientRepository()
        {
            _context = new DatabaseContext(ConfigurationManager.AppSettings["MongoConnectionString"].ToString(), ConfigurationManager.AppSettings["MongoDatabase"].ToString());
        }
        /// <summary>
        /// Returns null when no patient has this id.
        /// </summary>
        public Patient GetPatientById(ObjectId objectId)
        {
            return _context.Patients.AsQueryable().Where(t => t.Id == objectId).FirstOrDefault();
        }

        /// <summary>
        /// Always returns true, so any failure reaches the caller as an exception from InsertOne.
        /// </summary>
        public bool CreatePatient(Patient patient)
        {
            // The unsigned name is stored upper-cased; a null name stays null.
            patient.FullNameUnsign = patient.FullNameUnsign?.ToUpper();
            // A DOBString supplied by the caller is kept as is. Otherwise it is derived from DOB
            // in day/month/year form, e.g. 5 March 1990 becomes "05/03/1990", or left empty when
            // DOB is null. The search code relies on this ten-character layout when it reads the
            // year from characters 6 to 9.
            if (string.IsNullOrEmpty(patient.DOBString))
            {
                patient.DOBString = patient.DOB != null ? patient.DOB.Value.ToString("dd/MM/yyyy") : "";
            }

            _context.Patients.InsertOne(patient);
            return true;
        }

        /// <summary>
        /// Counts every document with exactly this code, soft-deleted ones included, so a deleted
        /// patient's code still counts as taken.
        /// </summary>
        public bool CheckPatientCodeNotExisted(string code)
        {
            return _context.Patients.CountDocuments(t => t.Code == code) == 0;
        }

        /// <summary>
        /// A document counts as a duplicate only when all six fields are equal. That includes the
        /// exact DOBString text, and a null field does not equal an empty one.
        /// </summary>
        public async Task<List<Patient>> GetPatientDuplicatesAsync(string fullname, Sex sex, string dob, string idNumber, string phoneNo, string email)
        {
            return await _context.Patients.Find(t => t.FullName == fullname && t.Sex == sex && t.DOBString == dob && t.IdNumber == idNumber
            && t.PhoneNo == phoneNo && t.Email == email)
                .ToListAsync();
        }

        /// <summary>
        /// Looks the patient up first and writes only when it exists, changing just the Avatar
        /// field. Returns true whether or not a patient was found.
        /// </summary>
        public bool SavePatientImage(ObjectId objectId, string imageUrl)
        {
            try
            {
                var PatientSearch = _context.Patients.AsQueryable().Where(t => t.Id.Equals(objectId)).FirstOrDefault();
                if (PatientSearch != null)
                {
                    var Update = Builders<Patient>.Update
                                    .Set(t => t.Avatar, imageUrl);
                    _context.Patients.UpdateOne(t => t.Id == objectId, Update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Replaces the whole stored document with the given object, matched by Id. No upsert
        /// option is passed, so an unknown Id writes nothing, yet the method still returns true.
        /// </summary>
        public bool SavePatient(Patient patient)
        {
            try
            {
                var filter = Builders<Patient>.Filter.Eq(s => s.Id, patient.Id);
                _context.Patients.ReplaceOne(filter, patient);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Same result as GetPatientByIds, but uses Find instead of the LINQ provider.
        /// </summary>
        public List<Patient> GetPatientListByIds(List<ObjectId> Ids)
        {
            return _context.Patients.Find(t => Ids.Contains(t.Id)).ToList();
        }

        /// <summary>
        /// Sets the account status and stamps ModifiedDate with local server time. A missing
        /// patient is skipped and the method still returns true.
        /// </summary>
        public bool SavePatientStatus(ObjectId objectId, AccountStatus accountStatus)
        {
            try
            {
                var PatientSearch = _context.Patients.AsQueryable().Where(t => t.Id.Equals(objectId)).FirstOrDefault();
                if (PatientSearch != null)
                {
                    var Update = Builders<Patient>.Update
                        .Set(t => t.ActiveStatus, accountStatus)
                        .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Patients.UpdateOne(t => t.Id == objectId, Update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Starts from the stored MedicalHistory when there is one, so any other fields it holds
        /// are kept. Note, UserId and DateUpdate are overwritten, and the whole subdocument is
        /// written back together with ModifiedDate.
        /// </summary>
        public bool SaveMedicalHistory(ObjectId objectId, string note, ObjectId userId)
        {
            try
            {
                var PatientSearch = _context.Patients.AsQueryable().Where(t => t.Id.Equals(objectId)).FirstOrDefault();
                if (PatientSearch != null)
                {
                    var MedicalHistory = PatientSearch.MedicalHistory ?? new MedicalHistory();
                    MedicalHistory.DateUpdate = DateTime.Now;
                    MedicalHistory.Note = note;
                    MedicalHistory.UserId = userId;

                    var Update = Builders<Patient>.Update
                        .Set(t => t.MedicalHistory, MedicalHistory)
                        .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Patients.UpdateOne(t => t.Id == objectId, Update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// Same pattern as SaveMedicalHistory, applied to the VaccineHistory subdocument.
        /// </summary>
        public bool SaveVaccineHistory(ObjectId objectId, string note, ObjectId userId)
        {
            try
            {
                var PatientSearch = _context.Patients.AsQueryable().Where(t => t.Id.Equals(objectId)).FirstOrDefault();
                if (PatientSearch != null)
                {
                    var VaccineHistory = PatientSearch.VaccineHistory ?? new VaccineHistory();
                    VaccineHistory.DateUpdate = DateTime.Now;
                    VaccineHistory.Note = note;
                    VaccineHistory.UserId = userId;

                    var Update = Builders<Patient>.Update
                        .Set(t => t.VaccineHistory, VaccineHistory)
                        .Set(t => t.ModifiedDate, DateTime.Now);
                    _context.Patients.UpdateOne(t => t.Id == objectId, Update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Runs a $text search on the Patient collection, keeping hits whose textScore is above
        /// score. With no group it pages the hits in the database and reads the full patient
        /// documents. With a group it keeps only patients that have a live visit in that group, and
        /// takes each row's details from the patient's newest visit.
        /// </summary>
        public List<PatientResponse> SearchPatientWithoutExactly(string textSearch, ObjectId groupId, int score,
            int skip, int take, out long total)
        {
            var patientResponses = new List<PatientResponse>();
            total = 0;

            // An empty term returns an empty list with total 0. A $text stage cannot be built from
            // an empty term.
            if (string.IsNullOrEmpty(textSearch))
            {
                return new List<PatientResponse>();
            }

            // Wraps an email-shaped term in double quotes, so $text treats it as one phrase
            // instead of splitting it into words at '@' and '.'.
            if (Regex.IsMatch(textSearch, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
            {
                textSearch = "\"" + textSearch + "\"";
            }
            var match = new BsonDocument { { "$text", new BsonDocument { { "$search", textSearch } } } };
            // The projection puts _id first. Later steps read the patient id as element 0 of each
            // result document.
            var countMeta = _context.GetCollection("Patient").Aggregate()
                .Match(match)
                .Project(new BsonDocument { { "_id", 1 }, { "FullName", 1 }, { "score", new BsonDocument { { "$meta", "textScore" } } } });

                // The comparison is strict: with score = 1, a document scoring exactly 1.0 is
                // dropped.
                var filterCount = new BsonDocument { { "score", new BsonDocument { { "$gt", score } } } };
                var countMeta1 = countMeta.Match(filterCount).Match(new BsonDocument { { "$or", new BsonArray { new BsonDocument { { "IsDeleted", BsonNull.Value } }, new BsonDocument { { "IsDeleted", false } } } } });
                // The Count stage yields no document when nothing matches, so total stays 0 in
                // that case. The pipeline runs once for this check and again to read the value.
                if (countMeta1.Count().FirstOrDefault() != null)
                {
                    total   = countMeta1.Count().FirstOrDefault().Count;
                }
            // Without a group, the sort by descending score, skip and limit all run in the
            // database. Only one page of ids comes back.
            if (groupId == ObjectId.Empty)
            {
                var countMeta2 = countMeta1.Sort(new BsonDocument { { "score", -1 } }).Skip(skip).Limit(take).ToList();
                List<ObjectId> patientIds = new List<ObjectId>();
                foreach (var doc in countMeta2)
                {
                    var e0 = doc.GetElement(0);
                    {
                        var patientId = (ObjectId)e0.Value;
                        patientIds.Add(patientId);
                    }
                }
                // The query is deferred. Each id below runs its own lookup, so the rows keep the
                // score order of patientIds.
                var patients = _context.Patients.AsQueryable().Where(t =>  patientIds.Contains(t.Id));
                foreach (ObjectId id in patientIds)
                {
                    var item = patients.Where(t => t.Id == id).FirstOrDefault();
                    // Address is rebuilt from the patient's address parts by
                    // Utilities.GetPatientAddressFull, and YOB is derived from DOB.
                    patientResponses.Add(
                        new PatientResponse
                        {
                            Id = item.Id.ToString(),
                            FullName = item.FullName,
                            Code = item.Code,
                            Sex = item.Sex,
                            PhoneNo = item.PhoneNo,
                            Address = Utilities.Utilities.GetPatientAddressFull(item),
                            DOBString = item.DOBString,
                            DOB = item.DOB,
                            YOB = Utilities.Utilities.GetYOB(item.DOB),
                            Email = item.Email,
                            ImageUrl = item.Avatar,
                            Color = item.Color,
                            ShortName = item.ShortName,
                            IdNumber = item.IdNumber,
                            ValidDate = item.ValidDate,
                            ExpireDate = item.ExpireDate,
                            BHYTCode = item.BHYTCode
                        }
                    );
                }
               
            }
            else 
            {
                // With a group, every text match is loaded first; then the distinct PatientIds
                // with a live visit in the group are read once, counted and paged.
                var countMeta2 = countMeta1.Sort(new BsonDocument { { "score", -1 } }).ToList();
                List<ObjectId> patientIds = new List<ObjectId>();
                foreach (var doc in countMeta2)
                {
                    var e0 = doc.GetElement(0);
                    {
                        var patientId = (ObjectId)e0.Value;
                        patientIds.Add(patientId);
                    }
                }
                // Distinct patient ids among the text hits that have an undeleted visit in the
                // requested group.
                var patientsInGroup = _context.Visits.AsQueryable().Where(t => patientIds.Contains(t.PatientId)
                && t.IsDeleted == false && t.GroupId == groupId).Select(t => t.PatientId).Distinct().ToList();
                // Replaces the text-match count taken earlier, so total counts only the patients
                // that are in the group.
                total = patientsInGroup.Count;
                var patientInGroupId = patientsInGroup.Skip(skip).Take(take).ToList();

                // Covers every visit of the matched patients, whatever their group or deletion
                // flag.
                var visits = _context.Visits.AsQueryable().Where(t => patientIds.Contains(t.PatientId));
                foreach (var patientId in patientInGroupId)
                {
                    var patientVisits = visits.Where(t => t.PatientId == patientId);
                    if (patientVisits.Count() != 0)
                    {
                        // Takes the newest visit by VisitDate. The row shows the name, code and
                        // address as stored on that visit, and LastVisit points to it.
                        var patients = patientVisits.OrderByDescending(t => t.VisitDate).FirstOrDefault();
                        patientResponses.Add(new PatientResponse
                        {
                            Id = patients.PatientId.ToString(),
                            FullName = patients.PatientName,
                            Code = patients.PatientCode,
                            Sex = patients.PatientSex,
                            PhoneNo = patients.PhoneNo,
                            Address = patients.Address,
                            DOBString = patients.DOBString,
                            DOB = patients.DOB,
                            YOB = Utilities.Utilities.GetYOB(patients.DOB),
                            LastVisit = new VisitReturn
                            {
                                Id = patients.Id.ToString()
                            }
                        });
                    }
                }
            }
            return patientResponses;
        }

        /// <summary>
        /// Search used by the HIS responses, built on SearchPatientWithoutExactly2 with its field
        /// filters. A quoted term is searched only as a phrase. An unquoted term is searched as a
        /// phrase first, then topped up from a loose search. An empty term skips text matching
        /// altogether.
        /// </summary>
        public List<SearchPatientResponseHIS> SearchPatient(ObjectId groupId, string textSearch, string patientCode, string fullName, string dob, Sex gender, string cmnd, string phone, string email, string address, string province, string district, string ward, int score,
            int skip, int take, out long total)
        {
            var searchPatientResponses = new List<SearchPatientResponseHIS>();
            total = 0;
            // The term already starts and ends with a quote, so it is passed through unchanged as
            // a phrase search.
            if (!string.IsNullOrEmpty(textSearch) && textSearch.First() == '"' && textSearch.Last() == '"')
            {
                LogManager.GetLogger(typeof(PatientRepository)).Info("SearchPatientWithoutExactly2textSearch:" + textSearch + "skip" + skip.ToString() + "take" + take.ToString());
                searchPatientResponses = SearchPatientWithoutExactly2(groupId, textSearch, patientCode, fullName, dob, gender, cmnd, phone, email, address, province,
                     district, ward, score, skip,
                 take, out total
                 );
            } else if (!string.IsNullOrEmpty(textSearch))
                {
                    // Strips any stray quotes and then wraps the term, e.g. abc becomes "abc", so
                    // the first pass finds only phrase matches.
                    textSearch = textSearch.Trim('\"');
                    var exactlyTextSearch = "\"" + textSearch + "\"";
                LogManager.GetLogger(typeof(PatientRepository)).Info("SearchPatientWithoutExactly2exactlyTextSearch:" + exactlyTextSearch + "skip" + skip.ToString() + "take" + take.ToString());
                searchPatientResponses = SearchPatientWithoutExactly2(groupId, exactlyTextSearch, patientCode, fullName, dob, gender, cmnd, phone, email, address, province,
                district, ward, score, skip,
                take, out total
                );
                // Fills the rest of the page from the loose search. Example: take = 10 and the
                // phrase pass returns 4, so the loop asks for 6 more starting at skip. It ends
                // when the page is full or the loose search returns nothing. total ends up as the
                // last loose-search count.
                while (searchPatientResponses.Count < take)
                {
                    LogManager.GetLogger(typeof(PatientRepository)).Info("SearchPatientWithoutExactly2textSearch:" + textSearch + "skip" + skip.ToString() + "takewhile" + (take - searchPatientResponses.Count).ToString());
                    var result = SearchPatientWithoutExactly2(groupId, textSearch, patientCode, fullName, dob, gender, cmnd, phone, email, address, province,
                        district, ward, score, skip,
                    take - searchPatientResponses.Count, out total
                    );
                    // skip moves forward by the raw result count before duplicates are removed.
                    // Rows dropped as duplicates still use up positions, so the loop always
                    // reaches an empty result.
                    skip += result.Count;
                    if (result.Count == 0)
                        break;
                    var oldIds = searchPatientResponses.Select(item => item.Code).ToList(); // lấy ra danh sách id đã có sẽ bị remove khỏi item
                    result.RemoveAll(item => oldIds.Contains(item.Code)); // lọc hết những cái có trong danh sách id đã có
                    searchPatientResponses.AddRange(result);
                }
                }
            else
            {
                // Term is null or empty. The callee then filters only on the other fields and
                // sorts with no text score.
                searchPatientResponses = SearchPatientWithoutExactly2(groupId, textSearch, patientCode, fullName, dob, gender, cmnd, phone, email, address, province,
                     district, ward, score, skip,
                 take, out total
                 );
            }
            return searchPatientResponses;
        }

        /// <summary>
        /// ANDs together a $text match and optional filters on address, ward, district, province,
        /// id number, phone, email, sex and date of birth. It keeps only patients with an undeleted
        /// visit in groupId and pages the result in memory. Each row is built from the patient's
        /// newest undeleted visit.
        /// </summary>
        public List<SearchPatientResponseHIS> SearchPatientWithoutExactly2(ObjectId groupId, string textSearch, string patientCode, string fullName, string dob, Sex gender, string cmnd, string phone, string email, string address, string province, string district, string ward, int score,
            int skip, int take, out long total)
        {
            var searchPatientResponses = new List<SearchPatientResponseHIS>();
            total = 0;

            var countMeta = _context.GetCollection("Patient").Aggregate();
            // Built in every case but added only when the term is non-empty.
            var filter = Builders<BsonDocument>.Filter.Text(textSearch, new TextSearchOptions
            {
                CaseSensitive = false
            });
            var builder = Builders<BsonDocument>.Filter;

            IList<FilterDefinition<BsonDocument>> filterDefinition = new List<FilterDefinition<BsonDocument>>();
            if (!string.IsNullOrEmpty(textSearch))
            {
                filterDefinition.Add(filter);
            }
            if (!string.IsNullOrEmpty(address))
            {
                // Regex.Escape turns the input into a literal, unanchored substring match, e.g.
                // "12" matches any address containing "12". Case is ignored.
                filterDefinition.Add(Builders<BsonDocument>.Filter.Regex("Address", BsonRegularExpression.Create(new Regex(Regex.Escape(address), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(ward))
            {
                filterDefinition.Add(Builders<BsonDocument>.Filter.Regex("WardName", BsonRegularExpression.Create(new Regex(Regex.Escape(ward), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(district))
            {
                filterDefinition.Add(Builders<BsonDocument>.Filter.Regex("DistrictName", BsonRegularExpression.Create(new Regex(Regex.Escape(district), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(province))
            {
                filterDefinition.Add(Builders<BsonDocument>.Filter.Regex("ProvinceName", BsonRegularExpression.Create(new Regex(Regex.Escape(province), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(cmnd))
            {
                filterDefinition.Add(Builders<BsonDocument>.Filter.Regex("IdNumber", BsonRegularExpression.Create(new Regex(Regex.Escape(cmnd), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(phone))
            {
                // Phone is matched as an escaped, case-sensitive substring.
                filterDefinition.Add(Builders<BsonDocument>.Filter.Regex("PhoneNo", BsonRegularExpression.Create(Regex.Escape(phone))));
            }
            if (!string.IsNullOrEmpty(email))
            {
                filterDefinition.Add(Builders<BsonDocument>.Filter.Regex("Email", BsonRegularExpression.Create(new Regex(Regex.Escape(email), RegexOptions.IgnoreCase))));
            }
            // A negative Sex value means no filter on sex.
            if ((int)gender > -1)
            {
                filterDefinition.Add(Builders<BsonDocument>.Filter.Eq("Sex", gender));
            }

            // For a full date such as "15/08/1990", records whose DOBString is "01/01/1990" also
            // match. A date that already contains "01/01/" or is not ten characters long is
            // matched only as given. Any other input is still a substring match, so "1990" alone
            // matches every DOBString containing it.
            var dobUnidentified = "";
            if (!string.IsNullOrEmpty(dob))
            {
                var filterDOB = Builders<BsonDocument>.Filter.Regex("DOBString", BsonRegularExpression.Create(new Regex(Regex.Escape(dob))));
                if (!dob.Contains("01/01/") && dob.Length == 10)
                {
                    dobUnidentified = "01/01/" + dob.Substring(6, 4);
                    filterDefinition.Add(builder.Or(filterDOB, Builders<BsonDocument>.Filter.Regex("DOBString", BsonRegularExpression.Create(new Regex(Regex.Escape(dobUnidentified), RegexOptions.IgnoreCase)))));
                }
                else
                {
                    filterDefinition.Add(filterDOB);
                }
            }
            var filterSearch = builder.And(filterDefinition);
            // $meta textScore is only allowed after a $text match. Without a term, score is
            // projected as null instead.
            var countMeta1 = countMeta.Match(filterSearch)
                .Project(new BsonDocument { { "_id", 1 }, { "FullName", 1 }, { "score", String.IsNullOrEmpty(textSearch) ? BsonNull.Value : new BsonDocument { { "$meta", "textScore" } } } });
            // Without a term, the test becomes score == null. Every document passes, because the
            // projection set score to null.
            var filterCount = new BsonDocument { { "score", String.IsNullOrEmpty(textSearch) ? BsonNull.Value : new BsonDocument { { "$gt", score } } } };
            var countMeta2 = countMeta1.Match(filterCount).Match(new BsonDocument { { "$or", new BsonArray { new BsonDocument { { "IsDeleted", BsonNull.Value } }, new BsonDocument { { "IsDeleted", false } } } } });
            var lstData = countMeta2.Sort(new BsonDocument { { "score", -1 } }).ToList();


            // Element 0 is _id because of the projection above.
            var patientIds = lstData.Select(doc => doc[0].AsObjectId).ToList<ObjectId>();
            
            // groupId is compared directly, with no empty-group case. ObjectId.Empty matches only
            // visits whose GroupId is empty. IsDeleted != true also admits visits with no flag.
            var patientInGroupId = _context.Visits.AsQueryable().Where(t => patientIds.Contains(t.PatientId) && t.IsDeleted != true && t.GroupId == groupId).Select(t => t.PatientId).Distinct().ToList();
            // Filtering lstData keeps the descending score order. The total and paging below are
            // therefore in memory, over every match.
            var listBsonData = lstData.Where(p => patientInGroupId.Contains(p.GetElement(0).Value.AsObjectId)).ToList();
            total = listBsonData.Count();
            listBsonData = listBsonData.Skip(skip).Take(take).ToList();
            foreach (BsonDocument doc1 in listBsonData)
            {
                ObjectId id = (ObjectId)doc1.GetElement(0).Value;
                // One query per row for the newest undeleted visit of that patient, in any group.
                var visit = _context.Visits.AsQueryable().OrderByDescending(t => t.VisitDate).Where(t => t.IsDeleted != true && t.PatientId == id).FirstOrDefault();
                if (visit != null)
                {
                    searchPatientResponses.Add(new SearchPatientResponseHIS
                    {
                        PmrVisitId = visit.Id.ToString(),
                        PmrId = visit.PatientId.ToString(),
                        FullName = visit.PatientName,
                        Code = visit.PatientCode,
                        Sex = visit.PatientSex,
                        PhoneNo = visit.PhoneNo,
                        Address = visit.Address,
                        DOBString = visit.DOBString,
                        DOB = visit.DOB,
                        YOB = Utilities.Utilities.GetYOB(visit.DOB)
                    });
                }
            }
            return searchPatientResponses;
        }
        /// <summary>
        /// Searches the Visit collection instead of Patient. It returns visit ids, keeping only the
        /// best-scoring visit per patient, paged in memory. total counts matching visits, not
        /// distinct patients.
        /// </summary>
        public List<ObjectId> SearchPatientWithExactly(string textSearch, ObjectId groupId, int score,
            int skip, int take, out long total)
        {
            total = 0;
            if (string.IsNullOrEmpty(textSearch))
            {
                return new List<ObjectId>();
            }
            var searchPatientIds = new List<ObjectId>();
            if (Regex.IsMatch(textSearch, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
            {
                textSearch = "\"" + textSearch + "\"";
            }

            var countMeta = _context.GetCollection("Visit").Aggregate();
            var filter = Builders<BsonDocument>.Filter.Text(textSearch, new TextSearchOptions
            {
                CaseSensitive = false
            });
            var builder = Builders<BsonDocument>.Filter;
            IList<FilterDefinition<BsonDocument>> filterDefinition = new List<FilterDefinition<BsonDocument>>();
            filterDefinition.Add(filter);
            // For a term of several words, the last word must also appear in PatientName, or its
            // unsigned form in PatientUnsignedName. For "x y z", the extra filter is on "z".
            if (textSearch.Split(" ").Count() > 1)
            {
                var textUnsign = Utilities.Utilities.ConvertStringTextToUnsign(textSearch);
                // When removing diacritics changes nothing, the unsigned alternative is dropped
                // and only PatientName is tested.
                if (textUnsign == textSearch)
                {
                    textUnsign = "";
                }

                var firstnameSearch = textSearch.Split(" ").Last();
                var firstnameUnsignSearch = textUnsign?.Split(" ").Last();

                var filterFirstName = Builders<BsonDocument>.Filter.Regex("PatientName", BsonRegularExpression.Create(new Regex(Regex.Escape(firstnameSearch), RegexOptions.IgnoreCase)));
                if (!string.IsNullOrEmpty(firstnameUnsignSearch))
                {
                    filterDefinition.Add(builder.Or(filterFirstName, Builders<BsonDocument>.Filter.Regex("PatientUnsignedName", BsonRegularExpression.Create(new Regex(Regex.Escape(firstnameUnsignSearch), RegexOptions.IgnoreCase)))));
                }
                else
                {
                    filterDefinition.Add(filterFirstName);
                }
            }

            filterDefinition.Add(builder.Or(Builders<BsonDocument>.Filter.Eq("IsDeleted", BsonNull.Value), Builders<BsonDocument>.Filter.Eq("IsDeleted", false)));
            // An empty groupId means visits from every group are searched.
            if (groupId != ObjectId.Empty)
            {
                filterDefinition.Add(Builders<BsonDocument>.Filter.Eq("GroupId", groupId));
            }

            var filterSearch = builder.And(filterDefinition);
            var countMeta1 = countMeta.Match(filterSearch)
            .Project(new BsonDocument { { "_id", 1 }, { "PatientId", 1 }, { "score", new BsonDocument { { "$meta", "textScore" } } } });
            var filterCount = new BsonDocument { { "score", new BsonDocument { { "$gt", score } } } };
            var countMeta2 = countMeta1.Match(filterCount);
            // Counts the matching visits before duplicates per patient are removed.
            if (countMeta2.Count().FirstOrDefault() != null)
            {
                total = countMeta2.Count().FirstOrDefault().Count;
            }

            var tempPatientId = new List<ObjectId>();
            var countMeta3 = countMeta2.Sort(new BsonDocument { { "score", -1 }, { "VisitDate", -1 } }).ToList();
            foreach (BsonDocument doc in countMeta3)
            {
                var VisitId = (ObjectId)doc.GetElement(0).Value;
                var PatientId = (ObjectId)doc.GetElement(1).Value;
                // Results arrive best score first, so the first visit seen for each patient is the
                // one kept.
                if (!tempPatientId.Contains(PatientId))
                {
                    tempPatientId.Add(PatientId);
                    searchPatientIds.Add(VisitId);
                }
            }
            // Paging happens after deduplication, so skip and take count patients.
            return searchPatientIds.Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// With isLoop, searches patients through SearchPatientWithoutExactly: phrase first, then
        /// topped up from a loose search. Without it, SearchPatientWithExactly returns one visit id
        /// per patient, and each row is built from that visit.
        /// </summary>
        public List<PatientResponse> SearchPatient(string textSearch, ObjectId groupId, int score,
            int skip, int take, out long total, bool isLoop)
        {
            var patientResponses = new List<PatientResponse>();
            total = 0;

            if (isLoop)
            {
                // An empty or already quoted term is passed through unchanged.
                if (string.IsNullOrEmpty(textSearch) || (textSearch.First() == '"' && textSearch.Last() == '"'))
                {
                    patientResponses = SearchPatientWithoutExactly(textSearch, groupId, score,
                    skip, take, out total
                    );
                }
                else
                {
                    textSearch = textSearch.Trim('\"');
                    var exactlyTextSearch = "\"" + textSearch + "\"";
                    patientResponses = SearchPatientWithoutExactly(exactlyTextSearch, groupId, score,
                    skip, take, out total
                    );

                    // Same top-up as in the HIS SearchPatient. skip advances by the raw
                    // loose-result count, and rows already present are matched by patient Id.
                    while (patientResponses.Count < take)
                    {
                        var result = SearchPatientWithoutExactly(textSearch, groupId, score,
                        skip, take - patientResponses.Count, out total
                        );
                        skip += result.Count;
                        if (result.Count == 0)
                            break;
                        var oldIds = patientResponses.Select(item => item.Id).ToList(); // lấy ra danh sách id đã có sẽ bị remove khỏi item
                        result.RemoveAll(item => oldIds.Contains(item.Id)); // lọc hết những cái có trong danh sách id đã có
                        patientResponses.AddRange(result);
                    }
                }
            }
            else
            {
                // These ids are visit ids, not patient ids.
                var ids = SearchPatientWithExactly(textSearch, groupId, score,
                        skip, take, out total
                        );
                foreach (var id in ids)
                {
                    // One query per visit id. A visit that has disappeared is skipped.
                    var visit = _context.Visits.AsQueryable().FirstOrDefault(t => t.Id == id);
                    if (visit != null)
                    {
                        patientResponses.Add(
                         new PatientResponse
                         {
                             Id = visit.PatientId.ToString(),
                                FullName = visit.PatientName,
                                Code = visit.PatientCode,
                                Sex = visit.PatientSex,
                                PhoneNo = visit.PhoneNo,
                                Address = visit.Address,
                                DOBString = visit.DOBString,
                                DOB = visit.DOB,
                                YOB = Utilities.Utilities.GetYOB(visit.DOB),
                             LastVisit = new VisitReturn
                             {
                                 Id = visit.Id.ToString()
                             }
                         }
                        );
                    }
                }
            }

            return patientResponses;
        }

        /// <summary>
        /// Avatar, DOB, IdNumber and Sex are always overwritten, even with null. DOBString,
        /// Address, Phone and Email change only when the request value is non-empty. The modified
        /// document is then written back whole through SavePatient.
        /// </summary>
        public bool SavePatientInfo(PatientInfo request)
        {
            try
            {
                var PatientSearch = _context.Patients.AsQueryable().Where(t => t.Id.Equals(request.Id)).FirstOrDefault();
                if (PatientSearch != null)
                {
                    PatientSearch.Avatar = request.ImageUrl;
                    if (!string.IsNullOrEmpty(request.DOBString))
                    {
                        PatientSearch.DOBString = request.DOBString;
                    }
                    PatientSearch.DOB = request.DOB;
                    if (!string.IsNullOrEmpty(request.Address))
                    {
                        PatientSearch.Address = request.Address;
                    }
                    if (!string.IsNullOrEmpty(request.Phone))
                    {
                        PatientSearch.PhoneNo = request.Phone;
                    }
                    if (!string.IsNullOrEmpty(request.Email))
                    {
                        PatientSearch.Email = request.Email;
                    }

                    PatientSearch.IdNumber = request.IdNumber;
                    PatientSearch.Sex = request.Gender;

                    SavePatient(PatientSearch);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }


        /// <summary>
        /// Finds the observation types whose code list holds the LOINC codes kept in otHeightCode
        /// and otWeightCode. It then reads the first observation of each type for the patient. No
        /// order is applied, so with several observations the database decides which one is
        /// returned. Height or Weight stays unset when no observation exists.
        /// </summary>
        public PatientOtherInfoResponse GetOtherInfo(ObjectId objectId)
        {
            var patient = new PatientOtherInfoResponse();
            patient.Id = objectId.ToString();
            try
            {
                var PatientSearch = _context.Patients.AsQueryable().Where(t => t.Id.Equals(objectId)).FirstOrDefault();
                var otHeightCode = "8302-2";
                var otWeightCode = "29463-7";
                var systemCode = "LOINC";
                var otHeight = _context.ObservationTypes.AsQueryable().FirstOrDefault(t => t.ListCodeOtherSystem.Any(en => en.CodeOther == otHeightCode && en.OtherSystem == systemCode));
                var otWeight = _context.ObservationTypes.AsQueryable().FirstOrDefault(t => t.ListCodeOtherSystem.Any(en => en.CodeOther == otWeightCode && en.OtherSystem == systemCode));

                var height = _context.Observations.AsQueryable().FirstOrDefault(t => t.PatientId == objectId && t.OTId == otHeight.Id);
                if (height != null)
                {
                    patient.Height = height.Value;
                }
                var weight = _context.Observations.AsQueryable().FirstOrDefault(t => t.PatientId == objectId && t.OTId == otWeight.Id);
                if (weight != null)
                {
                    patient.Weight = weight.Value;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return patient;
        }


        /// <summary>
        /// Returns the first active patient linked to the user, or null.
        /// </summary>
        public Patient GetFirstPatientByUserId(ObjectId userId)
        {
            return _context.Patients.AsQueryable().Where(t => t.UserId.Equals(userId) && t.ActiveStatus == AccountStatus.Active).FirstOrDefault();
        }
        /// <summary>
        /// Combines patient fields with the VisitDate of the patient's visit that has the highest
        /// Id. ObjectIds begin with a creation timestamp, so this is roughly the most recently
        /// created visit. If anything throws, including First when the patient has no visit, the
        /// error is logged and the method returns false. Callers get either the anonymous object or
        /// a bool.
        /// </summary>
        public object SelectPatient(ObjectId Id)
        {
            try
            {
                var patient = _context.Patients.AsQueryable().Where(t => t.Id.Equals(Id)).FirstOrDefault();
                Visit visit = _context.Visits.AsQueryable().Where(t => t.PatientId.Equals(Id)).OrderByDescending(t => t.Id).First();
                ObjectId id = patient.Id;
                var newdict = new
                {
                    Id = id.ToString(),
                    patient.FullName,
                    patient.Code,
                    patient.Sex,
                    patient.PhoneNo,
                    patient.Address,                    
                    patient.DOB,
                    patient.DOBString,
                    YOB = Utilities.Utilities.GetYOB(patient.DOB),
                    patient.Email,
                    patient.Avatar,
                    patient.Color,
                    patient.ShortName,
                    patient.IdNumber,
                    visit.VisitDate,
                    patient.ValidDate,
                    patient.ExpireDate,
                    patient.BHYTCode
                };
                return newdict;
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(PatientRepository)).Fatal(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the first patient with this exact code, or null.
        /// </summary>
        public Patient GetPatientByCode(string code)
        {
            return _context.Patients.AsQueryable().Where(t => t.Code == code).FirstOrDefault();
        }
        /// <summary>
        /// Counts every document with the code, soft-deleted ones included.
        /// </summary>
        public int GetTotalPatientByCode(string code)
        {
            return (int)_context.Patients.CountDocuments(t => t.Code == code);
        }

        /// <summary>
        /// Matches a patient by its external ReferenceCode together with HisCode.
        /// </summary>
        public Patient GetPatientByCodeAndHis(string patientCode, string hisCode)
        {
            return _context.Patients.AsQueryable().Where(t => t.ReferenceCode == patientCode && t.HisCode == hisCode).FirstOrDefault();
        }

        /// <summary>
        /// All writes go through one session transaction, so either the patient, treatment-group
        /// and visit updates all commit or none do. MongoDB transactions need a replica set or
        /// sharded cluster. Any exception is logged, the transaction is aborted and false is
        /// returned.
        /// </summary>
        public bool UpdatePatientInfo(Patient patient)
        {
            var session = _context._client.StartSession();
            try
            {
                session.StartTransaction();
                var update = Builders<Patient>.Update
                    .Set(t => t.Address, patient.Address)
                    .Set(t => t.DOB, patient.DOB)
                    .Set(t => t.DOBString, patient.DOBString)
                    .Set(t => t.Email, patient.Email)
                    .Set(t => t.FullName, patient.FullName)
                    .Set(t => t.FullNameUnsign, patient.FullNameUnsign)
                    .Set(t => t.IdNumber, patient.IdNumber)
                    .Set(t => t.BHYTCode, patient.BHYTCode)
                    .Set(t => t.MainDoctor, patient.MainDoctor)
                    .Set(t => t.PresenterDoctor, patient.PresenterDoctor)
                    .Set(t => t.PhoneNo, patient.PhoneNo)
                    .Set(t => t.ShortName, patient.ShortName)
                    .Set(t => t.Sex, patient.Sex)
                    .Set(t => t.Avatar, patient.Avatar)
                    .Set(t => t.ExpireDate, patient.ExpireDate)
                    .Set(t => t.ValidDate, patient.ValidDate)
                    .Set(t => t.ProvinceId, patient.ProvinceId)
                    .Set(t => t.DistrictId, patient.DistrictId)
                    .Set(t => t.WardId, patient.WardId)
                    .Set(t => t.ProvinceName, patient.ProvinceName)
                    .Set(t => t.DistrictName, patient.DistrictName)
                    .Set(t => t.WardName, patient.WardName)
                    .Set(t => t.ExtentedInfo, patient.ExtentedInfo);
                // Copies the editable patient fields, including the address parts and insurance
                // dates.
                _context.Patients.UpdateOne(session, t => t.Id == patient.Id, update);
                var updateTreatment = Builders<TreatmentPatientGroup>.Update
                    .Set(t => t.Address, patient.Address)
                    .Set(t => t.DOB, patient.DOB)
                    .Set(t => t.DOBString, patient.DOBString)
                    .Set(t => t.Email, patient.Email)
                    .Set(t => t.FullName, patient.FullName)
                    .Set(t => t.FullNameUnsign, patient.FullNameUnsign)
                    .Set(t => t.IdNumber, patient.IdNumber)
                    .Set(t => t.PhoneNo, patient.PhoneNo)
                    .Set(t => t.ShortName, patient.ShortName)
                    .Set(t => t.Sex, patient.Sex);
                // UpdateOne changes only the first treatment-group record for this patient.
                _context.TreatmentPatientGroups.UpdateOne(session, t => t.PatientId == patient.Id, updateTreatment);
                var visitList = _context.Visits.AsQueryable().Where(t => t.PatientId == patient.Id).ToList();
                foreach (var item in visitList)
                {
                    var YOB = Utilities.Utilities.GetYOB(patient.DOB);
                    // On visits, Address holds the combined address from GetPatientAddressFull,
                    // not the raw Address field. YOB is stored both as a number and as the text
                    // used in searches.
                    var visitUpdate = Builders<Visit>.Update
                        .Set(t => t.Address, Utilities.Utilities.GetPatientAddressFull(patient))
                        .Set(t => t.DOB, patient.DOB)
                        .Set(t => t.DOBString, patient.DOBString)
                        .Set(t => t.YOB, YOB)
                        .Set(t => t.YOBSearch, YOB.ToString())
                        .Set(t => t.PatientSex, patient.Sex)
                        .Set(t => t.PatientName, patient.FullName)
                        .Set(t => t.PatientUnsignedName, patient.FullNameUnsign)
                        .Set(t => t.IDNumber, patient.IdNumber)
                        .Set(t => t.PhoneNo, patient.PhoneNo);
                    _context.Visits.UpdateOne(session, t => t.Id == item.Id, visitUpdate);
                }
                // Nothing written in this session is visible until this commit succeeds.
                session.CommitTransaction();
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(PatientRepository)).Fatal(ex);
                session.AbortTransaction();
                return false;
            }
            finally
            {
                // Runs on success and on failure, after the commit or abort.
                session.Dispose();
            }
            return true;
        }
        /// <summary>
        /// Updates only the name parts and the unsigned name. FullName is left unchanged. Errors
        /// are logged and reported as false.
        /// </summary>
        public bool UpdatePatientFullNameInfo(Patient patient)
        {
            try
            {
                var update = Builders<Patient>.Update
                    .Set(t => t.FirstName, patient.FirstName)
                    .Set(t => t.MiddleName, patient.MiddleName)
                    .Set(t => t.LastName, patient.LastName)
                    .Set(t => t.FullNameUnsign, patient.FullNameUnsign);
                _context.Patients.UpdateOne(t => t.Id == patient.Id, update);
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(PatientRepository)).Fatal(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Soft delete: the document stays in place with IsDeleted set. ModifiedDate always
        /// changes, so deleting an already deleted patient still returns true. False means no
        /// patient with this id, or an unacknowledged write.
        /// </summary>
        public bool RemovePatient(ObjectId patientId)
        {
            var Update = Builders<Patient>.Update
                            .Set(t => t.IsDeleted, true)
                            .Set(t => t.ModifiedDate, DateTime.Now);
             var updateResult = _context.Patients.UpdateOne(t => t.Id == patientId, Update);
            return updateResult.IsAcknowledged && updateResult.ModifiedCount > 0;
        }

        /// <summary>
        /// Builds a visit-shaped summary from the patient, with Id set to the patient id and an
        /// empty diseases string.
        /// </summary>
        public VisitReturn GetCommonInfoForPatient(ObjectId objectId)
        {
            var patient = _context.Patients.AsQueryable().Where(v => v.Id == objectId).FirstOrDefault();
            var visit = new VisitReturn
            {
                Id = objectId.ToString(),
                Address = Utilities.Utilities.GetPatientAddressFull(patient),
                PatientName = patient.FullName,
                PatientSex = (int)patient.Sex,
                PatientCode = patient.Code,
                YOB = Utilities.Utilities.GetYOB(patient.DOB),
                DOBString = patient.DOBString,
                CMND = patient.IdNumber,
                DiseasesString = ""
            };
            return visit;
        }

        /// <summary>
        /// Matches on Email, FullName and ReferenceCode, all compared exactly.
        /// </summary>
        public Patient GetPatientByEmailNameCodeReferenceCode(string email, string fullName, string code, string referenceCode, DateTime dob)
        {
            return _context.Patients.AsQueryable().Where(t => t.Email == email && t.FullName == fullName && t.ReferenceCode == referenceCode).FirstOrDefault();
        }

        /// <summary>
        /// Prefers a patient of this user whose ActiveCode is null or empty. If none exists, falls
        /// back to any patient of the user, or null.
        /// </summary>
        public Patient GetFirstPatientByNewUserAccount(ObjectId userId)
        {
            var o = _context.Patients.AsQueryable();
            var p = o.Where(t => t.UserId.Equals(userId) && string.IsNullOrEmpty(t.ActiveCode)).FirstOrDefault();
            if (p == null)
            {
                p = o.Where(t => t.UserId.Equals(userId)).FirstOrDefault();
            }
            return p;
        }

        /// <summary>
        /// Returns every patient with this reference code, deleted ones included.
        /// </summary>
        public List<Patient> GetAllPatientByReferenceCode(string referenceCode)
        {
            return _context.Patients.AsQueryable().Where(t => t.ReferenceCode == referenceCode).ToList();
        }
        /// <summary>
        /// Loads the entire Patient collection into memory.
        /// </summary>
        public List<Patient> GetAllPatient()
        {
            return _context.Patients.AsQueryable().ToList();
        }

        /// <summary>
        /// ANDs an optional name match, an optional code match, the soft-delete test, an exact
        /// group and membership in DAGIds. An empty DAGIds list makes $in match nothing. All
        /// matches are loaded, newest CreatedDate first, then paged in memory.
        /// </summary>
        public List<Patient> GetAllPatientByGroup(string patientName, string patientCode, ObjectId groupId, List<ObjectId> DAGIds, int skip, int take, out long total)
        {
            var builder = new FilterDefinitionBuilder<Patient>();
            IList<FilterDefinition<Patient>> filters = new List<FilterDefinition<Patient>>();
            if (!string.IsNullOrEmpty(patientName))
            {
                // The name is matched as a case-insensitive literal substring in FullName, or in
                // its diacritic-free form in FullNameUnsign.
                var filterName = Builders<Patient>.Filter.Regex(t => t.FullName, BsonRegularExpression.Create(new Regex(Regex.Escape(patientName), RegexOptions.IgnoreCase)));
                var textNameUnsign = Utilities.Utilities.ConvertStringTextToUnsign(patientName);
                filters.Add(Builders<Patient>.Filter.Or(filterName, Builders<Patient>.Filter.Regex(t => t.FullNameUnsign, BsonRegularExpression.Create(new Regex(Regex.Escape(textNameUnsign), RegexOptions.IgnoreCase)))));
            }
            if (!string.IsNullOrEmpty(patientCode))
            {
                var filterCode = Builders<Patient>.Filter.Regex(t => t.Code, BsonRegularExpression.Create(new Regex(Regex.Escape(patientCode), RegexOptions.IgnoreCase)));
                filters.Add(filterCode);
            }
            // Eq with null also matches documents that have no IsDeleted field.
            filters.Add(Builders<Patient>.Filter.Or(Builders<Patient>.Filter.Eq(t => t.IsDeleted, null), Builders<Patient>.Filter.Eq(t => t.IsDeleted, false)));
            filters.Add(Builders<Patient>.Filter.Eq(t => t.GroupId, groupId));
            filters.Add(Builders<Patient>.Filter.In(t => t.DataAccessGroupId, DAGIds));

 
            var filterBuilder = builder.And(filters);
            var lstPatient = _context.Patients
                .Aggregate().Match(filterBuilder)
                .SortByDescending(t => t.CreatedDate)
                .ToList();
            total = lstPatient.Count;
            return lstPatient.Skip(skip).Take(take).ToList();
        }
    }
}
