/*
 * When subclinical results are sent, numbered 1 and 2; 0 matches neither.
 */
namespace DoctorServer.Models.Utility
{
    public enum SubClinicalSendType
    {
        AfterUpdate = 1,
        ClickPrintOrChangeStatus = 2
    }
}
