/*
 * Result of evaluating a formula: an int state, an untyped result, content and an error position.
 */
namespace DoctorServer.Models.Response
{
    public class FormulaResultResponse
    {
        public int State { get; set; }

        public object Result { get; set; }

        public string Content { get; set; }

        public int ErrorPos { get; set; }
    }
}
