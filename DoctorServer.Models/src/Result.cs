/*
 * Result carries a validity flag, a list of ErrorObject entries and optional payload data. Each
 * constructor sets only some of these, so callers must not assume Errors is non-null. ResultBase
 * is a separate, simpler shape with id, success and message.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models
{
    public class Result
    {
        public Result()
        {
            this.Errors = new List<ErrorObject>();
            this.IsValid = false;
        }

        /// <summary>
        /// Leaves Errors null, and so does the constructor that takes data.
        /// </summary>
        public Result(bool isValid)
        {
            this.IsValid = isValid;
        }

        public Result(string errorMessage)
        {
            this.IsValid = false;
            this.Errors = new List<ErrorObject>();
            this.Errors.Add(new ErrorObject(errorMessage));
        }
        public Result(bool isValid, object data)
        {
            this.IsValid = isValid;
            this.JsonData = data;
        }

        /// <summary>
        /// IsValid is not set and stays false; the same is true of the constructor below.
        /// </summary>
        public Result(ErrorObject error)
        {
            this.Errors = new List<ErrorObject>();
            this.Errors.Add(error);
        }

        /// <summary>
        /// A null errors argument makes AddRange throw ArgumentNullException.
        /// </summary>
        public Result(IEnumerable<ErrorObject> errors)
        {
            this.Errors = new List<ErrorObject>();
            this.Errors.AddRange(errors);
        }

        public bool IsValid { get; set; }
        public List<ErrorObject> Errors { get; set; }
        public object JsonData { get; set; }
        public string OrtherData { get; set; }
    }
    public class ErrorObject
    {
        public ErrorObject()
        {
        }
        public ErrorObject(string message)
        {
            this.ErrorMessage = message;
        }
        public String Key { get; set; }
        public Object ErrorMessage { get; set; }
        public int ErrorPosition { get; set; }
    }
    public class ResultBase
    {
        public string id { get; set; }
        public bool success { get; set; }
        public string message { get; set; }
    }
}
