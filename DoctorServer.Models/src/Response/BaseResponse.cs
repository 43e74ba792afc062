/*
 * Holds a response status: an integer code, a message and a name.
 */
using DoctorServer.Models;

namespace DoctorServer.Models.Response
{
    public class BaseResponse
    {
        public int code { get; set; }
        public string message { get; set; }
        public string name { get; set; }

        public BaseResponse(int code, string message)
        {
            this.code = code;
            this.message = message;
        }

        /// <summary>
        /// Leaves code at 0, and message and name null, until they are set.
        /// </summary>
        public BaseResponse()
        {
        }
    }

}
