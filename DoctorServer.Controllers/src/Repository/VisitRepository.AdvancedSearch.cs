/*
 * Searches Visit documents in MongoDB using an optional full-text keyword plus case-insensitive
 * substring filters on patient and clinical fields. Results are limited to non-deleted visits and,
 * when share groups are given, to those groups. With a keyword, an aggregation attaches the text
 * score, keeps scores above a threshold and reloads each hit as a typed Visit. Without a keyword,
 * a plain find deserializes every match. Both paths then add fixed bonuses for exact field
 * matches, sort by score and then visit date, and page with Skip/Take, while `total` reports the
 * count before paging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Utilities;
using DynamicExpresso;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using StackExchange.Redis;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        public List<Visit> SearchFulltextVisitByUser2(SearchFulltextVisitAdvance searchFulltextVisitFilter, int score, out int total)
        {

            // Keyword must not be null, since Trim is called on it directly.
            var keyword = searchFulltextVisitFilter.Keyword.Trim();

            if (!string.IsNullOrEmpty(keyword))
            {
                // Each space-separated word is wrapped in double quotes before the text search, so
                // "acute fever" becomes "\"acute\" \"fever\"".
                var arrKeyWordIncludeQuote = keyword.Split(' ');
                var str = string.Empty;
                foreach (var item in arrKeyWordIncludeQuote)
                {
                    str += "\"" + item + "\" ";
                }
                str = str.Trim();
                keyword = str;
            }
            var patientCode = searchFulltextVisitFilter.PatientCode;
            var address = searchFulltextVisitFilter.Address;
            var fullName = searchFulltextVisitFilter.FullName;
            var phone = searchFulltextVisitFilter.Phone;

            var lst = new List<Visit>();

            // The aggregation pipeline is only used in the keyword branch.
            var x = _context.GetCollection("Visit").Aggregate();

            // Built unconditionally but added to the filter list only when the keyword is
            // non-empty.
            var textFilter = Builders<BsonDocument>.Filter.Text(keyword, new TextSearchOptions { CaseSensitive = false });

            // Build Filter
            var filterBuilder = Builders<BsonDocument>.Filter;
            var arrFilter = new List<FilterDefinition<BsonDocument>>();
            if (!string.IsNullOrEmpty(keyword))
            {
                arrFilter.Add(textFilter);
            }
            if (!string.IsNullOrEmpty(patientCode))
            {
                // Regex.Escape makes the input literal, so this is a case-insensitive substring
                // match anywhere in PatientCode.
                arrFilter.Add(Builders<BsonDocument>.Filter.Regex("PatientCode", BsonRegularExpression.Create(new Regex(Regex.Escape(patientCode), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(address))
            {
                arrFilter.Add(Builders<BsonDocument>.Filter.Regex("Address", BsonRegularExpression.Create(new Regex(Regex.Escape(address), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(fullName))
            {
                // A name criterion matches if either PatientName or PatientUnsignedName contains
                // it.
                var filter = Builders<BsonDocument>.Filter.Or(Builders<BsonDocument>.Filter.Regex("PatientName", BsonRegularExpression.Create(new Regex(Regex.Escape(fullName), RegexOptions.IgnoreCase))),
                                                              Builders<BsonDocument>.Filter.Regex("PatientUnsignedName", BsonRegularExpression.Create(new Regex(Regex.Escape(fullName), RegexOptions.IgnoreCase))));
                arrFilter.Add(filter);
            }
            if (!string.IsNullOrEmpty(phone))
            {
                arrFilter.Add(Builders<BsonDocument>.Filter.Regex("PhoneNo", BsonRegularExpression.Create(new Regex(Regex.Escape(phone), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(searchFulltextVisitFilter.ConclusionOfDoctor))
            {
                arrFilter.Add(Builders<BsonDocument>.Filter.Regex("Conclusion", BsonRegularExpression.Create(new Regex(Regex.Escape(searchFulltextVisitFilter.ConclusionOfDoctor), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(searchFulltextVisitFilter.ClinicalInfo))
            {
                // Clinical text matches if either ClinicalInfomation or VisitReason contains it.
                var filter = Builders<BsonDocument>.Filter.Or(Builders<BsonDocument>.Filter.Regex("ClinicalInfomation", BsonRegularExpression.Create(new Regex(Regex.Escape(searchFulltextVisitFilter.ClinicalInfo), RegexOptions.IgnoreCase))),
                                                              Builders<BsonDocument>.Filter.Regex("VisitReason", BsonRegularExpression.Create(new Regex(Regex.Escape(searchFulltextVisitFilter.ClinicalInfo), RegexOptions.IgnoreCase))));
                arrFilter.Add(filter);
            }

            // Soft-deleted visits are always excluded, whatever other criteria are given.
            arrFilter.Add(Builders<BsonDocument>.Filter.Eq("IsDeleted", false));

            // ShareGroupIds must be non-null. When it is empty no group restriction applies;
            // otherwise a visit qualifies if it is owned by or shared to any listed group.
            if (searchFulltextVisitFilter.ShareGroupIds.Count > 0)
            {
                var filterGroup = Builders<BsonDocument>.Filter.Or(Builders<BsonDocument>.Filter.In("GroupId", searchFulltextVisitFilter.ShareGroupIds),
                                                                   Builders<BsonDocument>.Filter.In("SharedToGroupIds", searchFulltextVisitFilter.ShareGroupIds));
                arrFilter.Add(filterGroup);
            }
            var FilterBuilderCount = Builders<BsonDocument>.Filter.And(
                 new FilterDefinition<BsonDocument>[]{
                Builders<BsonDocument>.Filter.AnyNe("PatientId", ObjectId.Empty),
                 }
            );
            arrFilter.Add(FilterBuilderCount);
            // Every collected condition must hold at once.
            var filter_new = filterBuilder.And(arrFilter);

            total = 0;
            if (!string.IsNullOrEmpty(keyword))
            {
                // The textScore $meta is valid here because this branch always has the $text
                // filter in the first match. The second match keeps only scores strictly greater
                // than `score`, so with score 1 a document scoring 1.0 is dropped and one scoring
                // 1.5 is kept.
                var v = x.Match(filter_new)
                        .Project(new BsonDocument { { "_id", 1 }, { "PatientName", 1 }, { "VisitDate", 1 }, { "score", new BsonDocument { { "$meta", "textScore" } } } })
                        .Match(new BsonDocument { { "score", new BsonDocument { { "$gt", score } } } });
                // Count appends a $count stage and executes the pipeline. If nothing matches, no
                // count document comes back and total stays 0.
                if (v.Count().FirstOrDefault() != null)
                {
                    var totalCount = v.Count().FirstOrDefault().Count;
                    total = (int)totalCount;
                }
                var cursor = v.ToList();
                foreach (var doc in cursor)
                {

                    // Reading by position relies on _id being the first element and the score the
                    // fourth element of each projected document.
                    var idVisit = (ObjectId)doc.GetElement(0).Value;
                    // Each hit is fetched again as a typed Visit with its own query, one round
                    // trip per hit.
                    var verify = _context.Visits.AsQueryable().Where(t => t.Id == idVisit).FirstOrDefault();
                    // The database text score becomes the base value that calScoreVisits adds
                    // bonuses to.
                    verify.TextScore = (double)doc.GetElement(3).Value;
                    lst.Add(verify);
                }
                //cal text score
                lst = calScoreVisits(lst, patientCode, address, fullName, phone, searchFulltextVisitFilter.ConclusionOfDoctor, searchFulltextVisitFilter.ClinicalInfo);

                // Paging applies only when Take is positive; otherwise every sorted hit is
                // returned. total is unaffected either way.
                if (searchFulltextVisitFilter.Take > 0)
                {
                    lst = lst.OrderByDescending(t => t.TextScore).ThenByDescending(t => t.VisitDate).Skip(searchFulltextVisitFilter.Skip).Take(searchFulltextVisitFilter.Take).ToList();
                }
                else
                {
                    lst = lst.OrderByDescending(t => t.TextScore).ThenByDescending(t => t.VisitDate).ToList();
                }
                return lst;
            }
            else
            {
                // The same filter is run twice, once to count every match and once to fetch them
                // all. Paging then happens in memory.
                total = (int)_context.GetCollection("Visit").Find(filter_new).Count();
                var lstDocument = _context.GetCollection("Visit").Find(filter_new).ToList();
                var lstVisit = new List<Visit>();
                foreach (var visit in lstDocument)
                {
                    // No text score is computed in this branch, so TextScore starts from whatever
                    // deserialization leaves in it.
                    var myVisit = BsonSerializer.Deserialize<Visit>(visit);
                    lstVisit.Add(myVisit);
                }

                // Here the bonuses alone decide ranking, with VisitDate breaking ties.
                lstVisit = calScoreVisits(lstVisit, patientCode, address, fullName, phone, searchFulltextVisitFilter.ConclusionOfDoctor, searchFulltextVisitFilter.ClinicalInfo);
                if (searchFulltextVisitFilter.Take > 0)
                {
                    lst = lstVisit.OrderByDescending(t => t.TextScore).ThenByDescending(t => t.VisitDate).Skip(searchFulltextVisitFilter.Skip).Take(searchFulltextVisitFilter.Take).ToList();
                }
                else
                {
                    lst = lstVisit.OrderByDescending(t => t.TextScore).ThenByDescending(t => t.VisitDate).ToList();
                }


                return lst;
            }
        }

        /// <summary>
        /// Raises TextScore in place on each visit whose field passes EqualIgnoreCase against the
        /// trimmed criterion, and returns the same list. The weights are name 20, patient code 10,
        /// phone 5, and address, conclusion and clinical info 3 each. Because the query filters
        /// matched substrings, this lifts exact matches above partial ones. For example, a hit with
        /// text score 1.2 whose name and phone both match exactly ends at 26.2. The name bonus
        /// checks only PatientName, and the clinical bonus checks only ClinicalInfomation.
        /// </summary>
        private List<Visit> calScoreVisits(List<Visit> lst, string patientCode, string address, string fullName, string phone, string ConclusionOfDoctor, string ClinicalInfo)
        {
            if (!string.IsNullOrEmpty(patientCode))
            {
                // The criterion is trimmed here, although the regex filter used the untrimmed
                // value.
                foreach (var item in lst.Where(t => t.PatientCode.EqualIgnoreCase(patientCode.Trim())))
                {
                    item.TextScore += 10;
                }
            }
            if (!string.IsNullOrEmpty(address))
            {
                // Address equality adds 3.
                foreach (var item in lst.Where(t => t.Address.EqualIgnoreCase(address.Trim())))
                {
                    item.TextScore += 3;
                }
            }
            if (!string.IsNullOrEmpty(fullName))
            {
                // An exact name match carries the largest bonus, 20.
                foreach (var item in lst.Where(t => t.PatientName.EqualIgnoreCase(fullName.Trim())))
                {
                    item.TextScore += 20;
                }
            }
            if (!string.IsNullOrEmpty(phone))
            {
                // Phone equality adds 5.
                foreach (var item in lst.Where(t => t.PhoneNo.EqualIgnoreCase(phone.Trim())))
                {
                    item.TextScore += 5;
                }
            }
            if (!string.IsNullOrEmpty(ConclusionOfDoctor))
            {
                // Conclusion equality adds 3.
                foreach (var item in lst.Where(t => t.Conclusion.EqualIgnoreCase(ConclusionOfDoctor.Trim())))
                {
                    item.TextScore += 3;
                }
            }
            if (!string.IsNullOrEmpty(ClinicalInfo))
            {
                // Only ClinicalInfomation is compared here, not VisitReason, and a match adds 3.
                foreach (var item in lst.Where(t => t.ClinicalInfomation.EqualIgnoreCase(ClinicalInfo.Trim())))
                {
                    item.TextScore += 3;
                }
            }
            return lst;
        }

    }
}
