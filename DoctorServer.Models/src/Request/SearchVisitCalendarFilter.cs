/*
 * Selects a doctor and a group by ObjectId and a From–To span of non-nullable DateTime values for
 * a visit calendar lookup.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DoctorServer.Models.Utility;

namespace DoctorServer.Models.Request
{
    public class SearchVisitCalendarFilter
    {
        public MongoDB.Bson.ObjectId DoctorId { get; set; }
        public MongoDB.Bson.ObjectId GroupId { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }
}
