/*
 * Stored waiting-page settings tied to a user. They hold a name, a doctor count, a list of doctor
 * ids, the columns to show, header HTML, a description, the grid font size and a theme style. No
 * check ties NumberDoctor to the length of ListDoctorIds.
 */
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    public class WaitingPageConfig : MongoObject
    {
        public ObjectId UserId { get; set; }

        public string Name { get; set; }

        public int NumberDoctor { get; set; }

        public List<ObjectId> ListDoctorIds { get; set; }

        public List<string> ListColumns { get; set; }

        public string HeaderHtml { get; set; }

        public string Description { get; set; }

        public string FontSizeGrid { get; set; }

        public string ThemeStyle { get; set; }
    }
}
