/*
 * Reads all OTRangeProperty documents from their collection into a list, using a DatabaseContext
 * built from the app settings; failures propagate to the caller.
 */
using DoctorServer.Controllers.Interface;
using DoctorServer.Models;
using Microsoft.Extensions.Options;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DoctorServer.Controllers.Repository
{
    public class OTRangePropertyRepository : IOTRangePropertyRepository
    {
        private readonly DatabaseContext _context = null;

        public OTRangePropertyRepository(IOptions<AppSettings> settings)
        {
            _context = new DatabaseContext(settings);
        }

        public List<OTRangeProperty> GetList()
        {
            try
            {
                // AsQueryable followed by ToList runs one unfiltered query and loads every
                // document into memory.
                return _context.OTRangeProperties.AsQueryable<OTRangeProperty>().ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
