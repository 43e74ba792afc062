/*
 * Builds paged, filtered visit queries for a patient-group report and for scheduled visits, and
 * records and looks up emails sent to patients. Both searches start from the same base filter:
 * non-deleted visits with a real Id and no RefVisitId. Each optional argument adds a Where clause
 * only when it is non-empty, and the total is counted before sorting and paging. The two email
 * methods share the SendEmailForPatients collection: one inserts log entries and the other finds
 * the first matching entry.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Models.Utility;
using log4net;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using DoctorConstants = DoctorServer.Utilities.Constants;
using MongoDB.Bson;
using DoctorServer.Utilities;
using MongoDB.Driver.Linq;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        public List<Visit> SearchReportPatientGroup(string fullName, string patientCode, string phone, string address, ObjectId groupId, ObjectId roomId, ObjectId examId, int? minAge, int? maxAge,Sex gender, string provinceName, string districtName, string wardName, DateTime from, DateTime to, string field, bool sort, int skip, int take, out int total)
        {
            // AllowDiskUse lets the server spill large aggregation stages to disk instead of
            // failing on memory limits.
            var vs = _context.Visits.AsQueryable(new AggregateOptions() { AllowDiskUse = true })
                 .Where(t => t.Id != ObjectId.Empty && t.IsDeleted == false && string.IsNullOrEmpty(t.RefVisitId));


            if (!string.IsNullOrEmpty(fullName))
            {
                // The search text is uppercased once so that both sides of Contains compare in
                // upper case; it matches either the accented or the unsigned patient name.
                fullName = fullName.ToUpper();
                vs = vs.Where(t => t.PatientName.ToUpper().Contains(fullName)||t.PatientUnsignedName.ToUpper().Contains(fullName));
            }

            if (!string.IsNullOrEmpty(patientCode))
            {
                vs = vs.Where(t => t.PatientCode.Contains(patientCode));
            }

            if (!string.IsNullOrEmpty(phone))
            {
                vs = vs.Where(t => t.PhoneNo.Contains(phone));
            }

            if (!string.IsNullOrEmpty(address))
            {
                vs = vs.Where(t => t.Address.Contains(address));
            }

            if (groupId != ObjectId.Empty)
            {
                vs = vs.Where(t => t.GroupId.Equals(groupId));
            }


            if (roomId != ObjectId.Empty)
            {
                vs = vs.Where(t => t.RoomId.Equals(roomId));
            }

            if (examId != ObjectId.Empty)
            {
                vs = vs.Where(t => t.Service.Id.Equals(examId));
            }

            if (maxAge != null)
            {
                var year = DateTime.Now.Year;
                // Age is computed by calendar year only. When the current year is not greater than
                // maxAge, the filter is skipped, because the cutoff year would be zero or
                // negative.
                if (year > maxAge)
                {
                    // With maxAge 30 the cutoff is January 1 of the year thirty years back, so
                    // anyone born on or before that day is excluded.
                    var maxDate = new DateTime(year - (int)maxAge, 1, 1);
                    vs = vs.Where(t => t.DOB > maxDate);
                }

            }

            if (minAge != null)
            {
                var year = DateTime.Now.Year;
                if (year > minAge)
                {
                    // With minAge 0 the cutoff is January 1 of this year, so patients born this
                    // year are excluded because the comparison is strict.
                    var minDate = new DateTime(year - (int)minAge, 1, 1);
                    vs = vs.Where(t => t.DOB < minDate);
                }
            }

            if (gender != Sex.All)
            {
                vs = vs.Where(t => t.PatientSex == gender);
            }


            // The date range is half-open: a visit exactly at "to" is left out, so callers can
            // pass the start of the next day.
            vs = vs.Where(t => t.VisitDate >= from && t.VisitDate < to);

            // The total counts every filtered visit, not just the returned page, so the caller can
            // compute the page count.
            total = vs.Count();
            var lstData = new List<Visit>();
            //Check sort
            if (string.IsNullOrEmpty(field))
            {
                // With no sort field, the newest visits come first.
                lstData = vs.OrderByDescending(t => t.VisitDate).Skip(skip).Take(take).ToList();
            }
            else if (!sort)
            {
                // When sort is false, each field is ordered so that the largest value comes first:
                // age sorts by DOB ascending, which puts the oldest patients first. An unknown
                // field adds no ordering, so paging follows the store's natural order.
                switch (field)
                {
                    case "age":
                        vs = vs.OrderBy(t => t.DOB).ThenByDescending(t => t.VisitDate);
                        break;
                     case "name":
                        vs = vs.OrderByDescending(t => t.PatientName).ThenByDescending(t => t.VisitDate);
                        break;
                    case "visit":
                        vs = vs.OrderByDescending(t => t.VisitDate);
                        break;
                    case "modified":
                        vs = vs.OrderByDescending(t => t.ModifiedDate);
                        break;
                    default:
                        break;
                }
                lstData = vs.Skip(skip).Take(take).ToList();
            }
            else
            {
                // When sort is true, each field is in ascending order: for example, age sorts by
                // DOB descending, which puts the youngest patients first.
                switch (field)
                {
                    case "age":
                        vs = vs.OrderByDescending(t => t.DOB).ThenByDescending(t => t.VisitDate);
                        break;
                     case "name":
                        vs = vs.OrderBy(t => t.PatientName).ThenByDescending(t => t.VisitDate);
                        break;
                    case "visit":
                        vs = vs.OrderBy(t => t.VisitDate);
                        break;
                    case "modified":
                        vs = vs.OrderBy(t => t.ModifiedDate);
                        break;
                    default:
                        break;
                }
                lstData = vs.Skip(skip).Take(take).ToList();
            }
            return lstData;
        }

        public List<Visit> SearchVisitSchedule(string fullName, string patientCode, string phone, Sex gender, ObjectId groupId, ObjectId DAGId, ObjectId scheduleEventId, int skip, int take, out int total)
        {
            // Only visits that are linked to a schedule event are included. Unlike the report
            // search, no date range is applied.
            var vs = _context.Visits.AsQueryable(new AggregateOptions() { AllowDiskUse = true })
                .Where(t => t.Id != ObjectId.Empty && t.IsDeleted == false && t.ScheduleEventId != ObjectId.Empty && string.IsNullOrEmpty(t.RefVisitId));

            if (!string.IsNullOrEmpty(fullName))
            {
                fullName = fullName.ToUpper();
                vs = vs.Where(t => t.PatientName.ToUpper().Contains(fullName)||t.PatientUnsignedName.ToUpper().Contains(fullName));
            }

            if (!string.IsNullOrEmpty(patientCode))
            {
                vs = vs.Where(t => t.PatientCode.Contains(patientCode));
            }

            if (!string.IsNullOrEmpty(phone))
            {
                vs = vs.Where(t => t.PhoneNo.Contains(phone));
            }

            if (groupId != ObjectId.Empty)
            {
                vs = vs.Where(t => t.GroupId.Equals(groupId));
            }

            if (scheduleEventId != ObjectId.Empty)
            {
                vs = vs.Where(t => t.ScheduleEventId.Equals(scheduleEventId));
            }

            if (DAGId != ObjectId.Empty)
            {
                vs = vs.Where(t => t.DataAccessGroupId.Equals(DAGId));
            }

            if (gender != Sex.All)
            {
                vs = vs.Where(t => t.PatientSex == gender);
            }

            total = vs.Count();

            var lstVisit = new List<Visit>();
            // Ordering by PatientId keeps each patient's visits together, and the pages stay in a
            // fixed order when skip changes.
            lstVisit = vs.OrderBy(t => t.PatientId).Skip(skip).Take(take).ToList();

            return lstVisit;
        }

        #region [LOG SEND SMS]
        public bool LogSendMail(SendEmailForPatient sendEmailForPatient)
        {
            // Exceptions from the insert are passed to the caller. Otherwise the method returns
            // true.
            _context.SendEmailForPatients.InsertOne(sendEmailForPatient);
            return true;
        }

        public SendEmailForPatient GetSendEmailForPatient(ObjectId visitId, ObjectId patientId, string email, int? contentType)
        {
            // A null contentType matches entries of any content type. A non-null value requires
            // the stored ContentType to have that exact value. If nothing matches, the method
            // returns null.
            return _context.SendEmailForPatients.AsQueryable().Where(t => t.VisitId == visitId && t.PatientId == patientId && t.EmailOrPhone.Equals(email) && (contentType == null || t.ContentType.HasValue && t.ContentType == contentType)).FirstOrDefault();
        }
        #endregion
    }
}
