/*
 * Edits the image, PDF, document and disease lists embedded in a stored visit. Each method loads
 * the visit with GetVisit, changes the list in memory, then writes the whole list back with one
 * Set update filtered by the visit id. After the write, the patient's treatment modified date is
 * refreshed and a visit log entry is saved. Some methods log only when the visit has a DoctorId,
 * and SaveDisease also skips repeat entries inside a time window. Except for EditImage's
 * empty-username check, the methods return true whenever no exception escapes, even when the visit
 * or the item was not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using MongoDB.Bson;
using log4net;
using DoctorServer.Models;
using DoctorServer.Controllers.Interface;
using Microsoft.Extensions.Options;

using DoctorServer.Utilities;

namespace DoctorServer.Controllers.Repository
{
    public partial class VisitRepository : IVisitRepository
    {
        /// <summary>
        /// fileName is reset to empty first, so the caller gets empty when the visit, its
        /// PdfDocuments list or the PDF id is missing, and gets the removed entry's PdfURL
        /// otherwise.
        /// </summary>
        public bool RemovePdf(ObjectId visitId, ObjectId pdfId, ref string fileName, ObjectId modifyBy)
        {
            fileName = string.Empty;
            try
            {
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    if (visit.PdfDocuments != null)
                    {
                        // Only the first entry with a matching Id is removed, so if an id appears
                        // twice, one copy stays in the list.
                        VisitPdf pdf = (visit.PdfDocuments.FirstOrDefault(t => t.Id == pdfId));
                        if (pdf != null)
                        {
                            fileName = pdf.PdfURL;
                            visit.PdfDocuments.Remove(pdf);
                        }
                    }
                    // The update replaces the entire PdfDocuments array with the local copy. It
                    // runs even when nothing was removed, which rewrites the same list (or null,
                    // if the field was null).
                    var update = Builders<Visit>.Update
                                                .Combine()
                                                .Set(t => t.PdfDocuments, visit.PdfDocuments);

                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    // This runs only after the visit write succeeds, using the PatientId read from
                    // the loaded visit.
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, modifyBy, (LogEnum.DELETE_PDF).getDescription(), "", LogEnum.DELETE_PDF);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// This follows the same load, remove and write-back flow as RemovePdf, but it reports no
        /// file name and logs conditionally.
        /// </summary>
        public bool RemoveDocument(ObjectId visitId, ObjectId documentId, ObjectId modifyBy)
        {
            try
            {
                 Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    if (visit.Documents != null)
                    {

                        VisitDocument document = (visit.Documents.FirstOrDefault(t => t.Id == documentId));
                        if (document != null)
                        {
                            visit.Documents.Remove(document);
                        }
                    }


                    var update = Builders<Visit>.Update
                                                .Combine()
                                                .Set(t => t.Documents, visit.Documents);

                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    // The log entry is written only when DoctorId is not ObjectId.Empty. The
                    // removal itself is saved either way.
                    if (visit.DoctorId != ObjectId.Empty)
                    {
                        SaveLogVisit(visit, modifyBy, (LogEnum.DELETE_DOCUMENT).getDescription(), "", LogEnum.DELETE_DOCUMENT);
                    }
                    
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// modifyBy serves only as a guard here. userId is what gets stored as the image's modifier
        /// and passed as the log's user.
        /// </summary>
        public bool EditImage(ObjectId visitId, ObjectId imageId, int privacy, string title, string comment, bool isKeyImage, ObjectId userId,
            string modifyBy)
        {            
            try
            {
                // An empty or null modifyBy stops the edit before any read or write. It is
                // recorded in the log4net error log with the visit id, and the method returns
                // false.
                if (string.IsNullOrEmpty(modifyBy))
                {
                    log4net.ILog logger = log4net.LogManager.GetLogger(typeof(VisitRepository));
                    logger.Error("Empty Username VisitId " + visitId.ToString());
                    return false;
                }
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    if (visit.Images != null)
                    {
                        VisitImage image = (visit.Images.FirstOrDefault(t => t.Id == imageId));
                        if (image != null)
                        {
                            // IndexOf finds the same object FirstOrDefault returned, so the
                            // assignments below change that list element, which is then saved with
                            // the list.
                            int imageIndex = visit.Images.IndexOf(image);
                            visit.Images[imageIndex].Title = title;
                            visit.Images[imageIndex].Comment = comment;
                            visit.Images[imageIndex].PrivacyPolicy = (PrivacyPolicy)privacy;
                            visit.Images[imageIndex].ModifierId = userId;
                            // The timestamp uses local server time from DateTime.Now.
                            visit.Images[imageIndex].ModifiedDate = System.DateTime.Now;
                            visit.Images[imageIndex].IsKeyImage = isKeyImage;
                        }
                    }
                    // The whole Images list is written back even when imageId matched nothing. In
                    // that case, the unchanged list is saved and the edit is still logged.
                    var update = Builders<Visit>.Update
                                                .Combine()
                                                .Set(t => t.Images, visit.Images);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);

                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, userId, (LogEnum.ADD_OR_EDIT_IMAGE).getDescription(), "", LogEnum.ADD_OR_EDIT_IMAGE);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }
        

        /// <summary>
        /// This uses the same flow as EditImage but without the username check. It updates privacy,
        /// modifier, modified time, comment and the key-document flag, and leaves any title
        /// untouched.
        /// </summary>
        public bool EditPdf(ObjectId visitId, ObjectId pdfId, int privacy, ObjectId userId, string modifyBy, string comment, bool isKeyDoc)
        {
            try
            {
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    if (visit.PdfDocuments != null)
                    {
                        VisitPdf pdf = (visit.PdfDocuments.FirstOrDefault(t => t.Id == pdfId));
                        if (pdf != null)
                        {
                            int pdfIndex = visit.PdfDocuments.IndexOf(pdf);
                            visit.PdfDocuments[pdfIndex].PrivacyPolicy = (PrivacyPolicy)privacy;
                            visit.PdfDocuments[pdfIndex].ModifierId = userId;
                            visit.PdfDocuments[pdfIndex].ModifiedDate = System.DateTime.Now;
                            visit.PdfDocuments[pdfIndex].Comment = comment;
                            visit.PdfDocuments[pdfIndex].IsKeyDocument = isKeyDoc;

                        }
                    }

                    
                    // The full PdfDocuments list is replaced with the local copy, so a missing
                    // pdfId still results in a write and an ADD_OR_EDIT_PDF log entry.
                    var update = Builders<Visit>.Update
                                                .Combine()
                                                .Set(t => t.PdfDocuments, visit.PdfDocuments);
                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    SaveLogVisit(visit, userId, (LogEnum.ADD_OR_EDIT_PDF).getDescription(), "", LogEnum.ADD_OR_EDIT_PDF);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// This appends a new DiseaseView every time it is called, with no check for an existing
        /// entry, so saving the same diseaseId twice stores two entries.
        /// </summary>
        public bool SaveDisease(ObjectId visitId, ObjectId diseaseId, string name, ObjectId modifyBy)
        {
            try
            {
                Visit visit = GetVisit(visitId);
                if (visit != null)
                {
                    if (visit.Diseases == null)
                    {
                        // A null list is replaced with an empty one so the Add below works, and
                        // the Set then stores a real array instead of null.
                        visit.Diseases = new List<DiseaseView>();
                    }

                    // Only the code is taken from the Diseases collection. The name always comes
                    // from the caller, and an unknown diseaseId is stored with an empty code.
                    Disease disease = _context.Diseases.AsQueryable().Where(t => t.Id == diseaseId).FirstOrDefault();

                    string code = string.Empty;
                    if (disease != null)
                    {
                        code = disease.Code;
                    }

                    visit.Diseases.Add(new DiseaseView { Name = name, Id = diseaseId, Code = code });

                    var update = Builders<Visit>.Update
                                                .Combine()
                                                .Set(t => t.Diseases, visit.Diseases);

                    _context.Visits.UpdateOne(t => t.Id == visitId, update);
                    _treatmentPatientGroupRepository.UpdateTreatmentModifiedDate(visit.PatientId);
                    if (visit.DoctorId != ObjectId.Empty)
                    {
                        string content = LogEnum.ADD_EDIT_DISEASE.getDescription();
                        // The window reaches back Constants.LogExtenTime minutes from now. Only
                        // log entries modified after this moment count as recent.
                        DateTime lastTime = DateTime.Now.AddMinutes(-Constants.LogExtenTime);
                        // Logs only if this user has no ADD_EDIT_DISEASE entry for this visit newer
                        // than an hour. With an entry at 10:00, a second save at 10:30 is not
                        // logged, but one at 11:01 is.
                        if (_context.VisitLogs.AsQueryable().Where(t => t.ModifiedDate > lastTime
                            && t.UserId == modifyBy && t.Content.Equals(content)
                            && t.ReferId == visitId).FirstOrDefault() == null)
                        {
                            SaveLogVisit(visit, modifyBy, (LogEnum.ADD_EDIT_DISEASE).getDescription(), "", LogEnum.ADD_EDIT_DISEASE);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }


    }
}
