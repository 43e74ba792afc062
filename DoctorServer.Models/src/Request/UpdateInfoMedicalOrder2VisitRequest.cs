/*
 * Updates an order by Id with its OrderType, name, description, executor id and an optional
 * execution date.
 */
using System;

namespace DoctorServer.Models.Request
{
    public class UpdateInfoMedicalOrder2VisitRequest
    {
        public string Id { get; set; }
        public OrderType Type { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string ExecutorId { get; set; }
        public DateTime? ExecuteDate { get; set; }
    }
}
