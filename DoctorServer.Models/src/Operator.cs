/*
 * Comparison operators numbered 1 to 7; an unset 0 matches none.
 */
namespace DoctorServer.Models
{
    public enum Operator
    {
        Equal = 1,
        Greater = 2,
        Less = 3,
        Contain = 4,
        LessAEqual = 5,
        GreaterAEqual = 6,
        NotEqual = 7
    }
}
