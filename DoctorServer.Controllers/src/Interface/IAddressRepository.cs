/*
 * Declares the storage contract for a three-level address hierarchy of provinces, districts and
 * wards. Each add returns the new record's ObjectId, each level can be looked up by its code
 * string or by ObjectId, and updates and deletes report success as a bool.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IAddressRepository
    {
        //add
        ObjectId AddProvince(String name, String fullname, String code);
        ObjectId AddDistrict(String Name, String code, ObjectId provinceId);
        /// <summary>
        /// The district is nullable, so a ward can be tied to a province without a district;
        /// GetWardsByProvince lists wards by province alone.
        /// </summary>
        ObjectId AddWard(String Name, String code, ObjectId provinceId, ObjectId? districtId);

        //update
        bool UpdateProvince(ObjectId id, String fullName, String Name, String code);
        bool UpdateDistrict(ObjectId id, String name, String code);
        bool UpdateWard(ObjectId id, String name, String code);

        //get
        List<Province> GetProvinces();
        List<District> GetDistricts(ObjectId provinceId);
        List<Ward> GetWards(ObjectId districtId);
        List<Ward> GetWardsByProvince(ObjectId provinceId);
        Province GetProvince(string code);
        District GetDistrict(string code);
        Ward GetWard(string code);
        Province GetProvince(ObjectId id);
        District GetDistrict(ObjectId id);
        Ward GetWard(ObjectId id);

        //delete
        bool DeleteProvince(ObjectId id);
        bool DeleteDistrict(ObjectId id);
        bool DeleteWard(ObjectId id);

    }
}
