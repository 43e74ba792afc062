/*
 * Has the same settings as WaitingPageConfigRequest plus the Id of the page to update;
 * NumberDoctor is a separate int and is not derived from ListDoctorIds.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class WaitingPageConfigUpdateRequest
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int NumberDoctor { get; set; }
        public List<string> ListDoctorIds { get; set; }
        public List<string> ListColumns { get; set; }
        public string HeaderHtml { get; set; }
        public string Description { get; set; }
        public string FontSizeGrid { get; set; }
        public string ThemeStyle { get; set; }
    }
}
