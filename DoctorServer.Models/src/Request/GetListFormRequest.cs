/*
 * Searches forms by text within a group, paged by Page and PageSize.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class GetListFormRequest
    {
        public string Search { get; set; }
        public string GroupId { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
    }
}
