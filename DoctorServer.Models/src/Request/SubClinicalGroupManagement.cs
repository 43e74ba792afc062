/*
 * Request shapes for groups of subclinical orders: a full record with Id, an add form without Id,
 * a paged list query, and a search that adds a name to that query through inheritance.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class SubClinicalOrderGroupRequest
    {
        public string Id { get; set; }
        public string GroupId { get; set; }
        public List<string> ListOrderId { get; set; }
        public string OrderGroupName { get; set; }
        public string Description { get; set; }
        public SubClinicalOrderGroupPrivacy Privacy { get; set; }
    }

    /// <summary>
    /// Has the same fields as SubClinicalOrderGroupRequest except Id, but the two are separate
    /// classes, so a change to one does not reach the other.
    /// </summary>
    public class SubClinicalOrderGroupAddRequest
    {
        public string GroupId { get; set; }
        public List<string> ListOrderId { get; set; }
        public string OrderGroupName { get; set; }
        public string Description { get; set; }
        public SubClinicalOrderGroupPrivacy Privacy { get; set; }

    }

    public class SubClinicalOrderGroupGetListRequest
    {
        public string GroupId { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
    }

    /// <summary>
    /// Inherits GroupId, PageSize and Page, and adds only the name to search by.
    /// </summary>
    public class SubClinicalOrderGroupSearchRequest: SubClinicalOrderGroupGetListRequest
    {
        public string OrderGroupName { get; set; }
    }
}
