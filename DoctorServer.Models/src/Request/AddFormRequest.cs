/*
 * Request shapes for saving and loading forms that are laid out on pages. AddFormRequest and
 * AddFormRequest2 carry a form's metadata with its pages, formulas and common-info blocks. The
 * first also carries canvas images, while the second sends panels and elements as single strings.
 * The element, common-info, canvas, image, formula and text requests all inherit
 * FormObjectRequest, so each one carries its own position, size and page placement. GetFormRequest
 * selects the data to fetch by form, visit, record, schedule and patient ids. No type here has
 * validation attributes, so missing fields arrive as null or zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class AddFormRequest
    {
        public string id { get; set; }
        public string desc { get; set; }
        public string formScope { get; set; }
        public string name { get; set; }
        public string modality { get; set; }
        public string ros { get; set; }
        public string rosCategory { get; set; }
        public string groupId { get; set; }

        public List<PageForm> pages { get; set; }
        public List<FormFormulaRequest> formulas { get; set; }
        public List<CommonInfoFormRequest> commonInfos { get; set; }
        public List<CanvasRequest> canvasImages { get; set; }
    }
    /// <summary>
    /// Panels and Elements are plain strings rather than lists, so this model does not parse
    /// whatever they hold.
    /// </summary>
    public class AddFormRequest2
    {
        public string id { get; set; }
        public string desc { get; set; }

        public string name { get; set; }
        public string Panels { get; set; }
        public List<PageForm> pages { get; set; }
        public List<FormFormulaRequest> formulas { get; set; }
        public List<CommonInfoFormRequest> commonInfos { get; set; }

        public string Elements { get; set; }
    }


    public class GetFormRequest
    {
        public string FormId { get; set; }
        public string VisitId { get; set; }
        public string RecordId { get; set; }
        public string ScheduleId { get; set; }
        public string PatientId { get; set; }
    } 
    
    public class FormElementRequest : FormObjectRequest
    {
        public string id { get; set; }
        public string formId { get; set; }
        public string code { get; set; }
        public ObservationTypeEmbeded observationType { get; set; }
        
        public string viewId { get; set; }
        public string viewType { get; set; }
        /// <summary>
        /// editType is a non-nullable Int32, so an omitted value reads as 0.
        /// </summary>
        public Int32 editType { get; set; }
        /// <summary>
        /// Both limits are nullable, so a bound that is not sent stays null instead of becoming 0.
        /// </summary>
        public float? maxNumberValue { get; set; }
        public float? minNumberValue { get; set; }
        public bool isRequired { get; set; }
        public FormatStyle formatStyle { get; set; }
    }

    public class CommonInfoFormRequest : FormObjectRequest
    {
        public string Id { get; set; }
        public string Idx { get; set; }
        public string Name { get; set; }
        public string Source { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
        public bool IsDelete { get; set; }
        public string ViewId { get; set; }
        public string DefaultField { get; set; }
        public string ReferId { get; set; }
        /// <summary>
        /// DataType is nullable here, so a block can be sent without one.
        /// </summary>
        public DataType? DataType { get; set; }
        public FormatStyle formatStyle { get; set; }

    } 
    
    public class CanvasRequest : FormObjectRequest
    {
        public string Id { get; set; }
        public string _ids { get; set; }
        public string Url { get; set; }
        public string Name { get; set; }
        public string ViewId { get; set; }
        /// <summary>
        /// Defaults to true, so the value stays true unless the payload sets it to false.
        /// </summary>
        public bool IsDeleted { get; set; } = true;
    }
    
    public class ImageRequest : FormObjectRequest
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string ViewId { get; set; }
    }
    
    public class FormFormulaRequest : FormObjectRequest
    {
        public string FormulaId { get; set; }
        public string Name { get; set; }
        public string ViewId { get; set; }
        public FormatStyle formatStyle { get; set; }
    } 
    public class TextRequest : FormObjectRequest
    {
        public string Value { get; set; }
        public string ViewId { get; set; }
        public FormatStyle formatStyle { get; set; }
    }


    /// <summary>
    /// Base for every placed form object. It holds left, top, width and height as floats, the page
    /// by both id and index, and an isDirty flag. The floats and pageIndex read as 0 when omitted.
    /// </summary>
    public class FormObjectRequest
    {
        public float left { get; set; }
        public float top { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public string pageId { get; set; }
        public int pageIndex { get; set; }
        public bool isDirty { get; set; }
    }
}
