/*
 * Describes one formula by its string Id, Name, Script text and ObservationTypeId, plus a list of
 * FormulaVariable entries; no member has a default, so Variables stays null until assigned.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Form
{
    public class FormulaDetailResponse
    {
        public string Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Script
        {
            get;
            set;
        }

        public string ObservationTypeId
        {
            get;
            set;
        }

        public List<FormulaVariable> Variables
        {
            get;
            set;
        }
    }
}
