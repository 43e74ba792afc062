/*
 * Declares the storage contract for sub-clinical order groups, keyed by MongoDB ObjectId. The
 * insert, update and delete methods report success as a bool rather than returning the stored
 * item.
 */
using DoctorServer.Models;
using DoctorServer.Models.Request;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface ISubClinicalOrderGroupRepository
    {
        bool InsertSubClinicalOrderGroup(SubClinicalOrderGroup orderGroup);
        bool UpdateSubClinicalOrderGroup(SubClinicalOrderGroup orderGroup);
        bool DeleteSubClinicalOrderGroup(ObjectId id);
        SubClinicalOrderGroup GetSubClinicalOrderGroup(ObjectId id);
        /// <summary>
        /// Pages with skip and take. Because total is an out parameter, the implementation must
        /// assign it before returning, even when nothing matches.
        /// </summary>
        List<SubClinicalOrderGroup> GetSubClinicalOrderGroups(ObjectId groupId, ObjectId curUserId, int skip, int take, out int total);
        public List<SubClinicalOrderGroup> SearchSubClinicalOrderGroup(SubClinicalOrderGroupFilter searchFilter, int score,out int total);
    }
}
