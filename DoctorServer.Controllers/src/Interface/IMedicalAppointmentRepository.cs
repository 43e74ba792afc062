/*
 * Declares storage of MedicalAppointment records. It provides paged lists by user, or by group
 * with patient name, code and phone filters, plus AppointmentLog history and adding a visit to an
 * appointment.
 */
using MongoDB.Bson;
using System.Collections.Generic;
using DoctorServer.Models;

namespace DoctorServer.Controllers.Interface
{
    public interface IMedicalAppointmentRepository
    {
        bool InsertAppointment(MedicalAppointment item);

        bool UpdateAppointment(MedicalAppointment item);

        bool DeleteAppointment(MedicalAppointment item);

        /// <summary>
        /// Lists are paged by skip and take and report the total count through out count.
        /// </summary>
        List<MedicalAppointment> GetListByUser(ObjectId UserId, int skip, int take, out long count);

        List<MedicalAppointment> GetListByGroup(ObjectId GrouId, string patientName, string patientCode, string patientPhone,int skip, int take, out long count);

        MedicalAppointment GetById(ObjectId id);

        List<AppointmentLog> GetAppointmentLogById(ObjectId Id);

        bool AddVisitToAppointment(ObjectId visitId, ObjectId appoitmentId);
    }
}
