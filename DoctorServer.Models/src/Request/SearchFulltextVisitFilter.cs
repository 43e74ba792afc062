/*
 * Typed filter for full-text visit search: keyword, patient fields, doctor, date range, gender,
 * year of birth and paging. SearchFulltextVisitAdvance inherits it and adds conclusion, clinical
 * info, tags and shared group ids.
 */
using DoctorServer.Models.Utility;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class SearchFulltextVisitFilter
    {
        /// <summary>
        /// ObjectId is a struct, so an unset user, group or doctor id is ObjectId.Empty, not null.
        /// </summary>
        public ObjectId UserId { get; set; }
        public ObjectId GroupId { get; set; }
        public string Keyword { get; set; }
        public string FullName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string PatientCode { get; set; }
        public ObjectId DoctorId { get; set; }
        public bool InGroup { get; set; }
        /// <summary>
        /// DateTime and int fields are non-nullable, so unset bounds and paging become
        /// DateTime.MinValue and 0.
        /// </summary>
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public Sex Gender { get; set; }
        public int YOB { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string CMND { get; set; }
        public DateTime DOB { get; set; }

    }
    public class SearchFulltextVisitAdvance : SearchFulltextVisitFilter
    {
        public string ConclusionOfDoctor { get; set; }
        public string ClinicalInfo { get; set; }
        public string Tags { get; set; }
        /// <summary>
        /// ShareGroupIds is a list reference and stays null when not supplied.
        /// </summary>
        public List<ObjectId> ShareGroupIds { get; set; }
    }
}
