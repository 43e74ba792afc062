/*
 * Embedded copy of a configuration field placed on a page: id and text fields, float position and
 * size, a page id and index, a style, a data type and a list of source values. The same file
 * declares LogicalOperator, whose AND and OR values Criteria uses to join conditions.
 */
using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Models
{
    public class CommonInfoEmbeded
    {
        public string Id { get; set; }

        public string Idx { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string ViewId { get; set; }
        public string Description { get; set; }
        public string DefaultField { get; set; }

        /// <summary>
        /// Left, Top, Width and Height are floats; the class sets no units or bounds on them.
        /// </summary>
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public string PageId { get; set; }
        public int PageIndex { get; set; }
        public FormatStyle FormatStyle { get; set; }
        public int YIndex { get; set; }

        public string Source { get; set; }

        public string ReferId { get; set; }

        /// <summary>
        /// Nullable, so a field with no type set stays null instead of taking an enum value.
        /// </summary>
        public DataType? DataType { get; set; }

        public List<ControlSource> DataSource { get; set; }
    }

    public enum LogicalOperator
    {
        AND = 1,
        OR = 2
    }
}
