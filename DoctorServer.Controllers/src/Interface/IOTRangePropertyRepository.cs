/*
 * Declares a single parameterless read that returns a list of OTRangeProperty.
 */
using DoctorServer.Models;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IOTRangePropertyRepository
    {
        List<OTRangeProperty> GetList();
    }
}
