/*
 * Maintains the links between observation types and groups held in the ObservationTypeGroup
 * collection. Two readers return the links of one observation type or of one group.
 * UpdateListGroupOfOT uses the first reader to replace an observation type's group set with a
 * given list. Errors are caught, logged at Fatal level, and reported as a null list or false
 * rather than thrown.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using log4net;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class OTGroupRepository : IOTGroupRepository
    {
        private readonly DatabaseContext _context = null;

        public OTGroupRepository(IOptions<AppSettings> settings)

        {
            // Every query in this class goes through this context, which is created once per
            // repository instance.
            _context = new DatabaseContext(settings);
        }

        public List<ObservationTypeGroup> getListGroup(ObjectId otId)
        {
            List<ObservationTypeGroup> results = new List<ObservationTypeGroup>();
            try
            {
                // An empty id applies no filter, so every link of every observation type is
                // returned.
                if (otId == ObjectId.Empty)
                {
                    results = _context.ObservationTypeGroups.AsQueryable<ObservationTypeGroup>().ToList();
                }
                else
                {
                    results = _context.GetListObjectByQuery<ObservationTypeGroup>(Builders<ObservationTypeGroup>.Filter.Eq(v => v.ObservationTypeId, otId), "ObservationTypeGroup");
                }
                return results;
            }
            catch (Exception ex)
            {
                ILog logger = LogManager.GetLogger(typeof(OTGroupRepository));
                logger.Fatal((object)ex);
                // Null marks a failure, unlike an empty list, which means no link matched.
                return null;
            }
        }

        public List<ObservationTypeGroup> getListObservationType(ObjectId groupId)
        {
            List<ObservationTypeGroup> results = new List<ObservationTypeGroup>();
            try
            {
                 return _context.GetListObjectByQuery<ObservationTypeGroup>(Builders<ObservationTypeGroup>.Filter.Eq(v => v.GroupId, groupId), "ObservationTypeGroup");
            }
            catch (Exception ex)
            {
                ILog logger = LogManager.GetLogger(typeof(OTGroupRepository));
                logger.Fatal((object)ex);
                return null;
            }
        }

        public bool UpdateListGroupOfOT(List<ObjectId> gIds, ObjectId otId)
        {
            List<ObservationTypeGroup> insertItems = new List<ObservationTypeGroup>();
            List<ObservationTypeGroup> updateItems = new List<ObservationTypeGroup>();
            try
            {
                // If this read fails it returns null, the Count check below then throws, and the
                // method returns false.
                var listSelectGroup = getListGroup(otId);
                // An empty gIds leaves the stored links untouched instead of removing them all,
                // and still returns true.
                if (gIds.Count > 0)
                {

                    foreach (var gid in gIds)
                    {
                        // Only groups not yet linked to otId are queued, so existing links keep
                        // their ids and created dates.
                        if (listSelectGroup.Count == 0 || (listSelectGroup.Count > 0 && !listSelectGroup.Exists(en => en.GroupId == gid)))
                        {
                            insertItems.Add(new ObservationTypeGroup { Id = ObjectId.GenerateNewId(), ObservationTypeId = otId, GroupId = gid, CreatedDate = DateTime.Now });

                        }
                    }

                    var filterDeleteNinGroupId = Builders<ObservationTypeGroup>.Filter.Nin(v => v.GroupId, gIds);
                    var filterDeleteGroupId = Builders<ObservationTypeGroup>.Filter.Eq(v => v.ObservationTypeId, otId);

                    // Matches links of otId whose group is absent from gIds; for stored groups A
                    // and B and gIds [B, C], C is inserted and A deleted.
                    var filterDelete = Builders<ObservationTypeGroup>.Filter.And(filterDeleteNinGroupId, filterDeleteGroupId);

                    if (insertItems.Count > 0)
                        _context.ObservationTypeGroups.InsertMany(insertItems);

                    _context.ObservationTypeGroups.DeleteMany(filterDelete);
                }
               
                return true;
            }
            catch (Exception ex)
            {
                ILog logger = LogManager.GetLogger(typeof(OTGroupRepository));
                logger.Fatal((object)ex);
                return false;
            }

        }
    }
}
