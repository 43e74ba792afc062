/*
 * Describes one element placed on a form page: its ids, observation type, view, edit type, value
 * held in several typed slots, numeric limits, position and size. The FormElement constructor
 * copies layout and metadata only, so every Value field stays unset until setters fill it
 * afterwards.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class FormElementResponse
    {
        public string Id { get; set; }

        public string FormId { get; set; }

        public string Code { get; set; }

        public ObservationTypeEmbeded ObservationType { get; set; }

        public string ViewId { get; set; }

        public string ViewType { get; set; }

        public int EditType { get; set; }

        /// <summary>
        /// Value is untyped, and the typed Value fields beside it are separate properties that
        /// nothing here keeps consistent.
        /// </summary>
        public object Value { get; set; }

        public string ValueString { get; set; }

        public bool? ValueBoolean { get; set; }

        /// <summary>
        /// ValueInteger is a float?, so it keeps fractional numbers such as 36.5.
        /// </summary>
        public float? ValueInteger { get; set; }

        public DateTime? ValueTime { get; set; }

        public DateTime? ValueDateTime { get; set; }

        public List<string> ValueSelections { get; set; }

        public FormatStyle FormatStyle { get; set; }

        public float? MaxNumberValue { get; set; }

        public float? MinNumberValue { get; set; }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public string PageId { get; set; }

        public int PageIndex { get; set; }

        public int YIndex { get; set; }

        public bool IsRequired { get; set; }

        public FormElementResponse()
        {
        }

        /// <summary>
        /// EditType is cast from its enum to the int value, and Id and FormId become strings. A
        /// null formElement throws on the first access.
        /// </summary>
        public FormElementResponse(FormElement formElement)
        {
            FormId = formElement.FormId.ToString();
            Id = formElement.Id.ToString();
            Code = formElement.Code;
            ObservationType = formElement.ObservationType;
            ViewId = formElement.ViewId;
            ViewType = formElement.ViewType;
            EditType = (int)formElement.EditType;
            FormatStyle = formElement.FormatStyle;
            Left = formElement.Left;
            Top = formElement.Top;
            Width = formElement.Width;
            Height = formElement.Height;
            PageId = formElement.PageId;
            PageIndex = formElement.PageIndex;
            MaxNumberValue = formElement.MaxNumberValue;
            MinNumberValue = formElement.MinNumberValue;
            YIndex = formElement.YIndex;
            IsRequired = formElement.IsRequired;
        }
    }
}
