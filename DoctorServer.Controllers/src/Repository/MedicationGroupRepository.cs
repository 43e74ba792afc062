/*
 * Maintains the link records between medications and groups in MongoDB, through a DatabaseContext
 * built from the app settings when the repository is created. GetListGroupId and GetListMedication
 * read the links from either side. UpdateListGroupOfMedication uses GetListGroupId to find a
 * medication's current links, inserts the missing ones and deletes those not requested.
 * GetListGroup turns group ids into Group documents. Every method except GetListGroup logs
 * exceptions at Fatal level and returns null or false instead of throwing.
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
    public class MedicationGroupRepository : IMedicationGroupRepository
    {
        /// <summary>
        /// Created once per repository instance in the constructor, and every method queries
        /// through it.
        /// </summary>
        private readonly DatabaseContext _context = null;

        public MedicationGroupRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        public List<ObjectId> GetListGroupId(ObjectId medicationId) 
        {
            var medicationGroups = new List<MedicationGroup>();
            try
            {
                // An empty id applies no filter, so the group ids of every link record are
                // returned.
                if(medicationId == ObjectId.Empty)
                {
                    medicationGroups = _context.MedicationGroups.AsQueryable().ToList();
                }
                else
                {
                    medicationGroups = _context.GetListObjectByQuery(Builders<MedicationGroup>.
                         Filter.Eq(v => v.MedicationId, medicationId), "MedicationGroup");
                }
                // Gives one id per link record, so a group linked more than once appears more than
                // once.
                return medicationGroups.Select(en => en.GroupId).ToList();
            }
            catch (Exception ex)
            {
                var logger = LogManager.GetLogger(typeof(MedicationGroupRepository));
                logger.Fatal(ex);
                // Callers receive null instead of an exception when the query fails.
                return null;
            }
        }

        public List<MedicationGroup> GetListMedication(ObjectId groupId)
        {
            var medicationGroups = new List<MedicationGroup>();
            try
            {
                 // Returns every link record for the group, or an empty list when none match.
                 medicationGroups= _context.GetListObjectByQuery(Builders<MedicationGroup>.
                        Filter.Eq(v => v.GroupId, groupId), "MedicationGroup");
                return medicationGroups;
            }
            catch (Exception ex)
            {
                var logger = LogManager.GetLogger(typeof(MedicationGroupRepository));
                logger.Fatal(ex);
                return null;
            }
        }

        public bool UpdateListGroupOfMedication(List<ObjectId> gIds, ObjectId medicationId)
        {
            var lstMedications = new List<MedicationGroup>();
            try
            {
                // The medication's current group ids, checked so that an existing link is not
                // inserted again.
                var gIdsOfMedication = GetListGroupId(medicationId);
                // An empty request list changes nothing and still returns true, so no links are
                // removed.
                if (gIds.Count > 0)
                {                 
                    foreach (var gid in gIds)
                    {
                        // Example: with existing links A and B and requested B and C, only C gets
                        // a new record here.
                        if (gIdsOfMedication.Count == 0 || ( gIdsOfMedication.Count>0 && !gIdsOfMedication.Exists(en=>en==gid)))
                        {
                            lstMedications.Add(new MedicationGroup { Id = ObjectId.GenerateNewId(), MedicationId = medicationId, GroupId = gid, CreatedDate = DateTime.Now });
                        }                      
                    }
                    // In the same example, A is deleted because it is not in the requested list.
                    // The new records always match gIds, so this filter never removes them.
                    var filterDelete= Builders<MedicationGroup>.Filter.Nin(v => v.GroupId, gIds);
                    var filterDeleteCombine = Builders<MedicationGroup>.Filter.And(filterDelete, Builders<MedicationGroup>.Filter.Eq(v => v.MedicationId, medicationId));
                    if (lstMedications.Count>0)
                    {
                        _context.MedicationGroups.InsertMany(lstMedications);
                    }                   
                    // Runs after the insert, and together the two steps make the medication's
                    // links equal the requested set.
                    _context.MedicationGroups.DeleteMany(filterDeleteCombine);
                }
                return true;
            }
            catch (Exception ex)
            {
                var logger = LogManager.GetLogger(typeof(MedicationGroupRepository));
                logger.Fatal(ex);
                return false;
            }
        }

        public List<Group> GetListGroup(List<ObjectId> groupIds)
        {
            // Ids with no matching group are dropped, so the result can be shorter than groupIds.
            return _context.Groups.AsQueryable().Where(en => groupIds.Contains(en.Id)).ToList();
        }
    }
}
