/*
 * Writes selected visit fields to the Visits collection in MongoDB and finds a patient's visit
 * that has a doctor in care. Both update methods follow one pattern: they reject an empty modifyBy
 * by logging an error and returning false, check the visit exists through GetVisit, then run one
 * UpdateOne filtered by Id.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Utilities;
using DoctorServer.Controllers.Repository;
using MongoDB.Bson;
using MongoDB.Driver;
using System.ServiceModel;


namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        /// <summary>
        /// Returns false only when modifyBy is null or empty; when GetVisit finds no visit, nothing
        /// is written and the method still returns true.
        /// </summary>
        public bool UpdateVisitInfoCore(ObjectId visitId, Visit request, string modifyBy)
        {
            try
            {
                if (string.IsNullOrEmpty(modifyBy))
                {
                    log4net.LogManager.GetLogger(typeof(VisitRepository)).Error("Empty Username VisitId " + visitId.ToString());
                    return false;
                }

                if (GetVisit(visitId) != null)
                {
                    var update = Builders<Visit>.Update.Set(t => t.VisitDate, request.VisitDate)
                                                .Set(t => t.DoctorId, request.DoctorId)
                                                .Set(t => t.VisitDate, request.VisitDate);

                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return true;
        }

        public bool UpdateVisitHisInfo(ObjectId visitId, string hisCode, string referenceCode, string modifyBy)
        {
            try
            {
                if (string.IsNullOrEmpty(modifyBy))
                {
                    log4net.LogManager.GetLogger(typeof(VisitRepository)).Error("Empty Username VisitId " + visitId.ToString());
                    return false;
                }

                if (GetVisit(visitId) != null)
                {
                    // Only HisCode and ReferenceCode are set; all other stored fields of the visit
                    // stay as they are.
                    var update = Builders<Visit>.Update.Set(t => t.HisCode, hisCode)
                                                .Set(t => t.ReferenceCode, referenceCode);

                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return true;
        }

        public Visit GetVisitHasDoctorInCare(ObjectId patientId)
        {
            try
            {
                // No sort is applied, so among several non-deleted visits with DoctorInCareDoct
                // set, any one may be returned; null when none match.
                return _context.Visits.AsQueryable().Where(t => t.IsDeleted == false && t.PatientId.Equals(patientId) && t.DoctorInCareDoct != null).FirstOrDefault(); ;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
