/*
 * Sync states from 1; an unset 0 matches none.
 */
namespace DoctorServer.Models.Utility
{
    public enum SubClinicalVisitSync
    {
        NotSync = 1,
        Waiting = 2,
        Sync = 3
    }
}
