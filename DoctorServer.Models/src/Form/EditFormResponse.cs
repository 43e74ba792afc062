/*
 * Groups one form for editing: its DPFormUpdateResponse header, the element responses split into
 * FormElms and FormRecentElms, and the formula details.
 */
using DoctorServer.Models.Response;
using System.Collections.Generic;

namespace DoctorServer.Models.Form
{
    public class EditFormResponse
    {
        public DPFormUpdateResponse Form
        {
            get;
            set;
        }

        public List<FormElementResponse> FormElms { get; set; }

        public List<FormElementResponse> FormRecentElms { get; set; }
        public List<FormulaDetailResponse> FormulaDetailResponses { get; set; }
    }
}
