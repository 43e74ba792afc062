/*
 * UserInfoRequest holds a user's profile fields with a non-nullable DOB and a Sex enum, and
 * DoctorRequest derives from it and adds only MsaId.
 */
using System;
using Microsoft.AspNetCore.Http;
using DoctorServer.Models.Utility;
using System.ComponentModel.DataAnnotations;

namespace DoctorServer.Models.Request
{
    public class UserInfoRequest
    {
        public string FullName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// DOB is non-nullable, so an omitted date binds to default(DateTime).
        /// </summary>
        public DateTime DOB { get; set; }

        public Sex Sex { get; set; }
        public string DoctorRankId { get; set; }
        public string DoctorRank { get; set; }
        public string RoomId { get; set; }
    }

    public class DoctorRequest : UserInfoRequest
    {
        public string MsaId { get; set; }
    }
}
