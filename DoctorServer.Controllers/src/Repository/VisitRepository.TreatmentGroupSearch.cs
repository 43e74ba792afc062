/*
 * Returns one page of treatment patient groups matching a search filter, along with the total
 * number of matches before paging. One method starts from the active records and adds a Where
 * clause for each filter field that is set. Each added clause narrows the result further, so all
 * chosen filters must hold together. The total is then counted on the filtered query. Finally, an
 * ordering picked from Field and Sort is applied, and Skip/Take return the page.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        /// <summary>
        /// total receives the match count before Skip/Take are applied, so callers can size their
        /// pagination; the returned list holds at most Take items.
        /// </summary>
        public List<TreatmentPatientGroup> SearchTreatmentPatientGroup(SearchTreatmentPatientGroupFilter searchFulltextVisitFilter, out int total)
        {
            // The queryable runs as an aggregation pipeline; AllowDiskUse lets its stages spill to
            // disk instead of failing on memory limits. The base Where keeps only records with a
            // non-empty Id that are neither disabled nor deleted, and every later filter builds on
            // it.
            var query = _context.TreatmentPatientGroups.AsQueryable(new AggregateOptions
            {
                AllowDiskUse = true
            })
                .Where(t => t.Id != ObjectId.Empty && !t.IsDisable && !t.IsDeleted);

            if (!string.IsNullOrEmpty(searchFulltextVisitFilter.FullName))
            {
                // This overwrites FullName on the caller's filter object, so the caller sees the
                // uppercased value after the call. Uppercasing both sides makes the name match
                // case-insensitive.
                searchFulltextVisitFilter.FullName = searchFulltextVisitFilter.FullName.ToUpper();
                // A record matches if the term appears anywhere in FullName or in FullNameUnsign.
                query = query.Where(t => t.FullName.ToUpper().Contains(searchFulltextVisitFilter.FullName) || t.FullNameUnsign.ToUpper().Contains(searchFulltextVisitFilter.FullName));
            }

            if (!string.IsNullOrEmpty(searchFulltextVisitFilter.PatientCode))
            {
                // PatientCode, Phone and Address below are plain substring matches, with no case
                // folding.
                query = query.Where(t => t.PatientCode.Contains(searchFulltextVisitFilter.PatientCode));
            }

            if (!string.IsNullOrEmpty(searchFulltextVisitFilter.Phone))
            {
                query = query.Where(t => t.PhoneNo.Contains(searchFulltextVisitFilter.Phone));
            }

            if (!string.IsNullOrEmpty(searchFulltextVisitFilter.Address))
            {
                query = query.Where(t => t.Address.Contains(searchFulltextVisitFilter.Address));
            }

            // Lọc theo quản lý
            if (searchFulltextVisitFilter.GroupId != ObjectId.Empty)
            {
                // ObjectId.Empty means "not set" for this and each of the id filters below. A set
                // id must equal the record's field exactly.
                query = query.Where(t => t.GroupId.Equals(searchFulltextVisitFilter.GroupId));
            }

            // Lọc theo bác sĩ điều trị
            if (searchFulltextVisitFilter.DoctorInCareDoctId != ObjectId.Empty)
            {
                query = query.Where(t => t.DoctorInCareDoct.Equals(searchFulltextVisitFilter.DoctorInCareDoctId));
            }
            // Lọc theo y tá quản lý
            if (searchFulltextVisitFilter.NursingInCareId != ObjectId.Empty)
            {
                query = query.Where(t => t.NursingInCare.Equals(searchFulltextVisitFilter.NursingInCareId));
            }
            // Lọc theo dược sĩ quản lý
            if (searchFulltextVisitFilter.PharmacistId != ObjectId.Empty)
            {
                query = query.Where(t => t.Pharmacist.Equals(searchFulltextVisitFilter.PharmacistId));
            }

            // Lọc theo tâm lý viên quản lý
            if (searchFulltextVisitFilter.PsychiatristId != ObjectId.Empty)
            {
                query = query.Where(t => t.Psychiatrist.Equals(searchFulltextVisitFilter.PsychiatristId));
            }

            // Lọc theo điều phối viên quản lý
            if (searchFulltextVisitFilter.CoordinatorId != ObjectId.Empty)
            {
                query = query.Where(t => t.Coordinator.Equals(searchFulltextVisitFilter.CoordinatorId));
            }

            // Lọc theo tình nguyện viên quản lý
            if (searchFulltextVisitFilter.VolunteerId != ObjectId.Empty)
            {
                query = query.Where(t => t.Volunteer.Equals(searchFulltextVisitFilter.VolunteerId));
            }

            // Lọc theo phòng quản lý
            if (searchFulltextVisitFilter.RoomId != ObjectId.Empty)
            {
                query = query.Where(t => t.RoomId.Equals(searchFulltextVisitFilter.RoomId));
            }

            // Lọc theo kết thúc nhận thuốc
            if (searchFulltextVisitFilter.EndTreatment != null && searchFulltextVisitFilter.EndTreatment > 0 && searchFulltextVisitFilter.EndTreatment != 10)
            {
                // Only 2 (ended) and 1 (not ended) add a clause. Null, zero, negative values and
                // 10 skip the block, and any other value enters it but adds nothing. Value 1
                // treats a missing IsEndTreatmented the same as false.
                if (searchFulltextVisitFilter.EndTreatment == 2)
                {
                    query = query.Where(t => t.IsEndTreatmented.HasValue && t.IsEndTreatmented.Value == true);
                }
                else if (searchFulltextVisitFilter.EndTreatment == 1)
                {
                    query = query.Where(t => t.IsEndTreatmented == null || (t.IsEndTreatmented.HasValue && t.IsEndTreatmented == false));
                }
            }

            // Lọc theo đã được khám hay chưa
            if (searchFulltextVisitFilter.isVisited != null && searchFulltextVisitFilter.isVisited > 0 && searchFulltextVisitFilter.isVisited != 10)
            {
                // The codes are ordered the other way from EndTreatment: 1 keeps records with
                // ExaminedStatus true, and 2 keeps those with a false or missing status.
                if (searchFulltextVisitFilter.isVisited == 1)
                {
                    query = query.Where(t => t.ExaminedStatus.HasValue && t.ExaminedStatus.Value == true);
                }
                else if (searchFulltextVisitFilter.isVisited == 2)
                {
                    query = query.Where(t => t.ExaminedStatus == null || (t.ExaminedStatus.HasValue && t.ExaminedStatus == false));
                }
            }

            // Lọc theo đã được kê đơn
            if (searchFulltextVisitFilter.newPrescription != null && searchFulltextVisitFilter.newPrescription > 0 && searchFulltextVisitFilter.newPrescription != 10)
            {
                // 1 keeps records with a positive TotalNewPrescription; 2 keeps those where it is
                // zero or missing.
                if (searchFulltextVisitFilter.newPrescription == 1)
                {
                    query = query.Where(t => t.TotalNewPrescription.HasValue && t.TotalNewPrescription.Value > 0);
                }
                else if (searchFulltextVisitFilter.newPrescription == 2)
                {
                    query = query.Where(t => t.TotalNewPrescription == null || (t.TotalNewPrescription.HasValue && t.TotalNewPrescription == 0));
                }
            }

            if (searchFulltextVisitFilter.newPrescription != null && searchFulltextVisitFilter.newPrescription > 0 && searchFulltextVisitFilter.newPrescription != 10)
            {
                if (searchFulltextVisitFilter.newPrescription == 1)
                {
                    query = query.Where(t => t.TotalNewPrescription.HasValue && t.TotalNewPrescription.Value > 0);
                }
                else if (searchFulltextVisitFilter.newPrescription == 2)
                {
                    query = query.Where(t => t.TotalNewPrescription == null || (t.TotalNewPrescription.HasValue && t.TotalNewPrescription == 0));
                }
            }

            // Lọc trạng thái tiêm vaccine
            if (searchFulltextVisitFilter.Vaccinated >= 0 && searchFulltextVisitFilter.Vaccinated != 99)
            {
                // 0, 1 and 2 each require that exact stored value, so records with no Vaccinated
                // value are left out in every case. A negative value or 99 adds no filter.
                if (searchFulltextVisitFilter.Vaccinated == 1)
                {
                    query = query.Where(t => t.Vaccinated.HasValue && t.Vaccinated.Value == 1);
                }
                else if (searchFulltextVisitFilter.Vaccinated == 2)
                {
                    query = query.Where(t => t.Vaccinated.HasValue && t.Vaccinated.Value == 2);
                }
                else if (searchFulltextVisitFilter.Vaccinated == 0)
                {
                    query = query.Where(t => t.Vaccinated.HasValue && t.Vaccinated.Value == 0);
                }
            }

            if (searchFulltextVisitFilter.HasDiseases >= 0 && searchFulltextVisitFilter.HasDiseases != 99)
            {
                // 1 keeps only records where HasDiseases is true. Any other non-negative value
                // except 99 keeps the rest, including records where HasDiseases is missing.
                if (searchFulltextVisitFilter.HasDiseases == 1)
                {
                    query = query.Where(t => t.HasDiseases == true);
                }
                else
                {
                    query = query.Where(t => t.HasDiseases != true);
                }
            }

            // Ngày tiếp nhận
            if (searchFulltextVisitFilter.ReceptionDate.HasValue)
            {
                // The reception date is cut to midnight. The window runs from that midnight up to
                // and including the next one. A value at 15:30 therefore covers 00:00 of that day
                // through 00:00 of the following day, so a record created exactly at that next
                // midnight also matches.
                var receptionDate = new DateTime(searchFulltextVisitFilter.ReceptionDate.Value.Year, searchFulltextVisitFilter.ReceptionDate.Value.Month, searchFulltextVisitFilter.ReceptionDate.Value.Day);
                var receptionNextDate = receptionDate.AddDays(1);
                query = query.Where(t => t.CreatedDate >= receptionDate && t.CreatedDate <= receptionNextDate);
            }

            // Ages are worked out from calendar years only, using the server's local clock; the
            // month and day of birth are ignored.
            if (searchFulltextVisitFilter.MaxAge != null)
            {
                var year = DateTime.Now.Year;
                // The guard keeps the computed year at 1 or more, which DateTime requires. A
                // MaxAge at or above the current year adds no filter.
                if (year > searchFulltextVisitFilter.MaxAge)
                {
                    var minYear = year - searchFulltextVisitFilter.MaxAge.Value;
                    // With MaxAge 30 in year Y, the filter keeps DOB after 1 January of Y−30.
                    // Someone born on that day or earlier is excluded.
                    var maxDate = new DateTime(minYear, 1, 1);
                    query = query.Where(t => t.DOB > maxDate);
                }
            }

            if (searchFulltextVisitFilter.MinAge != null)
            {
                var year = DateTime.Now.Year;
                if (year > searchFulltextVisitFilter.MinAge)
                {
                    // With MinAge 18 in year Y, the filter keeps DOB before 1 January of Y−18. A
                    // record without a DOB does not satisfy the comparison.
                    var maxYear = year - searchFulltextVisitFilter.MinAge.Value;
                    var minDate = new DateTime(maxYear, 1, 1);
                    query = query.Where(t => t.DOB < minDate);
                }
            }
            // Sex.All applies no gender filter.
            if (searchFulltextVisitFilter.Gender != Sex.All)
            {
                query = query.Where(t => t.Sex == searchFulltextVisitFilter.Gender);
            }

            if (searchFulltextVisitFilter.DateNoMax != null)
            {
                // Today's local date at midnight is the anchor for both day-count filters.
                var now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                // DateNoMax 7 sets startDay to midnight six days ago, so only dates after that
                // moment pass. Otherwise the day count is the current day plus the six before it.
                var startDay = now.AddDays(-searchFulltextVisitFilter.DateNoMax.Value + 1);
                // DateOfDiagnosis takes priority; DateOfSymptom is checked only when there is no
                // diagnosis date. A record with neither date is excluded.
                query = query.Where(t =>
                (t.DateOfDiagnosis.HasValue && t.DateOfDiagnosis > startDay)
                || (!t.DateOfDiagnosis.HasValue && t.DateOfSymptom.HasValue && t.DateOfSymptom > startDay));
            }

            if (searchFulltextVisitFilter.DateNoMin != null)
            {
                var now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                // This uses the same formula as DateNoMax, but keeps dates before the cut-off.
                // With DateNoMin 3, endDay is midnight two days ago.
                var endDay = now.AddDays(-searchFulltextVisitFilter.DateNoMin.Value + 1);
                query = query.Where(t =>
                (t.DateOfDiagnosis.HasValue && t.DateOfDiagnosis < endDay)
                || (!t.DateOfDiagnosis.HasValue && t.DateOfSymptom.HasValue && t.DateOfSymptom < endDay));
            }

            // The trimmed check ignores input made only of whitespace. The lowercased term still
            // keeps the original text, surrounding spaces included. Records with a null
            // DistrictName never match.
            if (!string.IsNullOrEmpty(searchFulltextVisitFilter.DistrictName) && !string.IsNullOrEmpty(searchFulltextVisitFilter.DistrictName.Trim()))
            {
                var lowerName = searchFulltextVisitFilter.DistrictName.ToLower();
                query = query.Where(t => t.DistrictName != null && t.DistrictName.ToLower().Contains(lowerName));
            }
            // Ward matching follows the same rules as district matching: a case-insensitive
            // substring match, with null WardName excluded.
            if (!string.IsNullOrEmpty(searchFulltextVisitFilter.WardName) && !string.IsNullOrEmpty(searchFulltextVisitFilter.WardName.Trim()))
            {
                var lowerName = searchFulltextVisitFilter.WardName.ToLower();
                query = query.Where(t => t.WardName != null && t.WardName.ToLower().Contains(lowerName));
            }

            // Without IsTest, records flagged as tests are removed; a missing flag counts as not a
            // test. With IsTest set, no clause is added, so test and non-test records are both
            // returned.
            if (!searchFulltextVisitFilter.IsTest)
            {
                query = query.Where(t => t.IsTest == null || (t.IsTest.HasValue && t.IsTest.Value == false));
            }

            // Count is its own query against the database, so the count and the page below are two
            // separate round trips over the same filters.
            total = query.Count();

            var result = new List<TreatmentPatientGroup>();
            // With no Field, the default order is the highest SOSRange first. Ties break by
            // UserReported ascending when SortByUserReported is true, and by the most recent
            // VisitDate otherwise.
            if (string.IsNullOrEmpty(searchFulltextVisitFilter.Field))
            {
                if (searchFulltextVisitFilter.SortByUserReported != null && searchFulltextVisitFilter.SortByUserReported.Value)
                {
                    result = query
                    .OrderByDescending(t => t.SOSRange)
                    .ThenBy(t => t.UserReported)
                    .Skip(searchFulltextVisitFilter.Skip).Take(searchFulltextVisitFilter.Take).ToList();
                }
                else
                {
                    result = query
                     .OrderByDescending(t => t.SOSRange)
                     .ThenByDescending(t => t.VisitDate)
                     .Skip(searchFulltextVisitFilter.Skip).Take(searchFulltextVisitFilter.Take).ToList();
                }
            }
            else
            {
                // Sort equal to 1 selects the first set of orderings, and any other Sort value
                // selects the second. In the first set, sos, name, visit and modified sort
                // descending, while age sorts by DOB ascending, which puts the oldest people
                // first.
                if (searchFulltextVisitFilter.Sort == 1)
                {
                    switch (searchFulltextVisitFilter.Field)
                    {
                        case "sos":
                            if (searchFulltextVisitFilter.SortByUserReported != null && searchFulltextVisitFilter.SortByUserReported.Value)
                            {
                                query = query.OrderByDescending(t => t.SOSRange).ThenBy(t => t.UserReported);
                            }
                            else
                            {
                                query = query.OrderByDescending(t => t.SOSRange).ThenByDescending(t => t.VisitDate);
                            }
                            break;
                        case "age":
                            query = query.OrderBy(t => t.DOB).ThenByDescending(t => t.VisitDate);
                            break;
                        case "name":
                            query = query.OrderByDescending(t => t.FullName).ThenByDescending(t => t.VisitDate);
                            break;
                        case "visit":
                            query = query.OrderByDescending(t => t.VisitDate);
                            break;
                        case "modified":
                            query = query.OrderByDescending(t => t.ModifiedDate);
                            break;
                        // An unrecognised Field applies no ordering, so the page order depends on
                        // how the server returns documents.
                        default:
                            break;
                    }
                }
                else
                {
                    // This mirrors the cases above with each primary direction reversed. The
                    // VisitDate and UserReported tie-breakers keep their directions.
                    switch (searchFulltextVisitFilter.Field)
                    {
                        case "sos":
                            if (searchFulltextVisitFilter.SortByUserReported != null && searchFulltextVisitFilter.SortByUserReported.Value)
                            {
                                query = query.OrderBy(t => t.SOSRange).ThenBy(t => t.UserReported);
                            }
                            else
                            {
                                query = query.OrderBy(t => t.SOSRange).ThenByDescending(t => t.VisitDate);
                            }
                            break;
                        case "age":
                            query = query.OrderByDescending(t => t.DOB).ThenByDescending(t => t.VisitDate);
                            break;
                        case "name":
                            query = query.OrderBy(t => t.FullName).ThenByDescending(t => t.VisitDate);
                            break;
                        case "visit":
                            query = query.OrderBy(t => t.VisitDate);
                            break;
                        case "modified":
                            query = query.OrderBy(t => t.ModifiedDate);
                            break;
                        default:
                            break;
                    }
                }
                // Paging runs after the ordering so that Skip and Take step through a stable
                // sequence for the recognised fields.
                result = query.Skip(searchFulltextVisitFilter.Skip).Take(searchFulltextVisitFilter.Take).ToList();
            }

            return result;
        }
    }
}
