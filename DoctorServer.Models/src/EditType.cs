/*
 * Edit rights; 2 is unused between Editable and RecentVisitViewOnly.
 */
namespace DoctorServer.Models
{
    public enum EditType
    {
        Readonly = 0,
        Editable = 1,
        RecentVisitViewOnly = 3,
        RecentVisitEditable = 4
    }
}
