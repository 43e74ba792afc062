/*
 * News search filter with a keyword, a creator id, skip and take paging, and category ids. The
 * start and end dates are nullable, so either bound can be omitted.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class NewsQueryRequest
    {
        public string keyword { get; set; }
        public DateTime? startDate { get; set; }
        public DateTime? endDate { get; set; }
        public string creatorId { get; set; }
        public int take { get; set; }
        public int skip { get; set; }
        public List<string> listCategory { get; set; }
    }
}
