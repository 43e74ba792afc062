/*
 * Serializable page of VisitReturn items with the total in ItemCount, the same shape as
 * GetListVisitResponse.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class ListVisitReturnResponse
    {
        public List<VisitReturn> Source { get; set; }

        public int ItemCount { get; set; }
    }
}
