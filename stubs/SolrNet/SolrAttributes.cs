// Stand-in for the SolrNet library (not served here): only the two mapping attributes that
// VisitSolr carries. They record the Solr field name and do nothing else.
using System;

namespace SolrNet.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SolrFieldAttribute : Attribute
    {
        public SolrFieldAttribute(string fieldName) { FieldName = fieldName; }
        public string FieldName { get; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SolrUniqueKeyAttribute : SolrFieldAttribute
    {
        public SolrUniqueKeyAttribute(string fieldName) : base(fieldName) { }
    }
}
