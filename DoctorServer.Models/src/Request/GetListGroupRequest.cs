/*
 * Searches groups by text, paged by Page and PageSize.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class GetListGroupRequest
    {
        public string Search { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
    }
}
