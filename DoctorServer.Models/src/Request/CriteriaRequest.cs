/*
 * Describes one filter condition as a parameter, its value and integer operator and
 * logical-operator codes. CriteriaRequest also carries an Id, while CriteriaAddRequest has the
 * same fields but no Id.
 */
namespace DoctorServer.Models.Request
{
    public class CriteriaRequest
    {
        public string Id { get; set; }
        public int Operator { get; set; }
        public int LogicalOperator { get; set; }
        public string Parameter { get; set; }
        public string ParameterValue { get; set; }
    }

    public class CriteriaAddRequest
    {
        public int Operator { get; set; }
        public int LogicalOperator { get; set; }
        public string Parameter { get; set; }
        public string ParameterValue { get; set; }
    }
}
