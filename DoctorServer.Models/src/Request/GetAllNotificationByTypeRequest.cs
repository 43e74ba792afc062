/*
 * Lists notifications of one integer type within an optional date range, paged with Skip and Take.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class GetAllNotificationByTypeRequest
    {
        public int Type { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
