/*
 * Declares a static helper method that accepts a patient and a visit.
 */
using DoctorServer.Models;
using DynamicExpresso;

namespace DoctorServer.Utilities
{
    public class CDSRuleHelper
    {
        public static void UserCDSRule(Patient patient, Visit visit)
        {
        }
    }
}
