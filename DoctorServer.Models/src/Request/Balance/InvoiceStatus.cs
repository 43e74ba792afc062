/*
 * Cancelled is -1 and Holding 0, so an unset invoice reads as Holding.
 */
namespace DoctorServer.Models.Request.Balance
{
    public enum InvoiceStatus
    {
        Cancelled = -1,
        Holding = 0,
        Paid = 1,
        Closed = 2
    }
}
