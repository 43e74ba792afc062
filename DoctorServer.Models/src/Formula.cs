using System.Collections.Generic;

using MongoDB.Bson;

namespace DoctorServer.Models
{
	/// <summary>
	/// A calculation used on forms and physical cases; stored in the "Formula" collection. Script
	/// is evaluated over Variables, and ObservationTypeId ties the result to an observation type
	/// (ObjectId.Empty when none).
	/// </summary>
	public class Formula : MongoObject
	{
		public string Name { get; set; }
		public string Script { get; set; }
		public ObjectId ObservationTypeId { get; set; }
		public List<FormulaVariable> Variables { get; set; }
	}
}
