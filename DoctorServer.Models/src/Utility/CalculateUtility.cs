/*
 * An empty class whose only member is a constructor that does nothing.
 */
namespace DoctorServer.Models.Utility
{
    public class CalculateUtility
    {
        public CalculateUtility()
        {

        }
    }
}
