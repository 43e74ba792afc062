/*
 * Serializable code entry with its code, description and type as strings.
 */
using System;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class LOINCCodeResponse
    {
        public string Code { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }
    }
}
