/*
 * Declares FormElement lookups by id or within a form, an IsValidInput check on an element and
 * form id pair, and a bulk update driven by an ObservationType.
 */
using System.Collections.Generic;
using DoctorServer.Models;
using MongoDB.Bson;
using MongoDB.Driver;

namespace DoctorServer.Controllers.Interface
{
    public interface IFormElementRepository
    {
        List<FormElement> GetFormElementsById(ObjectId objectId);

        FormElement GetById(ObjectId objectId);

        FormElement GetByIdAndFormId(ObjectId objectId,ObjectId formId);
        bool IsValidInput(ObjectId objectId, ObjectId formId);

        bool UpdateAllOTCodeInFormElementByObservationType(ObservationType observationType);
    }
}
