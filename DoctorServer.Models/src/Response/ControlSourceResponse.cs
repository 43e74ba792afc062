/*
 * Serializable option item for a control's source, with text, id, a parent id and an image source.
 */
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class ControlSourceResponse
    {
        public string Text { get; set; }

        public string Id { get; set; }

        public string ParentId { get; set; }

        public string ImageSrc { get; set; }
    }
}
