/*
 * Carries an uploaded file bound as an ASP.NET Core IFormFile, with its target GroupId and an
 * IsAddAnyway flag that defaults to false.
 */
using Microsoft.AspNetCore.Http;

namespace DoctorServer.Models.Form
{
    public class ImportForm
    {
        public string GroupId
        {
            get;
            set;
        }

        public bool IsAddAnyway
        {
            get;
            set;
        }

        public IFormFile File
        {
            get;
            set;
        }
    }
}
