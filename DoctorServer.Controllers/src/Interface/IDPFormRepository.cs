/*
 * Declares the contract for DPForm records, their FormElement children and Formula records, all
 * keyed by ObjectId. List queries take a search string and page either with page and pageSize or
 * with skip and take. Where an out parameter is declared, they also return a total.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;

namespace DoctorServer.Controllers.Interface
{
    public interface IDPFormRepository
    {
        List<DPForm> GetListDPFormByIds(List<ObjectId> ids);

        List<DPForm> GetListDPForm(string search, ObjectId groupId, ObjectId userId, int pageSize, int page, out long total);

        List<DPForm> GetListDPFormForGroup(string search, ObjectId groupId, int pageSize, int page, out long total);

        List<DPForm> GetListEditableDPForm(string search, ObjectId groupId, ObjectId userId, int pageSize, int page, out long total);

        List<DPForm> GetListByROSCate(ObjectId userId, ObjectId RosCateId, int? type, ObjectId groupId, int skip, int take);

        DPForm GetById(ObjectId id);

        /// <summary>
        /// Save and update take the form together with its element list. A one-argument UpdateForm
        /// overload takes the form alone.
        /// </summary>
        bool SaveForm(DPForm dpForm, List<FormElement> lst);

        bool UpdateForm(DPForm dpForm, List<FormElement> lst);

        bool UpdateForm(DPForm dpForm);

        List<DPForm> GetAllForms();

        bool UpdateFormName(DPForm dpForm);

        bool UsedForm(DPForm dpForm);

        DPForm GetForm(ObjectId objectId);

        bool DeleteForm(DPForm dpForm);

        /// <summary>
        /// Both formula writes return an ObjectId rather than a bool.
        /// </summary>
        ObjectId SaveFormula(Formula formula);

        ObjectId AddFormula(Formula formula);

        Formula GetFormulaById(ObjectId objectId);

        List<Formula> GetFormulaByIds(List<ObjectId> ids);
    }
}
