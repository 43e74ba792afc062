/*
 * Province lookup entry with a name, full name, prefix, code and an integer Index.
 */
using System;

namespace DoctorServer.Models
{
    public class Province : MongoObject
    {
        public string Name { get; set; } // Bình Dương
        public string Fullname { get; set; } // Tỉnh Bình Dương
        public string Prefix { get; set; } // Tỉnh
        public string Code { get; set; }
        public int Index { get; set; }
    }

}
