/*
 * RequestClass has no members. RequestCanvasElm holds id, view id, URL and name strings.
 */
namespace DoctorServer.Models
{
    public class RequestClass
    {
    }
    public class RequestCanvasElm
    {
        public string id { get; set; }
        public string viewId { get; set; }
        public string url { get; set; }
        public string name { get; set; }
    }
}
