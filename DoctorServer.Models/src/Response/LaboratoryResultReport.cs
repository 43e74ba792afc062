/*
 * A laboratory result report forms a tree: a category holds result items, and each item can hold
 * more items of the same kind.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class LaboratoryResultReport
    {
        public string CategoryName { get; set; }
        public string CategoryId { get; set; }
        public List<ResultItem> ResultItems { get; set; }
    }

    public class ResultItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public string ValueRef { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Sub-items reuse ResultItem, so nesting can go to any depth.
        /// </summary>
        public List<ResultItem> ResultItems { get; set; }
    }
}
