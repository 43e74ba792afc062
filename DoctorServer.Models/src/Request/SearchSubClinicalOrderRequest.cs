/*
 * Search criteria for subclinical orders: a keyword, category and order id strings, a name and an
 * integer type, none of them validated.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class SearchSubClinicalOrderRequest
    {
        public string keyword { get; set; }
        public string rosCategoryId { get; set; }
        public int type { get; set; }

        public string rosId { get; set; }

        public string rosName { get; set; }
    }
}
