/*
 * Declares three report reads for one group: a current snapshot, a list over a start and end date
 * range, and a Sos range summary.
 */
using System;
using System.Collections.Generic;
using DoctorServer.Models.Response;
using DoctorServer.Models;
using MongoDB.Bson;

namespace DoctorServer.Controllers.Interface
{
    public interface IReportRepository
    {
        ReportCurrentInfoReponse GetCurrentInfo(ObjectId groupId);
        List<ReportContinuousInfoReponse> GetContinuousInfo(DateTime startDate, DateTime endDate, ObjectId groupId);
        ReportSosRangeInfo GetSosRangeInfo(ObjectId groupId);
    }
}
