/*
 * Declares storage for visit master note images: saving one image and listing the images for a
 * patient.
 */
using DoctorServer.Models;
using MongoDB.Bson;
using System.Collections.Generic;

namespace DoctorServer.Controllers.Interface
{
    public interface IVisitMasterNoteImageRepository
    {
        bool SaveImage(VisitMasterNoteImage visitMasterNoteImage);
        List<VisitMasterNoteImage> GetImageByPatientId(ObjectId patientId);
    }
}
