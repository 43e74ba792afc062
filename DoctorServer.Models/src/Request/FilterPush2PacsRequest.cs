/*
 * Filters by name, doctor, creator name, an optional date range and an optional Push2Pacs flag,
 * with Skip and Take for paging. DoctorId is an ObjectId, so an unset value is ObjectId.Empty.
 */
using MongoDB.Bson;
using System;

namespace DoctorServer.Models.Request
{
    public class FilterPush2PacsRequest
    {
        public string Name { get; set; }
        public ObjectId DoctorId { get; set; }
        public string CreatorName { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public bool? Push2Pacs { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
