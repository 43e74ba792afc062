using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    /// <summary>
    /// Defines a common-info field. Name, Title, DefaultField and DataType are required, while
    /// Source, Description and the DataSource list of ControlSource entries are optional.
    /// </summary>
    public class CommonInfoRequest
    {
        [Required]
        public string Name { get; set; }
        [Required]
        public string Title { get; set; }
        public string Source { get; set; }
        public string Description { get; set; }
        [Required]
        public string DefaultField { get; set; }
        [Required]
        public DataType DataType { get; set; }
        public List<ControlSource> DataSource { get; set; }
    }
}
