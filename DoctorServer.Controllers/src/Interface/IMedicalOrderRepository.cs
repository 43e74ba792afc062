/*
 * Declares the contract for MedicalOrder records and the per-visit entries returned as
 * MedicalOrderVisit. Order writes and visit-order writes are asynchronous Task<bool>, while reads
 * are synchronous.
 */
using MongoDB.Bson;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DoctorServer.Models;
using DoctorServer.Models.Request;
namespace DoctorServer.Controllers.Interface
{
    public interface IMedicalOrderRepository
    {

        Task<bool> AddOrder(MedicalOrder order);

        Task<bool> UpdateOrder(MedicalOrder order);

        Task<bool> DeleteOrder(MedicalOrder order);

        MedicalOrder GetById(ObjectId id);

        /// <summary>
        /// Filtering and paging come from the OrderFilter object, and the total is returned through
        /// out.
        /// </summary>
        List<MedicalOrder> GetList(OrderFilter filter, out long total);

        Task<bool> AddMedicalOrder2Visit(ObjectId visitId, ObjectId medicalOrderId, string name, string desc, ObjectId executorId, DateTime? executeDate, ObjectId creatorId);

        List<MedicalOrderVisit> GetMedicalOrderByVisitId(ObjectId visitId);

        List<MedicalOrderVisit> GetMedicalOrderByPatientId(ObjectId patientId);

        /// <summary>
        /// Takes a MedicalOrderStatus and a nullable execute date. UpdateInfoMedicalOrder2Visit
        /// instead takes type, name, description, executor and date, and both take a modifier id.
        /// </summary>
        Task<bool> UpdateMedicalOrder2Visit(ObjectId Id, MedicalOrderStatus status, DateTime? executeDate, string otherInfo,ObjectId modifierId);

        List<MedicalOrder> GetMedicalOrderByGroupId(ObjectId  groupId);

        Task<bool> UpdateInfoMedicalOrder2Visit(ObjectId Id, OrderType type, string name, string desc, ObjectId executorId, DateTime? executeDate, ObjectId modifierId);

        List<MedicalOrderVisit> GetListMedicalOrderVisitByGroupId(OrderFilterByGroupId filter, out long total);
    }
}
