namespace DoctorServer.Models
{
	/// <summary>
	/// Embedded in Group: maps a vital sign Name ("BodyHeight", "BodyWeight",
	/// "SystolicBloodPressure", "DiastolicBloodPressure") to the ObservationType used for it. OTId
	/// is the type's id as a string, so callers parse or compare it as text.
	/// </summary>
	public class DefaultObservationVitalSign
	{
		public string Name { get; set; }
		public string OTId { get; set; }
	}
}
