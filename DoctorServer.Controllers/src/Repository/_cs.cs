/*
 * Searches Visit documents by room or doctor, optional codes, name, date, status and group, and
 * returns one page of visits along with the count of all matches. Every filter is combined with
 * And into one MongoDB filter. With a patient name, every match is loaded, scored in memory by
 * GetSearchScore and ordered before paging. Without a name, two database queries are run: one for
 * visits with a priority and one for visits without. Their sorted results are joined and then
 * paged in memory. Group membership comes from _groupMemberRepository, and all reads use the
 * "Visit" collection from _context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using System.Text.RegularExpressions;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Response;
using DoctorServer.Models.Utility;
using DoctorServer.Utilities;
using DoctorServer.Controllers.Interface;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository: IVisitRepository
    {
        /// <summary>
        /// Returns the requested Skip/Take page, and sets total to the number of all matching
        /// visits before paging.
        /// </summary>
        public List<Visit> SearchFulltextVisitSmallByUser(SearchFulltextVisitSmallFilter searchFilter, int score, out int total)
        {

            // Codes are trimmed and upper-cased first. A code that is empty after trimming adds no
            // filter, because of the IsNullOrEmpty checks further down.
            var patientCodeSearch = searchFilter.PatientCode.Trim().ToUpper();
            var visitCodeSearch = searchFilter.VisitCode.Trim().ToUpper();

            var nameSearch = searchFilter.FullName.Trim().ToUpper();
            // The unsigned name drives the regex on PatientUnsignedName and is also passed to
            // GetSearchScore. The signed nameSearch only decides which branch runs and feeds
            // scoring.
            var nameSearchUnsign = Utilities.Utilities.ConvertStringTextToUnsign(nameSearch);

            var userId = searchFilter.UserId;

            var lisVisit = new List<Visit>();

            var builder = Builders<BsonDocument>.Filter;
            IList<FilterDefinition<BsonDocument>> filters = new List<FilterDefinition<BsonDocument>>();
            // Room mode limits results to the room, then uses the nullable IsReceived. false gives
            // unreceived visits from any doctor in the room. true gives received visits of this
            // user only. null gives the union of the two.
            if (searchFilter.IsGetByRoomOrDoctor)
            {
                filters.Add(Builders<BsonDocument>.Filter.Eq("RoomId", searchFilter.RoomId));
                FilterDefinition<BsonDocument> filterIsDoctor = Builders<BsonDocument>.Filter.Eq("DoctorId", searchFilter.UserId);
                FilterDefinition<BsonDocument> filterIsR= Builders<BsonDocument>.Filter.Eq("IsReceived", true);
                FilterDefinition<BsonDocument> filterIsNotR = Builders<BsonDocument>.Filter.Eq("IsReceived", false);
                if (searchFilter.IsReceived == false)
                {
                    filters.Add(filterIsNotR);
                } else if(searchFilter.IsReceived == true)
                {
                    filters.Add(Builders<BsonDocument>.Filter.And(filterIsDoctor, filterIsR));
                } else if(searchFilter.IsReceived == null)
                {
                    filters.Add(Builders<BsonDocument>.Filter.Or
                    (
                        Builders<BsonDocument>.Filter.And(filterIsDoctor, filterIsR),
                        filterIsNotR
                    ));
                }
            }
            else
            {
                // Outside room mode, the search is limited to visits whose DoctorId is the user,
                // whatever their IsReceived value.
                filters.Add(Builders<BsonDocument>.Filter.Eq("DoctorId", searchFilter.UserId));
            }
            filters.Add(Builders<BsonDocument>.Filter.Eq("IsDeleted", false));
            if (!string.IsNullOrEmpty(patientCodeSearch))
            {
                // Regex.Escape makes the code match literally as a case-insensitive substring
                // anywhere, so "BN01" also matches "XBN012".
                filters.Add(Builders<BsonDocument>.Filter.Regex("PatientCode", BsonRegularExpression.Create(new Regex(Regex.Escape(patientCodeSearch), RegexOptions.IgnoreCase))));
            }
            if (!string.IsNullOrEmpty(visitCodeSearch))
            {
                // Unlike the patient code, the visit code must equal ReferenceCode exactly, in its
                // upper-cased form.
                filters.Add(Builders<BsonDocument>.Filter.Eq("ReferenceCode", visitCodeSearch));
            }
            if (!string.IsNullOrEmpty(nameSearchUnsign))
            {
                filters.Add(Builders<BsonDocument>.Filter.Regex("PatientUnsignedName", BsonRegularExpression.Create(new Regex(Regex.Escape(nameSearchUnsign), RegexOptions.IgnoreCase))));
            }
            // DateTime.MinValue means no date was given. The range includes both ends, so a
            // midnight value covers that day plus the next midnight.
            if (searchFilter.VisitDate != DateTime.MinValue)
            {
                filters.Add(Builders<BsonDocument>.Filter.Gte("VisitDate", searchFilter.VisitDate));
                filters.Add(Builders<BsonDocument>.Filter.Lte("VisitDate", searchFilter.VisitDate.AddDays(1)));
            }
            if (searchFilter.VisitStatus != null)
            {
                filters.Add(Builders<BsonDocument>.Filter.Eq("Status", searchFilter.VisitStatus));
            }
            // InGroup matches visits owned by the given group or listing it in SharedToGroupIds.
            if (searchFilter.InGroup)
            {
                var orGroupFilterDefinition = Builders<BsonDocument>.Filter.Or(
                    Builders<BsonDocument>.Filter.Eq("GroupId", searchFilter.GroupId),
                    Builders<BsonDocument>.Filter.AnyEq("SharedToGroupIds", searchFilter.GroupId));
                filters.Add(orGroupFilterDefinition);
            }
            else
            {
                var groupIds = new List<ObjectId>();

                groupIds.AddRange(_groupMemberRepository.GetListGroupDoctorNested(userId));
                var orGroupFilterDefinition = Builders<BsonDocument>.Filter.Or(
                    Builders<BsonDocument>.Filter.In("GroupId", groupIds),
                    Builders<BsonDocument>.Filter.In("SharedToGroupIds", groupIds));
                // If the user belongs to no groups, no group condition is added, so the search is
                // not narrowed by group at all.
                if (groupIds.Count > 0)
                {
                    filters.Add(orGroupFilterDefinition);
                }

            }
            // This drops visits whose PatientId equals the empty ObjectId. The And has only one
            // operand, so it adds nothing beyond the AnyNe.
            var patientBuilder = Builders<BsonDocument>.Filter.And(
                                Builders<BsonDocument>.Filter.AnyNe("PatientId", ObjectId.Empty));
            filters.Add(patientBuilder);


            FilterDefinition<BsonDocument> filter = builder.And(filters);

            // The count runs as a separate query on the same filter, so total ignores Skip and
            // Take.
            total = (int)_context.GetCollection("Visit").Find(filter).Count();
            if (!string.IsNullOrEmpty(nameSearch))
            {
                // The whole match set is read into memory here, because scoring and paging both
                // happen client-side.
                var visitDB2 = _context.GetCollection("Visit").Find(filter).ToList();
                var lisVisitWeight = new List<Visit>();
                var listScore = new List<SearchVisitScore>();
                foreach (var visit in visitDB2)
                {
                    var visitmodel = BsonSerializer.Deserialize<Visit>(visit);
                    var scoreVisit = GetSearchScore(visitmodel, nameSearch, nameSearchUnsign);
                    // Priority is cast to int? so that sorting uses its numeric value and null
                    // marks an unprioritized visit.
                    listScore.Add(new SearchVisitScore { Score = scoreVisit, Id = visitmodel.Id, Priority = (int?)visitmodel.Priority });
                    lisVisitWeight.Add(visitmodel);
                }

                if (searchFilter.IsGetByRoomOrDoctor)
                {
                    // Prioritized visits come first, by ascending priority and then ascending
                    // score. Unprioritized visits follow, by ascending score only.
                    var sortL = listScore.Where(t => t.Priority != null).OrderBy(t => t.Priority).ThenBy(t => t.Score).ToList();
                    var sortT = listScore.Where(t => t.Priority == null).OrderBy(t => t.Score).ToList();
                    if (sortT != null)
                    {
                        sortL.AddRange(sortT);
                    }

                    listScore = sortL.Skip(searchFilter.Skip).Take(searchFilter.Take).ToList();

                }
                else
                {
                    // Highest score first. LINQ ordering is stable, so visits with equal scores
                    // keep the order the database returned them in.
                    listScore = listScore.OrderByDescending(t => t.Score).Skip(searchFilter.Skip).Take(searchFilter.Take).ToList();
                }

                foreach (var scoreItem in listScore)
                {
                    // Each paged score is mapped back to its deserialized visit by Id.
                    var visitadd = lisVisitWeight.FirstOrDefault(t => t.Id == scoreItem.Id);
                    lisVisit.Add(visitadd);
                }
            }
            else
            {

                // Prioritized visits are sorted by priority, then by visit date.
                FilterDefinition<BsonDocument> builderPriority = Builders<BsonDocument>.Filter.Ne("Priority", (VisitPriority?)null);
                FilterDefinition<BsonDocument> vsPriority = builder.And(filter, builderPriority);
                var visitDBPriority = _context.GetCollection("Visit").Find(vsPriority).Sort(new BsonDocument { { "Priority", 1 }, { "VisitDate", 1 } }).ToList();

                // Eq with null also matches documents that have no Priority field. These visits
                // are sorted by Service.OrderNumber, then by visit date.
                FilterDefinition<BsonDocument> builderEmpty = Builders<BsonDocument>.Filter.Eq("Priority", (VisitPriority?)null);
                FilterDefinition<BsonDocument> vsEmpty = builder.And(filter, builderEmpty);
                var visitDBEmpty = _context.GetCollection("Visit").Find(vsEmpty).Sort(new BsonDocument { { "Service.OrderNumber", 1 }, { "VisitDate", 1 } }).ToList();
                if (visitDBEmpty!=null && visitDBEmpty.Count>0)
                {
                    visitDBPriority.AddRange(visitDBEmpty);
                }
                // Paging happens after the two lists are joined, so every prioritized visit comes
                // before any unprioritized one across pages.
                visitDBPriority = visitDBPriority.Skip(searchFilter.Skip).Take(searchFilter.Take).ToList();

                foreach (var visit in visitDBPriority)
                {
                    var visitmodel = BsonSerializer.Deserialize<Visit>(visit);
                    lisVisit.Add(visitmodel);
                }
            }
            return lisVisit;
        }

        /// <summary>
        /// Scores how closely the visit's patient name matches the searched name, both upper-cased.
        /// The score adds up: 20 for the same name with its diacritics, 10 for the same name
        /// without them, 5 when the unsigned name starts with the search and 3 when the name
        /// contains the search as typed, diacritics included.
        /// </summary>
        private int GetSearchScore(Visit visit, string nameSearch, string nameSearchUnsign)
        {
            var score = 0;
            // A null patient name counts as empty. A name identical to the search earns all four
            // bonuses: 20 + 10 + 5 + 3 = 38.
            var patientName = (visit.PatientName ?? "").Trim().ToUpper();
            var patientNameUnsign = Utilities.Utilities.ConvertStringTextToUnsign(patientName);
            if (patientName == nameSearch)
            {
                score += 20;
            }
            if (patientNameUnsign == nameSearchUnsign)
            {
                score += 10;
            }
            // An empty unsigned search still earns these 5 points, since every string starts with
            // the empty string.
            if (patientNameUnsign.StartsWith(nameSearchUnsign))
            {
                score += 5;
            }
            if (patientName.Contains(nameSearch))
            {
                score += 3;
            }
            return score;
        }

    }
}
