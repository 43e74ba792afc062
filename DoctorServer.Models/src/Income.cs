/*
 * Income bands rising from 1, so numeric order follows band order.
 */
namespace DoctorServer.Models
{
    public enum Income
    {
        Low = 1,
        Middle = 2,
        High = 3,
        VeryHigh = 4
    }
}
