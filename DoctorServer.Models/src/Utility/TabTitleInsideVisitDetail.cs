/*
 * Tabs in visit detail; All is 0, so an unset tab reads as All.
 */
namespace DoctorServer.Models.Utility
{
    public enum TabTitleInsideVisitDetail
    {
        All = 0,
        VisitInfo = 1,
        DiagnosticImaging = 2,
        Test = 3,
        Prescription = 4

    }
}
