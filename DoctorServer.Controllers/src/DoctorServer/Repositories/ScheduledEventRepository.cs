/*
 * Stores and reads scheduled events in a MongoDB collection reached through a DatabaseContext
 * built from the app settings. Lists are sorted by OrderNo, updates replace whole documents and
 * return null when no event has the id, and the order-number helpers find clashes and give the
 * number after the current highest.
 */
using DoctorServer.Controllers;
using DoctorServer.Models;
using DoctorServer.Repositories.Interfaces;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DoctorServer.Repositories
{
    public class ScheduledEventRepository : IScheduledEventRepository
    {
        private readonly DatabaseContext context;

        public ScheduledEventRepository(IOptions<AppSettings> settings)
        {
            // Each repository instance builds its own context from the injected settings.
            context = new DatabaseContext(settings);
        }

        public async Task<ScheduledEvent?> GetByIdAsync(ObjectId id)
        {
            return await context.ScheduledEvents.Find(x => x.Id == id).FirstOrDefaultAsync();
        }

        public async Task<IEnumerable<ScheduledEvent>> GetAllAsync(ObjectId? groupId = null)
        {
            if (groupId != null)
                return await context.ScheduledEvents.Find(x => x.GroupId == (ObjectId)groupId).SortBy(x => x.OrderNo).ToListAsync();

            // With no group given, every event is matched, still in ascending OrderNo.
            return await context.ScheduledEvents.Find(_ => true).SortBy(x => x.OrderNo).ToListAsync();
        }

        public async Task<ScheduledEvent> CreateAsync(ScheduledEvent scheduledEvent)
        {
            await context.ScheduledEvents.InsertOneAsync(scheduledEvent);
            return scheduledEvent;
        }

        public async Task<ScheduledEvent?> UpdateAsync(ObjectId id, ScheduledEvent scheduledEvent)
        {
            // The id is set from the argument so the stored document keeps the id it is looked up
            // by, whatever Id the caller's object held.
            scheduledEvent.Id = id;
            var result = await context.ScheduledEvents.ReplaceOneAsync(x => x.Id == id, scheduledEvent);
            // MatchedCount is 0 only when no document matches, so null means the event is missing.
            return result.MatchedCount > 0 ? scheduledEvent : null;
        }

        public async Task<ScheduledEvent?> UpdateFormsAsync(ObjectId id, List<ObjectId> FormIds)
        {
            ScheduledEvent? scheduledEvent = await context.ScheduledEvents.Find(x => x.Id == id).FirstOrDefaultAsync();
            if (scheduledEvent == null)
                return null;
            // Only FormIds changes; every other field of the fetched document is written back as
            // it was read.
            scheduledEvent.FormIds = FormIds;
            var result = await context.ScheduledEvents.ReplaceOneAsync(x => x.Id == id, scheduledEvent);
            // Null is returned only when the event is missing.
            return result.MatchedCount > 0 ? scheduledEvent : null;
        }

        public async Task<bool> DeleteAsync(ObjectId id)
        {
            var result = await context.ScheduledEvents.DeleteOneAsync(x => x.Id == id);
            // False means no event had the id.
            return result.DeletedCount > 0;
        }

        public async Task<IEnumerable<ScheduledEvent>> GetByOrderNoAsync(int orderNo)
        {
            // No sort is applied, and several events may share an OrderNo, so this can return more
            // than one.
            return await context.ScheduledEvents.Find(x => x.OrderNo == orderNo).ToListAsync();
        }

        public async Task<bool> ExistsAsync(ObjectId id)
        {
            var count = await context.ScheduledEvents.CountDocumentsAsync(x => x.Id == id);
            return count > 0;
        }

        public async Task<bool> ExistsByOrderNoAsync(int orderNo, ObjectId? excludeId = null)
        {
            var filter = Builders<ScheduledEvent>.Filter.Eq(x => x.OrderNo, orderNo);
            // Passing the event's own id lets an update keep its OrderNo: event A with OrderNo 3
            // updating to 3 gets false unless another event also has 3.
            if (excludeId.HasValue)
            {
                filter = Builders<ScheduledEvent>.Filter.And(
                    filter,
                    Builders<ScheduledEvent>.Filter.Ne(x => x.Id, excludeId.Value)
                );
            }
            var count = await context.ScheduledEvents.CountDocumentsAsync(filter);
            return count > 0;
        }

        public async Task<int> GetNextOrderNoAsync()
        {
            var latestHackathon = await context.ScheduledEvents
                .Find(_ => true)
                .SortByDescending(x => x.OrderNo)
                .Limit(1)
                .Project(x => x.OrderNo)
                .FirstOrDefaultAsync();
            
            // On an empty collection FirstOrDefaultAsync gives int's default 0, so the result is
            // 1; with highest OrderNo 7 it is 8.
            return latestHackathon + 1;
        }
    }
}
