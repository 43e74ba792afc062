/*
 * Kinds of form element, numbered 1 to 13 without gaps, so an unset 0 matches no member.
 */
using System;

namespace DoctorServer.Models
{
    public enum ElementTypeType
    {
        ShortAnswer = 1,
        Paragragh = 2,
        MultipleChoice = 3,
        Checkboxes = 4,
        Dropdown = 5,
        HierachyDropdown = 6,
        Date = 7,
        Time = 8,
        LinearScale = 9,
        MultipleChoiceGrid = 10,
        TickboxGrid = 11,
        Number = 12,
        DateTime = 13
    }
}
