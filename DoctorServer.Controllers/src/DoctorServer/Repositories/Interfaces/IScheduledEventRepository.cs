/*
 * Declares an asynchronous repository for ScheduledEvent records that are keyed by MongoDB
 * ObjectId. Records can also be looked up by an integer order number, and the next order number
 * can be requested. Every member returns a Task.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DoctorServer.Repositories.Interfaces
{
    public interface IScheduledEventRepository
    {
        Task<ScheduledEvent> GetByIdAsync(ObjectId id);
        /// <summary>
        /// The group id is nullable, so callers may pass null.
        /// </summary>
        Task<IEnumerable<ScheduledEvent>> GetAllAsync(ObjectId? groupId);
        Task<ScheduledEvent> CreateAsync(ScheduledEvent scheduledEvent);
        Task<ScheduledEvent> UpdateAsync(ObjectId id, ScheduledEvent scheduledEvent);
        Task<ScheduledEvent> UpdateFormsAsync(ObjectId id, List<ObjectId> FormIds);
        Task<bool> DeleteAsync(ObjectId id);
        Task<IEnumerable<ScheduledEvent>> GetByOrderNoAsync(int orderNo);
        Task<bool> ExistsAsync(ObjectId id);
        /// <summary>
        /// excludeId defaults to null, so callers can leave it out.
        /// </summary>
        Task<bool> ExistsByOrderNoAsync(int orderNo, ObjectId? excludeId = null);
        Task<int> GetNextOrderNoAsync();
    }
}
