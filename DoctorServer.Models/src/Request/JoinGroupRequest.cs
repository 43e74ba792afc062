/*
 * Group join payload. Model validation rejects it when code is missing; userid is optional, and
 * status is an int that defaults to 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    [Serializable]
    public class JoinGroupRequest
    {
        [Required(ErrorMessage = "invitationId không được để trống!")]
        public string code { get; set; }
        public string userid { get; set; }
        public int status { get; set; }
    }
}
