/*
 * One master note tied to a visit, with the writing doctor, the reason, the content, a log date
 * and a CanEdit flag for the caller.
 */
using System;

namespace DoctorServer.Models.Response
{
    public class MasterNoteResponse
    {
        public string Id { get; set; }

        public string VisitId { get; set; }

        public DateTime VisitDate { get; set; }

        public string Reason { get; set; }

        public string DoctorId { get; set; }

        public string DoctorName { get; set; }

        public string Content { get; set; }

        public DateTime DateLog { get; set; }

        public bool CanEdit { get; set; }
}
}
