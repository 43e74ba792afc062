/*
 * Comparison for an OT range property; Equal is 0, so unset reads as Equal.
 */
namespace DoctorServer.Models
{
    public enum OTRangePropertyOperator
    {
        Equal = 0,
        Between = 1,
        LittleThan = 2,
        GreaterThan = 3
    }
}
