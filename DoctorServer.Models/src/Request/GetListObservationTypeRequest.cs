/*
 * Searches observation types by text, integer category, data type and group. PageSize and Page
 * fall back to 15 and 1 when the caller omits them. IsDisabled is nullable, so it can be left
 * unset.
 */
using System;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class GetListObservationTypeRequest
    {
        public string Search { get; set; }
        public int Category { get; set; }
        public int DataType { get; set; }
        public string GroupId { get; set; }
        public int PageSize { get; set; } = 15;
        public int Page { get; set; } = 1;
        public bool FromManagerPage { get; set; }
        public bool? IsDisabled { get; set; }
    }
}
