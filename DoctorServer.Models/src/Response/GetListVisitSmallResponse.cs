/*
 * Serializable page of VisitSmallReturn items with the total in ItemCount.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class GetListVisitSmallResponse
    {
        public List<VisitSmallReturn> Source { get; set; }

        public int ItemCount { get; set; }
    }
}
