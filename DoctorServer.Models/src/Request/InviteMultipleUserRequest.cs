/*
 * Invites several users to one group at once, carrying them as UserReturn objects together with a
 * shared message and invite link.
 */
using DoctorServer.Models.Response;
using System.Collections.Generic;

namespace DoctorServer.Models.Request
{
    public class InviteMultipleUserRequest
    {
        public string GroupId { get; set; }
        public List<UserReturn> Users { get; set; }
        public string Message { get; set; }
        public string InviteLink { get; set; }
    }
}
