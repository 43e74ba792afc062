/*
 * Describes an observation type. It holds an int DataType and an int Category, each with its own
 * display text, plus naming and unit fields and owner ids. DataSource holds a list of
 * ControlSourceResponse options, and ListCodeOtherSystem holds codes used by other systems.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models.Response
{
    public class ObservationTypeResponse
    {
        public int DataType { get; set; }
        public string DatatypeText { get; set; }

        public int Category { get; set; }

        public string CategoryText { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string OTCode { get; set; }
        public string Unit { get; set; }
        public string CreatorId { get; set; }
        public string GroupId { get; set; }

        public List<ControlSourceResponse> DataSource { get; set; }
        public List<CodeOtherSystem> ListCodeOtherSystem { get; set; }
    }
}
