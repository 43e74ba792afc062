/*
 * Stored condition that compares a named parameter against a value with an Operator, plus the
 * LogicalOperator that joins it to its neighbours. CriteriaExtension turns both enums into text:
 * word labels for display and symbol forms such as >= or && for building an expression. Every
 * switch returns an empty string for values it does not list.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class Criteria : MongoObject
    {
        public Operator Operator { get; set; }
        public LogicalOperator LogicalOperator { get; set; }
        public string Parameter { get; set; }
        /// <summary>
        /// Non-nullable here, unlike DataType in CommonInfoEmbeded.
        /// </summary>
        public DataType DataType { get; set; }
        public string ParameterSource { get; set; }
        public string ParameterValue { get; set; }
    }

    public static class CriteriaExtension
    {
        /// <summary>
        /// Maps each listed Operator to an English label; GreaterAEqual becomes "Greater And Equal"
        /// and LessAEqual becomes "Less And Equal".
        /// </summary>
        public static string OperatorToLabelString(this Operator cat)
        {
            switch (cat)
            {
                case Operator.Equal:
                    return "Equal";
                case Operator.Greater:
                    return "Greater";
                case Operator.GreaterAEqual:
                    return "Greater And Equal";
                case Operator.Less:
                    return "Less";
                case Operator.LessAEqual:
                    return "Less And Equal";
                case Operator.Contain:
                    return "Contain";
                case Operator.NotEqual:
                    return "Not Equal";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps each Operator to its comparison symbol, for example Greater to "&gt;" and NotEqual
        /// to "!=". Contain has no symbol and returns the word "Contain", the same text as its
        /// label.
        /// </summary>
        public static string OperatorWithMath(this Operator cat)
        {
            switch (cat)
            {
                case Operator.Equal:
                    return "==";
                case Operator.Greater:
                    return ">";
                case Operator.GreaterAEqual:
                    return ">=";
                case Operator.Less:
                    return "<";
                case Operator.LessAEqual:
                    return "<=";
                case Operator.Contain:
                    return "Contain";
                case Operator.NotEqual:
                    return "!=";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Word label for AND or OR; each label matches its enum name.
        /// </summary>
        public static string LogicalOperatorToLabelString(this LogicalOperator cat)
        {
            switch (cat)
            {
                case LogicalOperator.AND:
                    return "AND";
                case LogicalOperator.OR:
                    return "OR";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Symbol form of a logical operator, for joining criteria in an expression. Unlisted values
        /// return an empty string.
        /// </summary>
        public static string LogicalOperatorWithMath(this LogicalOperator cat)
        {
            switch (cat)
            {
                case LogicalOperator.AND:
                    return "&&";
                case LogicalOperator.OR:
                    return "||";
                default:
                    return "";
            }
        }
    }
}
