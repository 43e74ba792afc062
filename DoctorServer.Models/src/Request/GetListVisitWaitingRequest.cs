/*
 * Lists waiting visits from an optional start date for a set of doctors and a room, with paging
 * and an optional received flag.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class GetListVisitWaitingRequest
    {
        public DateTime? FromDate { get; set; }
        public List<string> ListDoctorIds { get; set; }
        public string RoomId { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public bool? IsReceived { get; set; }
    }
}
