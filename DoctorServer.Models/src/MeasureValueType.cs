/*
 * Shares numbers 1 to 5 with the same-named DataType members, though listed out of order.
 */
using System;

namespace DoctorServer.Models
{
    public enum MeasureValueType
    {
        Number = 1,
        Boolean = 4,
        MoreLess = 3,
        String = 5,
        Range = 2
    }
}
