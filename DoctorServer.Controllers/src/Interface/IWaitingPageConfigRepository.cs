/*
 * Declares operations to add, update and list WaitingPageConfig entries per user, and to page
 * through waiting visits.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IWaitingPageConfigRepository
    {
        bool AddConfig(WaitingPageConfig config);
        bool UpdateConfig(WaitingPageConfig config);
        List<WaitingPageConfig> GetConfigByUser(ObjectId userId);
        /// <summary>
        /// isReceived and fromDate are nullable, and total is out, so implementations must assign
        /// it.
        /// </summary>
        List<Visit> GetListVisitWaiting(List<ObjectId> lstDoctor, ObjectId roomId, bool? isReceived, DateTime? fromDate, int page, int pageSize, out int total);
    }
}
