/*
 * Pairs a request that names a subclinical visit and carries conclusion and description text with
 * a response holding the same text plus doctor fields.
 */
namespace DoctorServer.Models.Request
{
    public class UpdateSubclinicalResult2PacsRequest
    {
        public string VisitId { get; set; }
        public string SubClinicalVisitId { get; set; }
        public string Conclusion { get; set; }
        public string Description { get; set; }
    }

    public class UpdateSubclinicalResult2PacsResponse
    {
        public string Doctor { get; set; }
        public string DoctorName { get; set; }
        public string Conclusion { get; set; }
        public string Description { get; set; }
    }
}
