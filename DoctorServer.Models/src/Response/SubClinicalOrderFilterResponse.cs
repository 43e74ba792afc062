/*
 * Response shapes for choosing subclinical orders. A named group holds a flat list of filter
 * items, and each item is tied to a ROS category and a ROS and has an IsChecked flag that starts
 * false. SubClinicalOrderByROS instead forms a tree: each node lists its own items in Data and its
 * child nodes in Children, with IsLeaf and IsExpand flags.
 */
using DoctorServer.Models.Request;
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class SubClinicalOrderFilterResponse 
    {
        public string Name { get; set; }
        public string Id { get; set; }

        public List<SubClinicalOrderFilterItemResponse> Data { get; set; }
    }

    public class SubClinicalOrderFilterItemResponse
    {
        public string Id { get; set; }
        public string ROSCategoryId { get; set; }
        public string ROSCategoryName { get; set; }
        public string ROSId { get; set; }
        public string ROSName { get; set; }
        public string Name { get; set; }
        public string Modality { get; set; }
        public int? Type { get; set; }
        public bool IsChecked { get; set; } = false;
        /// <summary>
        /// Null means no price was set, which differs from a price of zero.
        /// </summary>
        public float? Price { get; set; }
        public int Weight { get; set; }
    }

    public class SubClinicalOrderByROS: BaseItemResponse
    {
        public bool IsLeaf { get; set; }
        public bool IsExpand { get; set; }
        public List<SubClinicalOrderByROSItem> Data { get; set; }
        public List<SubClinicalOrderByROS> Children { get; set; }
    }

    public class SubClinicalOrderByROSItem: BaseItemResponse
    {
        public float? Price { get; set; }
        public string Code { get; set; }
        public bool IsChecked { get; set; } = false;
    }
}
