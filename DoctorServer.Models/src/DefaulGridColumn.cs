/*
 * Stored default column set for a named grid, kept as a list of GridUIColumn entries, each with a
 * title, a width string, a field, a type and a minimum width. DefaultColumnDetail extends a column
 * with an int data type and a field id.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace DoctorServer.Models
{
    public class DefaulGridColumn : MongoObject
    {
       public string GridName { get; set; }

       public List<GridUIColumn> Columns { get; set; }
    }

    public  class GridUIColumn
    {
        public string Title { get; set; }
        public string Width {get; set; }

        public string Field { get; set; }
        public string Type { get; set; }

        public int MinWidth { get; set; }
    }

    public class DefaultColumnDetail : GridUIColumn
    {
        public int DataType { get; set; }
        public string FieldId { get; set; }
    }
}
