/*
 * Describes one province with display names, Prefix, Code, FullNameUnsign and an int Index, keyed
 * by a string Id.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class ProvinceResponse
    {
        public string Id { get; set; }
        public string Fullname { get; set; }
        public string Name { get; set; }
        public string Prefix { get; set; }
        public string Code { get; set; }
        public int Index { get; set; }
        public string FullNameUnsign { get; set; }
    }
}
