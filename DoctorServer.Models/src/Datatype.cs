using System;

namespace DoctorServer.Models
{
    /// <summary>
    /// No member is 0. Age stands apart at 99, leaving 13 to 98 unused. ContinuousNumber is a
    /// number read only against the type's ExtraRanges, unlike Number.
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
        ContinuousNumber = 12,
        Age = 99

    }
}
