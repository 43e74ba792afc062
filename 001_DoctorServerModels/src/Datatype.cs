using System;

namespace DoctorServer.Models
{
    /// <summary>
    /// No member is 0. Age stands apart at 99, leaving 12 to 98 unused.
    /// </summary>
    public enum DataType
    {
        Number = 1 ,
        Range = 2,
        MoreLess = 3,
        Boolean = 4,
        String = 5,
        Time = 6,
        Date = 7,
        DateTime = 8,
        SingleChoice = 9,
        MultipleChoice = 10,
        PositiveNegative = 11,
        Age = 99

    }
}
