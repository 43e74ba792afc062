/*
 * Flattens a CommonInfo into a response, copying each field one to one.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class CommonInfoReturn
    {
        public string Id { get; set; }
        public string Idx { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Source { get; set; }
        public bool IsDelete { get; set; }
        public string DefaultField { get; set; }
        public DataType? DataType { get; set; }
        public List<ControlSource> DataSource { get; set; }
        /// <summary>
        /// Copies every field from commonInfo, and only Id changes form, turned into a string by
        /// ToString. A null commonInfo throws NullReferenceException on the first access, and
        /// DataSource receives whatever list the source property returns, without building a new
        /// one.
        /// </summary>
        public CommonInfoReturn(CommonInfo commonInfo)
        {
            Id = commonInfo.Id.ToString();
            Idx = commonInfo.Idx;
            Name = commonInfo.Name;
            Title = commonInfo.Title;
            Description = commonInfo.Description;
            Source = commonInfo.Source;
            IsDelete = commonInfo.IsDelete;
            DefaultField = commonInfo.DefaultField;
            DataType = commonInfo.DataType;
            DataSource = commonInfo.DataSource;
        }
    }
}
