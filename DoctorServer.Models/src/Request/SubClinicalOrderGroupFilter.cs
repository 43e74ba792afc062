/*
 * Carries group and current-user ObjectIds, an optional name and Skip and Take counts for querying
 * subclinical order groups.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;

namespace DoctorServer.Models.Request
{
    public class SubClinicalOrderGroupFilter
    {
        public ObjectId GroupId { get; set; }
        public ObjectId CurUserId { get; set; }
        public string OrderGroupName { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
