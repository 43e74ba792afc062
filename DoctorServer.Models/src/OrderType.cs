/*
 * Kinds of order numbered 1 to 4; an unset 0 matches none.
 */
namespace DoctorServer.Models
{
    public enum OrderType
    {
        PrescriptionOrder = 1,
        PacsOrder = 2,
        LisOrder = 3,
        OtherOrder = 4
    }
}
