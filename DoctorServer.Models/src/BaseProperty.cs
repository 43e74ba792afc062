/*
 * Plain descriptor of a named property with a description, a type string and tooltip text.
 */
using System.ComponentModel;

namespace DoctorServer.Models
{
    public class BaseProperty
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string ToolTip { get; set; }
    }
}
