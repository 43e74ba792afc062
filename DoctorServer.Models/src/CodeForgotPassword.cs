/*
 * Stored code record for a forgotten password, tied to an email, with an expiry time and an active
 * flag.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace DoctorServer.Models
{
    public class CodeForgotPassword : MongoObject
    {
        public string Code { get; set; }
        public string Email { get; set; }
        public DateTime ExpiryDate { get; set; }
        public bool Active { get; set; }

    }
}
