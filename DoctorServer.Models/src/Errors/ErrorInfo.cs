/*
 * Pairs an integer error Code with a Message; the parameterless constructor leaves Code at 0 and
 * Message null.
 */
namespace DoctorServer.Models.Errors
{
    public class ErrorInfo
    {
        public int Code { get; set; }
        public string Message { get; set; }

        public ErrorInfo() { }

        public ErrorInfo(int code, string message)
        {
            Code = code;
            Message = message;
        }
    }
}
