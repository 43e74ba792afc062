/*
 * Stores and reads ROS category documents in a MongoDB collection reached through a
 * DatabaseContext built from the injected settings. Inserts, deletes and field updates work by
 * ObjectId. Reads return lists sorted by Id descending, sorted by Order, or filtered to the
 * enabled categories of one ROS. Disabling is a flag that UpdateStatus sets instead of deleting,
 * and the selection and per-ROS queries skip disabled entries. Most methods rethrow errors, while
 * the single and multi lookups by id return null on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;

namespace DoctorServer.Controllers.Repository
{
    public class ROSCategoryRepository : IROSCategoryRepository
    {
        private readonly DatabaseContext _context;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> appSettings;
        public ROSCategoryRepository(Microsoft.Extensions.Options.IOptions<AppSettings> settings)
        {
            // Each repository instance opens its own context from the settings it is given.
            _context = new DatabaseContext(settings);
            appSettings = settings;
        }

        public void AddROSCategory(ROSCategory category)
        {
            try
            {
                _context.ROSCategorys.InsertOne(category);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public async Task<bool> DeleteROSCategory(ObjectId id)
        {
            try
            {
                // The result is true only when the server acknowledged the delete and a document
                // matched, so an unknown id gives false rather than an exception.
                DeleteResult actionResult = await _context.ROSCategorys.DeleteOneAsync(
                     Builders<ROSCategory>.Filter.Eq("Id", id));
                return actionResult.IsAcknowledged
                    && actionResult.DeletedCount > 0;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<ROSCategory> GetAll()
        {
            try
            {
                // ObjectIds begin with a creation timestamp, so descending Id lists more recently
                // created ids first.
                return _context.ROSCategorys.AsQueryable().OrderByDescending(t => t.Id).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public List<ROSCategory> GetAllSelection()
        {
            try
            {
                // Uses the same ordering as GetAll but drops categories whose IsDisabled flag is
                // set.
                return _context.ROSCategorys.AsQueryable().OrderByDescending(t => t.Id).Where(t=>t.IsDisabled==false).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ROSCategory GetById(ObjectId id)
        {
            try
            {
                // Null means either that no document matched or that the query threw.
                return _context.ROSCategorys.Find(t => t.Id == id).FirstOrDefault();
            }
            catch (Exception ex)
            {
                return null;
            }

        }
        public List<ROSCategory> GetByIds(List<ObjectId> ids)
        {
            try
            {
                // Results are sorted ascending by Order on the server. Ids with no matching
                // document are simply absent, and an error yields null instead of a list.
                return _context.ROSCategorys.Find(t => ids.Contains(t.Id)).SortBy(t=>t.Order).ToList();
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        public List<ROSCategory> GetByRosId(ObjectId id)
        {
            try
            {
                // Enabled categories of the ROS are loaded into memory first so the null-aware
                // ordering below can run client side.
                var items = _context.ROSCategorys.AsQueryable().Where(t => t.ROSId == id && t.IsDisabled==false).ToList();

                // Categories with an Order value come first in ascending order, and those with a
                // null Order follow in fetched order. For example, Orders 3, null, 1 come out as
                // 1, 3, null.
                return items.Where(t => t.Order != null).OrderBy(t => t.Order).Concat(items.Where(t => t.Order == null)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public List<ROSCategory> GetByRosId(ObjectId id,int skip, int take)
        {
            try
            {
                // No sort runs before Skip/Take, so pages follow the server's order, and the
                // null-Order handling of the other overload does not apply. With skip 20 and take
                // 10, items 21 to 30 are returned.
                return _context.ROSCategorys.AsQueryable().Where(t => t.ROSId == id && t.IsDisabled == false).Skip(skip).Take(take).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        public async Task<bool> UpdateROSCategory(ObjectId id, ROSCategory category)
        {
            try
            {
                var filterUpdate = Builders<ROSCategory>.Filter.Eq(s => s.Id, id);
                // Only these six fields are overwritten. IsDisabled stays unchanged and is changed
                // through UpdateStatus.
                var updateUpdate = Builders<ROSCategory>.Update.Set(t => t.Name, category.Name)
                .Set(t => t.Des, category.Des)
                .Set(t=>t.ROSId,category.ROSId)
                .Set(t=>t.ParentId,category.ParentId)
                .Set(t => t.ROS, category.ROS)
                .Set(t => t.Order,category.Order);
                UpdateResult actionResult
                    = await _context.ROSCategorys.UpdateOneAsync(filterUpdate, updateUpdate);

                // ModifiedCount counts only documents that actually changed, so resending
                // identical values returns false even when the id exists.
                return actionResult.IsAcknowledged
                    && actionResult.ModifiedCount > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public bool UpdateStatus(ObjectId id, bool isDisabled)
        {
            try
            {
                var updateUpdate = Builders<ROSCategory>.Update.Set(t => t.IsDisabled, isDisabled);
                // The update result is not inspected, so true is returned even when no document
                // has this id.
                _context.ROSCategorys.UpdateOne(t => t.Id == id, updateUpdate);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
