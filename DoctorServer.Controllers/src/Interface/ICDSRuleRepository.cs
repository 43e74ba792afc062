/*
 * Declares storage and use of CDS rules: a filtered, paged listing that reports the full match
 * count through total, add, edit and delete by ObjectId, picking rules for a patient, visit and
 * user with a DynamicExpresso Interpreter, and turning used rules into one message string.
 */
using DoctorServer.Models;
using DynamicExpresso;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public  interface ICDSRuleRepository
    {
        CDSRule GetById(ObjectId id);
        List<CDSRule> GetListByIds(List<ObjectId> ids);
        List<CDSRule> GetList(string name, int status, int skip, int take, out long total, ObjectId curUserId, ObjectId groupId, bool fromAdminPage);
        bool Add(CDSRule rule);
        bool Edit(CDSRule rule);
        bool Delete(ObjectId id);
        List<CDSRule> UseCDSRule(Patient patient, Visit visit, User user, Interpreter target);
        string CDSRule2Message(List<CDSRule> lstRuleUsed, List<CommonInfo> commonInfos);
        List<Group> GetGroupShare(List<ObjectId> ids);
        
    }
}
