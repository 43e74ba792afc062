/*
 * Order payload with Type and Privacy as enums and GroupIds as a single string rather than a list.
 * No field is validated.
 */
using DoctorServer.Models.Utility;
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class CreateOrderRequest
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public OrderType Type { get; set; }
        public OrderPrivacy Privacy { get; set; }
        public string GroupIds { get; set; }
    }
}
