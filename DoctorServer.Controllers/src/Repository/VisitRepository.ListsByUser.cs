/*
 * Lists doctor visits from MongoDB that a given user may see, either through their doctor groups
 * or through doctor-visit share records. A visit is visible if its group is among the groups
 * GetListGroupDoctorNested returns for the user, or if its id appears in a DoctorVisits record for
 * that user that is a ShareDoctor share or is active and not yet expired. ListVisitByUser adds the
 * caller's search criteria as extra AND clauses and pages the matches in memory.
 * ListVisitOfPatientByUser applies the same visibility rule to one patient's visits.
 * ListVisitOfPatientAll returns all of a patient's non-deleted visits.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Response;
using DoctorServer.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using DoctorServer.Models.Utility;
using DoctorServer.Controllers.Interface;


namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {

        /// <summary>
        /// Builds one filter from every non-empty criterion and pages the matches in memory. The
        /// total is the number of matches before paging.
        /// </summary>
        public List<VisitReturn> ListVisitByUser(SearchFulltextVisitFilter visitByUserFilter, ref int total)
        {
            string patientCode = !string.IsNullOrEmpty(visitByUserFilter.PatientCode) ? visitByUserFilter.PatientCode.Trim().ToUpper() : "";
            string address = !string.IsNullOrEmpty(visitByUserFilter.Address) ? visitByUserFilter.Address.Trim() : "";
            string fullName = !string.IsNullOrEmpty(visitByUserFilter.FullName) ? visitByUserFilter.FullName.Trim() : "";
            string phone = !string.IsNullOrEmpty(visitByUserFilter.Phone) ? visitByUserFilter.Phone.Trim() : "";
            string cmnd = visitByUserFilter.CMND != null ? visitByUserFilter.CMND.Trim() : "";
            // Read once, so every share record is tested against the same instant.
            DateTime nowDate = DateTime.Now;

            // A share record counts if its type is ShareDoctor, whatever its expiry or state, or
            // if it is active and its ExpireDate is still at or after now.
            var listVisitShareIdByQuery = _context.DoctorVisits.AsQueryable()
                                       .Where(t => t.DoctorId.Equals(visitByUserFilter.UserId)
                                           && ((int)t.Type == (int)DoctorVisitType.ShareDoctor
                                           || (t.ExpireDate >= nowDate && (int)t.State == (int)DoctorVisitState.active)));
            List<ObjectId> listVisitId = new List<ObjectId>();
            List<ObjectId> filterByGroupId = new List<ObjectId>();

            //Nhóm là tùy chọn lọc cơ bản.
            //Tìm kiếm theo nhóm, bao gồm cả ca khám theo nhóm và ca khám chia sẻ
            if (visitByUserFilter.GroupId != ObjectId.Empty)
            {
                // The requested group is used only if it is in the user's group list. Otherwise
                // filterByGroupId stays empty, and only shared visits can match.
                List<ObjectId> userGroupIds = _groupMemberRepository.GetListGroupDoctorNested(visitByUserFilter.UserId);
                if (userGroupIds != null && userGroupIds.Contains(visitByUserFilter.GroupId))
                {
                    filterByGroupId.Add(visitByUserFilter.GroupId);
                }
                // Shared visits are still included when a group is chosen, so the result is visits
                // in that group plus every visit shared with the user.
                listVisitId = listVisitShareIdByQuery.Select(dv => dv.VisitId).Distinct().ToList();
            }
            else
            {
                listVisitId = listVisitShareIdByQuery.Select(dv => dv.VisitId).Distinct().ToList();
                // With no group chosen, visits in any of the user's groups are eligible.
                filterByGroupId = _groupMemberRepository.GetListGroupDoctorNested(visitByUserFilter.UserId);
            }

            //FullText
            FilterDefinition<Visit> fulltextFilter = FilterDefinition<Visit>.Empty;
            FilterDefinition<Visit> isdeleted = Builders<Visit>.Filter.Eq(v => v.IsDeleted, false);
            // Deleted visits are excluded before any other criterion is added.
            fulltextFilter = Builders<Visit>.Filter.And(fulltextFilter, isdeleted);


            // Visibility rule: the visit's group is in filterByGroupId or its id is in
            // listVisitId. An In on an empty list matches nothing, so if both lists are empty no
            // visit is returned.
            FilterDefinition<Visit> fulltextOrFilter = Builders<Visit>.Filter.Or(Builders<Visit>.Filter.In(v => v.GroupId, filterByGroupId),
                                                                      Builders<Visit>.Filter.In(v => v.Id, listVisitId));
            fulltextFilter = Builders<Visit>.Filter.And(fulltextOrFilter, fulltextFilter);

            //Họ tên
            if (!string.IsNullOrEmpty(fullName))
            {
                // Regex.Escape makes characters such as "." or "(" in the typed name match
                // literally, and the match is a case-insensitive substring search.
                Regex fullnameRegex = new Regex(Regex.Escape(fullName), RegexOptions.IgnoreCase);
                string fullnameUnsign = Utilities.Utilities.ConvertStringTextToUnsign(fullName);
                Regex fullnameUnsignRegex = new Regex(Regex.Escape(fullnameUnsign), RegexOptions.IgnoreCase);
                // A record matches if either the name as typed or its ConvertStringTextToUnsign
                // form appears in PatientName.
                FilterDefinition<Visit> fullnameOrFilter = Builders<Visit>.Filter.Or(Builders<Visit>.Filter.Where(en => fullnameRegex.IsMatch(en.PatientName)),
                                                                                      Builders<Visit>.Filter.Where(en => fullnameUnsignRegex.IsMatch(en.PatientName)));
                fulltextFilter = Builders<Visit>.Filter.And(fullnameOrFilter, fulltextFilter);
            }
            
            //Address
            if (!string.IsNullOrEmpty(address))
            {
                // Case-insensitive substring match on the address, with the input escaped the same
                // way as the name.
                FilterDefinition<Visit> addressfilter = Builders<Visit>.Filter.Regex(en => en.Address, BsonRegularExpression.Create(new Regex(Regex.Escape(address), RegexOptions.IgnoreCase)));
                fulltextFilter = Builders<Visit>.Filter.And(addressfilter, fulltextFilter);
            }

            //PhoneNo
            if (!string.IsNullOrEmpty(phone))
            {
                // Phone numbers must match exactly after trimming; partial numbers do not match.
                FilterDefinition<Visit> phoneNoFilter = Builders<Visit>.Filter.Eq(en => en.PhoneNo, phone);
                fulltextFilter = Builders<Visit>.Filter.And(phoneNoFilter, fulltextFilter);
            }

            //Mã bệnh nhân
            if (!string.IsNullOrEmpty(patientCode))
            {
                // Exact match ignoring case, because both sides are upper-cased.
                FilterDefinition<Visit> patientCodeFilter = Builders<Visit>.Filter.Where(en => en.PatientCode.ToUpper() == patientCode);
                fulltextFilter = Builders<Visit>.Filter.And(patientCodeFilter, fulltextFilter);
            }
            //Bác sỹ
            if (visitByUserFilter.DoctorId != ObjectId.Empty)
            {
                FilterDefinition<Visit> doctorFilter = Builders<Visit>.Filter.Eq(en => en.DoctorId, visitByUserFilter.DoctorId);
                fulltextFilter = Builders<Visit>.Filter.And(doctorFilter, fulltextFilter);
            }
            //Từ ngày
            if (visitByUserFilter.From != DateTime.MinValue)
            {
                // DateTime.MinValue and DateTime.MaxValue mean that side of the range is open.
                // Both bounds are inclusive on VisitDate.
                FilterDefinition<Visit> fromDateFilter = Builders<Visit>.Filter.Gte(en => en.VisitDate, visitByUserFilter.From);
                fulltextFilter = Builders<Visit>.Filter.And(fromDateFilter, fulltextFilter);
            }
            //Đến ngày
            if (visitByUserFilter.To != DateTime.MaxValue)
            {
                FilterDefinition<Visit> toDateFilter = Builders<Visit>.Filter.Lte(en => en.VisitDate, visitByUserFilter.To);
                fulltextFilter = Builders<Visit>.Filter.And(toDateFilter, fulltextFilter);
            }
            //Giới tính
            if (visitByUserFilter.Gender > Sex.Unknown)
            {
                FilterDefinition<Visit> sexFilter = Builders<Visit>.Filter.Eq(en => en.PatientSex, visitByUserFilter.Gender);
                fulltextFilter = Builders<Visit>.Filter.And(sexFilter, fulltextFilter);
            }
            //Năm sinh
            if (visitByUserFilter.YOB > 0)
            {
                FilterDefinition<Visit> yearOfBirthFilter = Builders<Visit>.Filter.Eq(en => en.YOB, visitByUserFilter.YOB);
                fulltextFilter = Builders<Visit>.Filter.And(yearOfBirthFilter, fulltextFilter);
            }
            //Ngày sinh
            if (visitByUserFilter.DOB != DateTime.MinValue && visitByUserFilter.DOB != DateTime.MaxValue)
            {
                // The DOB is widened to its whole calendar day. For 1990-05-12 14:30, the range is
                // 1990-05-12 00:00:00 to 1990-05-12 23:59:59, and the time of day in the filter is
                // ignored.
                DateTime start = new DateTime(visitByUserFilter.DOB.Year, visitByUserFilter.DOB.Month, visitByUserFilter.DOB.Day, 0, 0, 0);
                DateTime end = new DateTime(visitByUserFilter.DOB.Year, visitByUserFilter.DOB.Month, visitByUserFilter.DOB.Day, 23, 59, 59);
                FilterDefinition<Visit> doFilter = Builders<Visit>.Filter.Where(en => ((DateTime)en.DOB != null) && (en.DOB >= start && en.DOB <= end));
                fulltextFilter = Builders<Visit>.Filter.And(doFilter, fulltextFilter);
            }

            // The ID number must match exactly and be non-empty on the stored visit.
            if (!string.IsNullOrEmpty(cmnd))
            {
                FilterDefinition<Visit> cmndFilter =
                    Builders<Visit>.Filter.And(
                        Builders<Visit>.Filter.Where(en => !string.IsNullOrEmpty(en.IDNumber) && en.IDNumber == cmnd));

                fulltextFilter = Builders<Visit>.Filter.And(cmndFilter, fulltextFilter);
            }
            // All matches are loaded into memory. Paging and the total below both work on this
            // full list.
            var listQueryExecute = _context.GetListObjectByQuery<Visit>(fulltextFilter, "Visit").ToList();
            // Skip is applied only when Take is positive. For example, Skip 20 and Take 10 with 45
            // matches gives matches 21 to 30, while a Take of 0 returns all 45.
            var queryExecute = (visitByUserFilter.Take > 0
                                ? listQueryExecute.Skip(visitByUserFilter.Skip).Take(visitByUserFilter.Take).ToList()
                                : listQueryExecute);
            // The join with Users happens in memory and is an inner join. A visit whose DoctorId
            // matches no user is left out of the result, and the order of queryExecute is kept.
            var result = (from visit in queryExecute.AsQueryable()
                         join doctor in _context.Users.AsQueryable() on visit.DoctorId equals doctor.Id
                         select new VisitReturn()
                         {
                             Id = visit.Id.ToString(),
                             PatientId = visit.PatientId.ToString(),
                             GroupId = visit.GroupId.ToString(),
                             DoctorId = visit.DoctorId.ToString(),
                             DoctorName = doctor.GetFullName(),
                             CreatorId = visit.CreatorId.ToString(),
                             PatientName = visit.PatientName,
                             PatientSex = (int)visit.PatientSex,
                             PatientCode = visit.PatientCode,
                             YOB = visit.YOB,
                             DOB = visit.DOB,
                             PhoneNo = visit.PhoneNo,
                             Address = visit.Address,
                             ROS = visit.ROS,
                             VisitType = (int)visit.VisitType,
                             VisitDate = visit.VisitDate,
                             VisitEndDate = visit.VisitEndDate,
                             VisitReason = visit.VisitReason,
                             ClinicalInfomation = visit.ClinicalInfomation
                         }).ToList();
            // The total is the match count before paging and before the join, so it can be larger
            // than the returned page.
            total = listQueryExecute.Count;
            return result;
        }
        public List<Visit> ListVisitOfPatientAll(ObjectId patientId, int top, ref int total)
        {
            // Uses the same predicate as the query below, so the total equals the number of visits
            // returned, newest first.
            total = _context.Visits.AsQueryable().Where(t => t.PatientId.Equals(patientId) && t.IsDeleted == false).Count();
            return _context.Visits.AsQueryable()
                                  .Where(t => t.PatientId.Equals(patientId) && t.IsDeleted == false)
                                  .OrderByDescending(en => en.VisitDate)
                                  .ToList();
        }

        /// <summary>
        /// Returns one patient's non-deleted visits that the user can see through a group or a
        /// share, newest first. The total is counted before trimming to top.
        /// </summary>
        public List<Visit> ListVisitOfPatientByUser(ObjectId userId, ObjectId patientId, int top, ref int total)
        {
            List<Visit> lstVisitOfPatient = new List<Visit>();
            var filterPatient = Builders<Visit>.Filter.Eq(t => t.PatientId, patientId);
            var filterVisitDelete = Builders<Visit>.Filter.Eq(t => t.IsDeleted, false);
            FilterDefinition<Visit> filterVisitPatientUser = Builders<Visit>.Filter.And(filterPatient, filterVisitDelete);
            // All of the patient's non-deleted visits are fetched first, and visibility is applied
            // in memory.
            var listVisitByPatient = _context.GetListObjectByQuery<Visit>(filterVisitPatientUser, "Visit");
            var lstGroupIdNested = _groupMemberRepository.GetListGroupDoctorNested(userId);
            // Keeps visits whose group is in the user's group list.
            var visitGroupList = listVisitByPatient.Where(v => lstGroupIdNested.Contains(v.GroupId));
            // Uses the same share rule as ListVisitByUser: ShareDoctor, or active and not expired.
            var listVisitShareIdByQuery = _context.DoctorVisits.AsQueryable()
                                       .Where(t => t.DoctorId.Equals(userId)
                                           && ((int)t.Type == (int)DoctorVisitType.ShareDoctor
                                           || (t.ExpireDate >= DateTime.Now && (int)t.State == (int)DoctorVisitState.active))).ToList();
            var listVisitShareId = listVisitShareIdByQuery.Select(dv => dv.VisitId).Distinct().ToList();
            var visitShareList = listVisitByPatient.Where(en => listVisitShareId.Contains(en.Id));

            // A visit that is both in a group and shared can appear in both sequences. Distinct
            // runs before sorting by VisitDate, newest first.
            lstVisitOfPatient = visitGroupList.Concat(visitShareList)
                                              .Distinct()
                                              .OrderByDescending(en => en.VisitDate)
                                              .ToList();

            // The count is taken before the top limit, so callers see how many visible visits
            // exist in all.
            total = lstVisitOfPatient.Count();

            // A top of 0 or less returns every visible visit. Otherwise only the newest top visits
            // are kept: with top 5 and 12 visits, 5 are returned and total stays 12.
            if (top > 0)
            {
                lstVisitOfPatient = lstVisitOfPatient.Skip(0).Take(top).ToList();
            }

            return lstVisitOfPatient;
        }
    }
}
