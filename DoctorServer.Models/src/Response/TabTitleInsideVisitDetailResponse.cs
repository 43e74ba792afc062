/*
 * Holds the title text for three tabs in a visit's detail view.
 */
namespace DoctorServer.Models.Response
{
    public class TabTitleInsideVisitDetailResponse
    {
        public string DiagnosticImaging { get; set; }
        public string Test { get; set; }
        public string Prescription { get; set; }
    }
}
