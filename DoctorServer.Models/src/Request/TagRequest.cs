/*
 * Holds a visit's tag list and TakeSkipRequest, the Take and Skip pair that SearchRequest
 * inherits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{

    [Serializable()]
    public class TagRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        public List<string> Tags { get; set; }
    }

    public class TakeSkipRequest
    {
        /// <summary>
        /// Take and Skip are non-nullable ints, so an omitted value binds to 0.
        /// </summary>
        [Required(ErrorMessage = "Take is required")]
        public int Take { get; set; }
        [Required(ErrorMessage = "Skip is required")]
        public int Skip { get; set; }
    }
}
