/*
 * Generic record of six lowercase-named string fields: id, value, name, title, description and a
 * default field.
 */
namespace DoctorServer.Models
{
    public  class RequestCommonInfo
    {
        public string id { get; set; }
        public string defaultField { get; set; } //Name, Code, FullName
        public string description { get; set; } //Name
        public string name { get; set; } //Name
        public string title { get; set; } //Name
        public string value { get; set; } //Value
    }
}
