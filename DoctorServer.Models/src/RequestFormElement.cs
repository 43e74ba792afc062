using DoctorServer.Models.Utility;

namespace DoctorServer.Models
{
    public class RequestFormElement
    {
        /// <summary>
        /// Id and OId are plain strings, and nothing here parses either as an ObjectId.
        /// </summary>
        public string Id { get; set; }
        public string OId { get; set; }
        public string viewId { get; set; } // et view (notable etc ...)
        public int editType { get; set; } //0: normal, 1: web view, 2: popup view, 3:href, 4: phone call
        public string viewType { get; set; } //FormView
    }
}
