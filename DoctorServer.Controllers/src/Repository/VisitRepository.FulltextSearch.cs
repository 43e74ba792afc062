/*
 * Searches the visits a doctor may see and fetches single or related visits from MongoDB. The
 * search first works out which visits the user can reach, both through direct doctor-visit grants
 * and through group membership. It then runs a text-scored query and, when a keyword is given, a
 * name regex query, and merges the two by summed score. The remaining filter fields narrow the
 * result in memory before paging. The lookup methods query the Visits collection directly and skip
 * visits flagged as deleted.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MongoDB.Bson.Serialization.IdGenerators;
using System.ServiceModel;
using System.Text.RegularExpressions;
using log4net;
using DynamicExpresso;
using Newtonsoft.Json;
using DoctorServer.Utilities;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        #region Public Method
        /// <summary>
        /// Returns visits ranked by summed score and then by newest VisitDate. When Take is
        /// positive, total is the filtered count before paging. When Take is zero or negative,
        /// total stays 0 and the whole filtered list is returned.
        /// </summary>
        public List<Visit> SearchFulltextVisitByUser(SearchFulltextVisitFilter searchFulltextVisitFilter, out int total)
        {
            // The patient code is upper-cased and later compared exactly, so it only matches
            // stored codes in upper case. Name and address are lower-cased for case-insensitive
            // substring matching.
            var pattientCode = searchFulltextVisitFilter.PatientCode.Trim().ToUpper();
            var address = searchFulltextVisitFilter.Address.Trim().ToLower();
            var keyword = searchFulltextVisitFilter.Keyword.Trim();
            var patientName = searchFulltextVisitFilter.FullName.Trim().ToLower();
            var phone = searchFulltextVisitFilter.Phone.Trim();
            var date = DateTime.Now;
            // Own visits count when the grant type is ShareDoctor, or when it is active and not yet
            // expired at the current time.
            var doctorVisit = _context.DoctorVisits.AsQueryable()
                .Where(t => t.DoctorId.Equals(searchFulltextVisitFilter.UserId) 
                    && (t.Type == DoctorVisitType.ShareDoctor || (t.ExpireDate >= date && t.State == DoctorVisitState.active)));
            List<ObjectId> visitIds = new List<ObjectId>();
            List<ObjectId> gIds = new List<ObjectId>();
            // A set GroupId narrows group access to that one group; otherwise every group returned
            // for the user, including nested ones, counts. Directly granted visits are included in
            // both cases.
            if(searchFulltextVisitFilter.GroupId != ObjectId.Empty)
            {
                gIds.Add(searchFulltextVisitFilter.GroupId);
                visitIds = doctorVisit.Select(dv => dv.VisitId).Distinct().ToList();
            }
            else
            {
                visitIds = doctorVisit.Select(dv => dv.VisitId).Distinct().ToList();
                gIds = _groupMemberRepository.GetListGroupDoctorNested(searchFulltextVisitFilter.UserId);
            }
            // A visit is in scope if it belongs to one of those groups or is one of the directly
            // granted visits.
            var fulltextfilter = Builders<Visit>.Filter.Or(Builders<Visit>.Filter.In(v => v.GroupId, gIds), Builders<Visit>.Filter.In(v => v.Id, visitIds));
            var projection = Builders<Visit>.Projection.MetaTextScore("textScore");
            var sort = Builders<Visit>.Sort.MetaTextScore("textScore");
            var result = new List<Visit>();
            if (!string.IsNullOrEmpty(keyword))
            {
                var taskvisitsfulltext = _context.GetListObjectByQueryAsync(Builders<Visit>.Filter.And(fulltextfilter, Builders<Visit>.Filter.Text(keyword, new TextSearchOptions() { CaseSensitive = false })),
               projection, sort, "Visit");
                // Blocks until the query finishes, then re-sorts in memory by the projected
                // textScore.
                Task.WaitAll(taskvisitsfulltext);
                result = taskvisitsfulltext.Result.OrderByDescending(e => e.ExtraElements["textScore"]).ToList();
            }
            else
            {
                var taskvisits = _context.GetListObjectByQueryAsync(Builders<Visit>.Filter.And(fulltextfilter), projection, sort, "Visit");
                Task.WaitAll(taskvisits);
                result = taskvisits.Result.OrderByDescending(e => e.ExtraElements["textScore"]).ToList();
            }
            var array = new List<Visit>();
            if (!string.IsNullOrEmpty(keyword))
            {
                // The regex runs on both the stored name and its unsigned form, so a keyword typed
                // either way can match. Regex.Escape makes every keyword character literal.
                var unsigned_keyword = Utilities.Utilities.ConvertStringTextToUnsign(keyword);
                var patientFilter = Builders<Visit>.Filter.Or(Builders<Visit>.Filter.Regex(en => en.PatientName, new BsonRegularExpression(new Regex(Regex.Escape(keyword), RegexOptions.IgnoreCase))), Builders<Visit>.Filter.Regex(en => en.PatientUnsignedName, new BsonRegularExpression(new Regex(Regex.Escape(unsigned_keyword), RegexOptions.IgnoreCase))));
                var filterInFindUnsynedPhone = Builders<Visit>.Filter.Or(Builders<Visit>.Filter.In(v => v.GroupId, gIds), Builders<Visit>.Filter.In(v => v.Id, visitIds));
                var resultIfFindUnsyned = _context.GetListObjectByQuery(Builders<Visit>.Filter.And(filterInFindUnsynedPhone, patientFilter), "Visit").ToList();
                foreach (var item in resultIfFindUnsyned)
                {
                    // Each name match gets a fixed score of 7, replacing its extra elements. This
                    // score is added to any text score the same visit earns from the text search.
                    item.ExtraElements = new BsonDocument();
                    item.ExtraElements["textScore"] = 7;
                }
                // Regex hits come first in the merged list, and a visit found by both queries
                // appears twice.
                array = resultIfFindUnsyned.Concat(result).ToList();
            }
            else
            {
                array = result;
            }
            // Scores are summed per Id; for example, a visit scored 7 by the name regex and 1.5 by
            // the text search totals 8.5. Each Id is joined back to its visit entries, ordered by
            // that sum and then by VisitDate descending, and passed through Distinct.
            var data = array.GroupBy(e => e.Id).Select(g => new { Id = g.Key, value = g.Sum(j => Double.Parse(j.ExtraElements["textScore"].ToString())) })
                .GroupJoin(array, d => d.Id, (dc => dc.Id), ((d, joinedAll) => new { d, joinedAll }))
                    .SelectMany(c => c.joinedAll.DefaultIfEmpty(), ((c, dc) => new { c, dc }))
                .OrderByDescending(el => el.c.d.value)
                .ThenByDescending(el => el.dc.VisitDate)
                .Select(e => e.dc).Distinct().ToList();
            if (!string.IsNullOrEmpty(patientName))
            {
                // Matches the lower-cased input as a substring of either the stored name or its
                // unsigned form.
                data = data.Where(en => en.PatientName.ToLower().Contains(patientName) || en.PatientUnsignedName.ToLower().Contains(patientName)).ToList();
            }
            if (!string.IsNullOrEmpty(address))
            {
                // Visits with no address are dropped whenever an address filter is given.
                data = data.Where(en => !string.IsNullOrEmpty(en.Address) && en.Address.ToLower().Contains(address)).ToList();
            }
            if (!string.IsNullOrEmpty(phone))
            {
                // The phone must match exactly; only the input was trimmed, so stored numbers are
                // compared as they are.
                data = data.Where(en => !string.IsNullOrEmpty(en.PhoneNo) && en.PhoneNo.Equals(phone)).ToList();
            }
            if (!string.IsNullOrEmpty(pattientCode))
            {
                data = data.Where(en => en.PatientCode.Equals(pattientCode)).ToList();
            }
            if(searchFulltextVisitFilter.DoctorId != ObjectId.Empty)
            {
                data = data.Where(en => en.DoctorId == searchFulltextVisitFilter.DoctorId).ToList();
            }
            // MinValue and MaxValue mean the bound is not set, and both bounds are inclusive.
            if(searchFulltextVisitFilter.From != DateTime.MinValue)
            {
                data = data.Where(en => en.VisitDate >= searchFulltextVisitFilter.From).ToList();
            }
            if (searchFulltextVisitFilter.To != DateTime.MaxValue)
            {
                data = data.Where(en => en.VisitDate <= searchFulltextVisitFilter.To).ToList();
            }
            // A Gender or YOB of zero or less applies no filter.
            if(searchFulltextVisitFilter.Gender > 0)
            {
                data = data.Where(en => en.PatientSex == searchFulltextVisitFilter.Gender).ToList();
            }
            if(searchFulltextVisitFilter.YOB > 0)
            {
                data = data.Where(en => en.YOB == searchFulltextVisitFilter.YOB).ToList();
            }
            total = 0;
            if (searchFulltextVisitFilter.Take > 0)
            {
                // The count is taken before Skip and Take, so callers get the full match count for
                // paging.
                total = data.Count;
                data = data.Skip(searchFulltextVisitFilter.Skip).Take(searchFulltextVisitFilter.Take).ToList();
            }
            return data;
        }
        public Visit GetVisit(ObjectId id)
        {
            // Returns null when no non-deleted visit has this Id.
            return _context.Visits.AsQueryable().FirstOrDefault(t => t.Id.Equals(id) && t.IsDeleted == false);
        }
        public Visit GetVisitByTestSampleId(string testSampleId)
        {
            var filter = _context.Visits.AsQueryable();
            // A null or empty sample id returns null without querying.
            if (!string.IsNullOrEmpty(testSampleId))
            {
                return filter.FirstOrDefault(t => t.TestSampleId == testSampleId && t.IsDeleted == false);
            }
            return null;
        }
        public List<Visit> GetRelatedVisits(ObjectId id, ObjectId refVisitId)
        {
            var filter = _context.Visits.AsQueryable();

            // Returns the two visits themselves plus any visit whose RefVisitId points to either
            // of them. RefVisitId holds a string, so it is compared with the ids' ToString() form.
            return filter
                .Where(en => en.IsDeleted == false &&
                              (
                                    (en.Id == id || en.Id == refVisitId)
                                    ||
                                    (en.RefVisitId == id.ToString() || en.RefVisitId == refVisitId.ToString())
                              )
                      ).ToList();
        }
        #endregion
    }
}
