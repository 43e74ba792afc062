/*
 * Pairs an ObjectId with an integer Score and a Priority that may be null.
 */
using DoctorServer.Models.Response;
using MongoDB.Bson;

namespace DoctorServer.Models.Request
{
	public class SearchVisitScore
	{
        public ObjectId Id { get; set; }
        public int Score { get; set; }
        public int? Priority { get; set; }
    }
}
