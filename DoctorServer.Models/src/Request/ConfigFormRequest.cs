using System;

namespace DoctorServer.Models.Request
{
    /// <summary>
    /// Form configuration update. Type and RangeSharing are nullable ints, so leaving one out stays
    /// distinct from sending 0.
    /// </summary>
    public class ConfigFormRequest
    {
        public string Id { get; set; }
        public Int32? Type { get; set; }
        public string GroupId { get; set; }
        public Int32? RangeSharing { get; set; }
    }
}
