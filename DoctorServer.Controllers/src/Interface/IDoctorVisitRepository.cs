/*
 * Declares the contract for DoctorVisit share records that tie a visit to a doctor, a group or a
 * link. Records are found by visit id, by record id or by link id. Add, update and OnOffShareLink
 * are asynchronous Tasks with no result; the other calls are synchronous.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface IDoctorVisitRepository
    {
        DoctorVisit GetDoctorVisit(ObjectId visitId, ObjectId doctorId, ObjectId groupId);

        DoctorVisit ShareGroupVisit(ObjectId visitId, ObjectId groupId);

        Task AddDoctorVisit(DoctorVisit doctorVisit);

        Task UpdateDoctorVisit(DoctorVisit doctorVisit);

        Task OnOffShareLink(ObjectId Id);

        DoctorVisit GetDoctorVisitShareById(ObjectId objectId);

        List<DoctorVisit> GetDoctorVisitShareByVisitId(ObjectId visitId);

        List<DoctorVisit> GetShareGroupVisitById(ObjectId visitId);

        DoctorVisit GetDoctorVisitShareByLink(ObjectId id);

        bool DeleteDoctorVisitShare(ObjectId id);
    }
}
