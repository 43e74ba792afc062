/*
 * Planned is -1, so an unset visit status reads as Arrived; VisitType's unset 0 is KhongChon.
 */
namespace DoctorServer.Models.Utility
{
    public enum VisitStatus
    {
        Planned = -1,
        Arrived = 0,
        InProgress = 1,
        Finished = 2,
        Cancelled = 3

    }
    public enum VisitType
    {
        KhongChon = 0,
        KhamBenh = 1,
        DieuTri = 2,
        CanThiep=3
    }
}
