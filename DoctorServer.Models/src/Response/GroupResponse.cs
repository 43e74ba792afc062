/*
 * Serializable base group data: id, name, image url, report forms, short code and category id.
 * GroupInfoResponse extends it with group settings.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class GroupResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string UrlImage { get; set; }
        public List<BaseItemResponse> FormReportIds { get; set; }
        public string ShortCode { get; set; }
        public string GroupCategoryId { get; set; }
    }
}
