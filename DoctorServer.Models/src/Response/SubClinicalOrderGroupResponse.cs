/*
 * Describes a saved group of subclinical orders, listed by the ids in ListOrderId, with its
 * creator, privacy and description. The Return subtype adds two integer ordinals. The list
 * response pairs a list of those entries with an ItemCount that is set separately from Source.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class SubClinicalOrderGroupResponse
    {
        public string Id { get; set; } // Set khi update group
        public string GroupId { get; set; }
        public string CreatorId { get; set; }
        public List<string> ListOrderId { get; set; }
        public string OrderGroupName { get; set; }
        public string Description { get; set; }
        public SubClinicalOrderGroupPrivacy Privacy { get; set; }
    }

    [Serializable]
    public class SubClinicalOrderGroupReturn : SubClinicalOrderGroupResponse
    {
        public int Stt { get; set; }
        public int SttResult { get; set; }
    }

    [Serializable]
    public class SubClinicalOrderGroupListResponse 
    {
        public List<SubClinicalOrderGroupReturn> Source { get; set; }
        public int ItemCount { get; set; }
    }
}
