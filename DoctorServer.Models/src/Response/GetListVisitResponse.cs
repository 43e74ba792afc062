/*
 * Serializable page of VisitReturn items with the total in ItemCount.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class GetListVisitResponse
    {
        public List<VisitReturn> Source { get; set; }

        public int ItemCount { get; set; }
    }
}
