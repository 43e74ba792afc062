
/*
 * Extends FormElementResponse with a visit id and a visit date, both strings.
 */
namespace DoctorServer.Models.Response
{
    public class FormElementRecentResponse : FormElementResponse
    {
        public string VisitId { get; set; }

        public string VisitDate { get; set; }

        /// <summary>
        /// Starts VisitId and VisitDate as empty strings rather than null.
        /// </summary>
        public FormElementRecentResponse(FormElement formElement) : base(formElement)
        {
            VisitId = "";
            VisitDate = "";
        }

        public FormElementRecentResponse() { }
    }
}
