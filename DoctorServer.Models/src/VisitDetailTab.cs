/*
 * Visit detail tabs numbered 1 to 5; an unset 0 matches none.
 */
namespace DoctorServer.Models
{
    public enum VisitDetailTab
    {
        xetnghiem = 1,
        cdha = 2,
        thuoc = 3,
        phieudl = 4,
        chiso = 5
    }
}
