/*
 * Wraps results in a member named ret. ServiceResponse holds one BaseResponse built from a code
 * and a message, and ServiceResponseHIS holds a list of them. Each type keeps a shared Success
 * instance with code 0.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class ServiceResponse
    {
        /// <summary>
        /// Created once and returned to every caller that uses Success, so all of them get the same
        /// object.
        /// </summary>
        public static readonly ServiceResponse Success = new ServiceResponse(0, "Success");

        public BaseResponse ret { get; set; }

        public ServiceResponse(int code, string message)
        {
            this.ret = new BaseResponse(code, message);
        }
    }

    public class ServiceResponseHIS
    {
        public static readonly ServiceResponseHIS Success = new ServiceResponseHIS(0, "Success", "Success");

        public List<BaseResponse> ret { get; set; }

        /// <summary>
        /// Starts with an empty list, so callers can add entries without checking for null.
        /// </summary>
        public ServiceResponseHIS()
        {
            ret = new List<BaseResponse>();
        }

        public ServiceResponseHIS(int code, string message)
        {
            ret = new List<BaseResponse>()
            {
                new BaseResponse(code, message)
            };
        }

        public ServiceResponseHIS(int code, string message, string messageCode)
        {
            ret = new List<BaseResponse>()
            {
                new BaseResponse(code, message)
            };
        }

        /// <summary>
        /// Copies the given items into a new list; a null sequence makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public ServiceResponseHIS(IEnumerable<BaseResponse> responses)
        {
            this.ret = new List<BaseResponse>();
            this.ret.AddRange(responses);
        }
    }
}
