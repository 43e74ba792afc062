/*
 * Progress of a clinical request; New is 0, so unset reads as New.
 */
namespace DoctorServer.Models.Request.Balance
{
    public enum ClinicalStatus
    {
        New = 0,
        Processing = 1,
        Processed = 2,
        Cancelled = 3
    }
}
