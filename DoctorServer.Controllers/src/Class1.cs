/*
 * Declares an empty class whose parameterless constructor does nothing.
 */
using MongoDB.Driver.Linq;

namespace DoctorServer.Controllers
{
    public class Class1
    {


        public Class1()
        {
           
        }

    }
}
