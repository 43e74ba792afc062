/*
 * Names a visit and a room by the room's id and name, and all three strings are Required, so none
 * may be null or empty.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable()]
    public class UpdateVisitRoomRequest
    {
        [Required(ErrorMessage = "VisitId không được để trống!")]
        public string VisitId { get; set; }
        [Required(ErrorMessage = "RoomId khám không được để trống!")]
        public string RoomId { get; set; }
        [Required(ErrorMessage = "RoomName khám không được để trống!")]
        public string RoomName { get; set; }
    }
}
