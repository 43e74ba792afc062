/*
 * Settings for creating a waiting page: doctor count and ids, displayed columns, header HTML,
 * description, grid font size and theme, all without validation.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class WaitingPageConfigRequest
    {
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
