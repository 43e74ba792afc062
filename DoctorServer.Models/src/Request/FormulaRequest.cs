/*
 * Describes a named formula for an observation type: a script and the variables it reads, each one
 * a FormulaVariableRequest.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class FormulaRequest
    {
        public List<FormulaVariableRequest> FormulaVariables { get; set; }
        public string Script { get; set; }
        public string Name { get; set; }
        public string ObservationTypeId { get; set; }
        public string Id { get; set; }
    }
    public class FormulaVariableRequest : FormulaVariable
    {
        public FormulaVariableRequest()
        {
        }
        /// <summary>
        /// Copies DataType, Name, SourceId and Type from an existing FormulaVariable. A null
        /// variable throws NullReferenceException.
        /// </summary>
        public FormulaVariableRequest(FormulaVariable variable)
        {
            this.DataType = variable.DataType;
            this.Name = variable.Name;
            this.SourceId = variable.SourceId;
            this.Type = variable.Type;
        }
    }
}
