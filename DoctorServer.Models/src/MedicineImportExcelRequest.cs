/*
 * Form upload request: a file, group ids in one string, and privacy as an int.
 */
using Microsoft.AspNetCore.Http;

namespace DoctorServer.Models
{
	public class MedicineImportExcelRequest
	{
		public IFormFile postedFile { get; set; }
		public string GroupIds { get; set; }
		public int PrivacyUse { get; set; }
	}

}
