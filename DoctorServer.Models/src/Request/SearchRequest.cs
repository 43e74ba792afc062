/*
 * Adds a Keyword to the Take and Skip fields inherited from TakeSkipRequest.
 */
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class SearchRequest : TakeSkipRequest
    {
        public string Keyword { get; set; }
    }
}
