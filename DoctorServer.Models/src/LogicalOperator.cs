/*
 * How conditions combine; an unset 0 matches neither AND nor OR.
 */
namespace DoctorServer.Models
{
    public enum LogicalOperator
    {
        AND = 1,
        OR = 2
    }
}
