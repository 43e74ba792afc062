/*
 * Stores and updates waiting-page configurations in MongoDB and builds the paged list of visits
 * for a room's waiting page. Each repository instance creates its own DatabaseContext from the
 * injected settings and reaches the config, visit and subclinical-visit collections through it.
 * GetListVisitWaiting filters visits by room, optional doctors and optional day. It keeps
 * unreceived visits that have no non-deleted subclinical record with a status other than A. Unless
 * only unreceived visits are requested, it also adds received visits whose subclinical work is all
 * CM, and unreceived visits that have some CM work. It then orders and pages the merged list in
 * memory.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using DoctorServer.Utilities;
using Microsoft.Extensions.Options;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class WaitingPageConfigRepository : IWaitingPageConfigRepository
    {

        private readonly DatabaseContext _context;
        private readonly IOptions<AppSettings> appSettings;
        public WaitingPageConfigRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
            appSettings = settings;
        }
        public class VisitStaus
        {
            public Visit Visit { get; set; }
            public bool IsDoneCLS { get; set; }
        }

        public bool AddConfig(WaitingPageConfig config)
        {
            try
            {
                _context.WaitingPageConfigs.InsertOne(config);
            }
            catch (Exception e)
            {
                throw e;
            }
            // Returns true only when the insert did not throw.
            return true;
        }

        public List<WaitingPageConfig> GetConfigByUser(ObjectId userId)
        {
            return _context.WaitingPageConfigs.AsQueryable().Where(t => t.UserId == userId).ToList();
        }
        public List<Visit> GetListVisitWaiting(List<ObjectId> lstDoctor, ObjectId roomId, bool? isReceived, DateTime? fromDate, int page, int pageSize, out int total)
        {
            // Page is 1-based: page 3 with pageSize 10 gives skip 20 and take 10.
            var skip = (page - 1) * pageSize;
            var take = pageSize;
            var data = _context.Visits.AsQueryable().Where(t => t.RoomId == roomId && t.IsDeleted != true && t.Service != null);
            // An empty doctor list applies no doctor filter.
            if (lstDoctor.Count > 0)
            {
                data = data.Where(t => lstDoctor.Contains(t.DoctorId));
            }
            // The queries above are deferred, so an empty room id returns an empty list with total
            // 0 before anything runs against the database.
            if (roomId == ObjectId.Empty)
            {
                total = 0;
                return new List<Visit>();
            }

            if (fromDate.HasValue)
            {
                // Keeps visits from fromDate up to exactly one day later, with both ends
                // inclusive.
                data = data.Where(t => t.VisitDate >= fromDate && t.VisitDate <= fromDate.Value.AddDays(1));
            }

            // When isReceived is true this condition is false, so this list starts empty and only
            // the received branch below fills it.
            var dataNotReceived = data.Where(t => (isReceived == null || isReceived == false) && t.IsReceived == false).ToList();
            var allVSIDNotCall = dataNotReceived.Select(t => t.Id);
            // Ids of visits that still have a non-deleted subclinical record whose status is not
            // A; those visits are removed on the next line.
            var querysubNotcall = _context.SubClinicalVisits.AsQueryable().Where(t => t.IsDeleted != true && t.Status != Constants.SubclinicalVisitHL7Status.A && allVSIDNotCall.Contains(t.VisitId)).Select(t => t.VisitId).Distinct().ToList();
            dataNotReceived = dataNotReceived.Where(t => (isReceived == null || isReceived == false) && !t.IsReceived && !querysubNotcall.Contains(t.Id)).ToList();

            // thuc hien them danh sach visit da completed CLS tren DB
            if (!isReceived.HasValue || isReceived.Value)
            {
                // Only visits whose status value is 0 or 1 are considered in this branch.
                var temp = data.Where(t => (int)t.Status >= 0 && (int)t.Status < 2 && t.IsReceived == true);
                var temp2 = data.Where(t => (int)t.Status >= 0 && (int)t.Status < 2 && t.IsReceived == false);
                var dataIsReceived2 = temp.Select(en => en.Id).ToList();
                var dataNotReceived2 = temp2.Select(en => en.Id).ToList();
                if (dataIsReceived2.Count() > 0)
                {
                    var subclinical = _context.SubClinicalVisits.AsQueryable().Where(t => t.IsDeleted != true && t.Status != Constants.SubclinicalVisitHL7Status.CM && dataIsReceived2.Contains(t.VisitId)).ToList();
                    var vsNotDone = subclinical.Select(en => en.VisitId).Distinct();
                    // A received visit is kept when none of its non-deleted subclinical records
                    // has a status other than CM.
                    var d1 = temp.Where(t => vsNotDone.Count() == 0 || !vsNotDone.Contains(t.Id));
                    if (d1.Count() > 0)
                    {
                        dataNotReceived.AddRange(d1);
                    }
                }
                if (dataNotReceived2.Count() > 0)
                {
                    var subclinical = _context.SubClinicalVisits.AsQueryable().Where(t => t.IsDeleted != true && t.Status == Constants.SubclinicalVisitHL7Status.CM && dataNotReceived2.Contains(t.VisitId)).ToList();
                    var vsDoneId = subclinical.Select(en => en.VisitId).Distinct();
                    var d2 = temp2.Where(t => vsDoneId.Contains(t.Id));
                    if (d2.Count() > 0)
                    {
                        List<Visit> dataadd = new List<Visit>();
                        foreach (var e in d2)
                        {
                            // The flag is changed only on the loaded objects; this method writes
                            // nothing back to the database.
                            e.IsReceived = true;
                            dataadd.Add(e);
                        }
                        dataNotReceived.AddRange(dataadd);
                    }
                }
            }

            // Total counts the whole merged list before paging.
            total = dataNotReceived.Count();

            // Visits whose service has an order number come first, sorted by that number and then
            // by date; visits without one are appended after them, sorted by date.
            var dataIsReceived = dataNotReceived.Where(t => t.Service.OrderNumber != null).OrderBy(t => t.Service.OrderNumber).ThenBy(t => t.VisitDate).ToList();
            var sss = dataNotReceived.Where(t => t.Service.OrderNumber == null).OrderBy(t => t.VisitDate).ToList();
            if (sss != null)
            {
                dataIsReceived.AddRange(sss);
            }
            var listVisit = dataIsReceived.Skip(skip).Take(take).ToList();
            return listVisit;
        }

        public bool UpdateConfig(WaitingPageConfig config)
        {
            try
            {
                // Overwrites every listed field from config, including nulls, and stamps
                // ModifiedDate with local time; Id is left unchanged.
                var update = Builders<WaitingPageConfig>.Update
                    .Set(t => t.UserId, config.UserId)
                    .Set(t => t.Name, config.Name)
                    .Set(t => t.NumberDoctor, config.NumberDoctor)
                    .Set(t => t.ListDoctorIds, config.ListDoctorIds)
                    .Set(t => t.ListColumns, config.ListColumns)
                    .Set(t => t.HeaderHtml, config.HeaderHtml)
                    .Set(t => t.FontSizeGrid, config.FontSizeGrid)
                    .Set(t => t.ThemeStyle, config.ThemeStyle)
                    .Set(t => t.ModifiedDate, DateTime.Now)
                    ;
                // Matches on Id; if no document matches, nothing changes and the method still
                // returns true.
                _context.WaitingPageConfigs.UpdateOne(t => t.Id == config.Id, update);
            }
            catch (Exception e)
            {
                throw e;
            }
            return true;
        }


    }
}
