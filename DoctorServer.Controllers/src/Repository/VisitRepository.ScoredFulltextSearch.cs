/*
 * Searches the "Visit" collection for one user, combining an optional MongoDB text search with
 * substring filters on patient fields, a not-deleted check and group visibility. With a keyword,
 * an aggregation attaches each match's text score, keeps scores above the threshold, sorts by
 * score and then newest visit, and reloads each hit as a typed Visit carrying that score. Without
 * a keyword, a plain find sorted by newest visit is used. The out total counts every match
 * regardless of paging, and a Take of zero or less returns all matches.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        /// <summary>
        /// Keyword, PatientCode, Address, FullName and Phone are trimmed without a null check, so
        /// each must be non-null. Only visits whose text score is strictly greater than score are
        /// kept.
        /// </summary>
        public List<Visit> SearchFulltextVisitByUser(SearchFulltextVisitFilter searchFulltextVisitFilter,int score, out int total)
        {
            var keyoword = searchFulltextVisitFilter.Keyword.Trim();
            if (!string.IsNullOrEmpty(keyoword))
            {
                // Each space-separated word is wrapped in double quotes, so "blood test" becomes
                // "\"blood\" \"test\"". Consecutive spaces produce empty items, which add "\"\""
                // pieces.
                var keywordArr = keyoword.Split(' ');
                var spaceTerm = string.Empty;
                foreach (var item in keywordArr)
                {
                    spaceTerm += $"\"{item}\" ";
                }
                spaceTerm = spaceTerm.Trim();
                keyoword = spaceTerm;
            }
            // The case changes here have no effect on matching, because every regex below uses
            // IgnoreCase.
            var patientCode = searchFulltextVisitFilter.PatientCode.Trim().ToUpper();
            var address = searchFulltextVisitFilter.Address.Trim().ToLower();
            var fullName = searchFulltextVisitFilter.FullName.Trim().ToLower();
            var phone = searchFulltextVisitFilter.Phone.Trim();
            var YOB = searchFulltextVisitFilter.YOB;
            var userId = searchFulltextVisitFilter.UserId;
            var appointments = new List<Visit>();
            var aggregate = _context.GetCollection("Visit").Aggregate();
            // The text filter is built even for an empty keyword but is only added to the list
            // when a keyword exists.
            var filterBuilderText = Builders<BsonDocument>.Filter.Text(keyoword, new TextSearchOptions
            {
                CaseSensitive = false
            });
            var filterBuilder = Builders<BsonDocument>.Filter;
            #region CreateFilter

            IList<FilterDefinition<BsonDocument>> filters = new List<FilterDefinition<BsonDocument>>();
            if (!string.IsNullOrEmpty(keyoword))
            {
                filters.Add(filterBuilderText);
            }
            if (!string.IsNullOrEmpty(patientCode))
            {
                // Regex.Escape turns the input into a literal, so this is a case-insensitive
                // "contains" match rather than a user-supplied pattern.
                filters.Add(Builders<BsonDocument>.Filter.Regex("PatientCode", BsonRegularExpression.Create(
                       new Regex(Regex.Escape(patientCode), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(address))
            {
                filters.Add(Builders<BsonDocument>.Filter.Regex("Address", BsonRegularExpression.Create(
                       new Regex(Regex.Escape(address), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(fullName))
            {
                filters.Add(Builders<BsonDocument>.Filter.Regex("PatientName", BsonRegularExpression.Create(
                       new Regex(Regex.Escape(fullName), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(phone))
            {
                filters.Add(Builders<BsonDocument>.Filter.Regex("PhoneNo", BsonRegularExpression.Create(
                       new Regex(Regex.Escape(phone), RegexOptions.IgnoreCase))));
            }
            // A YOB of zero or less means no year-of-birth filter.
            if (YOB > 0)
            {
                filters.Add(Builders<BsonDocument>.Filter.Eq("YOB", YOB));
            }


            // Soft-deleted visits are always excluded, whichever other filters apply.
            filters.Add(Builders<BsonDocument>.Filter.Eq("IsDeleted", false));
            // InGroup limits results to visits owned by or shared to that single group.
            if (searchFulltextVisitFilter.InGroup)
            {
                var filterGroup = Builders<BsonDocument>.Filter.Or(
                    Builders<BsonDocument>.Filter.Eq("GroupId", searchFulltextVisitFilter.GroupId),
                    Builders<BsonDocument>.Filter.AnyEq("SharedToGroupIds", searchFulltextVisitFilter.GroupId));
                filters.Add(filterGroup);
            }
            else
            {
                // Otherwise visibility covers every group returned for the user. If that list is
                // empty, both In clauses match nothing, so the search returns no visits.
                var groupIds = new List<ObjectId>();
                groupIds.AddRange(_groupMemberRepository.GetListGroupDoctorNested(userId));
                var filterMyGroup = Builders<BsonDocument>.Filter.Or(
                      Builders<BsonDocument>.Filter.In("GroupId", groupIds),
                      Builders<BsonDocument>.Filter.In("SharedToGroupIds", groupIds));
                filters.Add(filterMyGroup);
            }
            // This excludes visits whose PatientId is the empty ObjectId; wrapping it in And with
            // one clause does not change its meaning.
            var filterVisit = Builders<BsonDocument>.Filter.And(
                   Builders<BsonDocument>.Filter.AnyNe("PatientId", ObjectId.Empty));
            filters.Add(filterVisit);

            // All collected conditions must hold together.
            var filter = filterBuilder.And(filters);

            #endregion

            // total stays 0 when the count stage yields no document, which is what happens when
            // nothing matches.
            total = 0;
            if (!string.IsNullOrEmpty(keyoword))
            {
                // The textScore metadata is only available because the first Match contains the
                // text filter, which is why this path requires a keyword. The score threshold is
                // applied after projection, so the count reflects the same matches that are paged
                // below.
                var countTotalQuery = aggregate.Match(filter)
                                            .Project(new BsonDocument
                                            {
                                                {"_id", 1},
                                                {"PatientName", 1},
                                                {"VisitDate", 1},
                                                { "score", new BsonDocument { { "$meta", "textScore" } } }
                                            })
                                            .Match(new BsonDocument { { "score", new BsonDocument { { "$gt", score } } } })
                                            .Count();
                var checkCountTotal = countTotalQuery.FirstOrDefault();
                if (checkCountTotal != null)
                {
                    var totalAppointment = checkCountTotal.Count;
                    total = (int)totalAppointment;
                }
                // A positive Take pages with Skip and Limit over the score-sorted results.
                if (searchFulltextVisitFilter.Take > 0)
                {
                    var queryAppointment = aggregate.Match(filter)
                                            .Project(new BsonDocument
                                            {
                                                {"_id", 1},
                                                {"PatientName", 1},       
                                                {"VisitDate", 1},
                                                { "score", new BsonDocument { { "$meta", "textScore" } } }
                                            })
                                            .Match(new BsonDocument { { "score", new BsonDocument { { "$gt", score } } } })
                                            .Sort(new BsonDocument
                                            {
                                                {"score", -1 },
                                                {"VisitDate", -1 },
                                            })
                                            .Skip(searchFulltextVisitFilter.Skip)
                                            .Limit(searchFulltextVisitFilter.Take).ToList();


                    foreach (var item in queryAppointment)
                    {
                        // Elements are read by position in the projection order: index 0 is _id
                        // and index 3 is score.
                        var idVisit = (ObjectId)item.GetElement(0).Value;
                        // Each hit costs one extra query to load the full typed Visit. TextScore
                        // is then copied onto it, so the returned list keeps the score order.
                        var visit = _context.Visits.AsQueryable().Where(t => t.Id == idVisit).FirstOrDefault();
                        visit.TextScore = (double)item.GetElement(3).Value;
                        appointments.Add(visit);
                    }
                }
                else
                {
                    // Same pipeline without Skip or Limit, returning every match above the
                    // threshold.
                    var queryAppointment = aggregate.Match(filter)
                                            .Project(new BsonDocument
                                            {
                                                {"_id", 1},
                                                {"PatientName", 1},       
                                                {"VisitDate", 1},
                                                { "score", new BsonDocument { { "$meta", "textScore" } } }
                                            })
                                            .Match(new BsonDocument { { "score", new BsonDocument { { "$gt", score } } } })
                                            .Sort(new BsonDocument
                                            {
                                                {"score", -1 },
                                                {"VisitDate", -1 },
                                            }).ToList();


                    foreach (var item in queryAppointment)
                    {
                        var idVisit = (ObjectId)item.GetElement(0).Value;
                        var visit = _context.Visits.AsQueryable().Where(t => t.Id == idVisit).FirstOrDefault();
                        visit.TextScore = (double)item.GetElement(3).Value;
                        appointments.Add(visit);
                    }
                }
            }
            else
            {
                // Without a keyword, the total is a plain count of the combined filter.
                total = (int)_context.GetCollection("Visit").Find(filter).Count();
                if (searchFulltextVisitFilter.Take > 0)
                {

                    // Results are ordered newest VisitDate first and paged by Skip and Take.
                    var queryAppointment = _context.GetCollection("Visit").Find(filter)
                        .Sort(new BsonDocument { { "VisitDate", -1 } })
                        .Skip(searchFulltextVisitFilter.Skip).Limit(searchFulltextVisitFilter.Take).ToList();
                    foreach (var item in queryAppointment)
                    {
                        // Raw documents are deserialized directly, so TextScore is left unset on
                        // this path.
                        var visit = BsonSerializer.Deserialize<Visit>(item);
                        appointments.Add(visit);
                    }
                }
                else
                {
                    // Same query without paging, returning all matching visits newest first.
                    var queryAppointment = _context.GetCollection("Visit").Find(filter)
                        .Sort(new BsonDocument { { "VisitDate", -1 } }).ToList();
                    foreach (var item in queryAppointment)
                    {
                        var visit = BsonSerializer.Deserialize<Visit>(item);
                        appointments.Add(visit);
                    }

                }
            }
            // The list holds at most Take visits when Take is positive. total can be larger, which
            // lets callers page through results.
            return appointments;
        }
    }
}
