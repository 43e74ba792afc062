/*
 * Describes past visits for listing. Each entry carries patient, doctor and group ids, and the
 * visit type and status as ints with text forms. It also holds dates, clinical notes, diagnoses
 * both as a list and as strings, and tracking notes. ListVisitHistoryResponse pairs a list of
 * entries with ItemCount.
 */
using DoctorServer.Models.Utility;
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class VisitHistoryReponse
    {
        /// <summary>
        /// Stt and Sttsearchresult are two separate int ordinals, and both default to 0.
        /// </summary>
        public int Stt { get; set; }
        public int Sttsearchresult { get; set; }
        public string Id { get; set; }
        public string PatientId { get; set; }
        public string CreatorId { get; set; }
        public string DoctorId { get; set; }
        public string DoctorName { get; set; }
        public DateTime? DOB { get; set; }
        public int VisitType { get; set; }
        public string VisitTypeText { get; set; }
        public string VisitReason { get; set; }
        public DateTime VisitDate { get; set; }
        public string VisitDateString { get; set; }
        public DateTime VisitEndDate { get; set; }
        public string ClinicalInfomation { get; set; }
        public string DiseasesString { get; set; }
        public string DoctorGroupName { get; set; }
        public string DoctorGroupId { get; set; }
        /// <summary>
        /// Diseases holds structured entries, while DiseasesString and DiseaseTexts hold text, so
        /// each is set on its own.
        /// </summary>
        public List<DiseaseReturn> Diseases { get; set; }
        public string DiseaseTexts { get; set; }
        public int Status { get; set; }
        public string StatusText { get; set; }

        public List<MasterNoteResponse> Notes { get; set; } // Ghi chú sổ theo dõi
        public int TotalNotes { get; set; } // Tổng ghi chú sổ theo dõi
    }

    [Serializable]
    public class ListVisitHistoryResponse
    {
        public List<VisitHistoryReponse> Source { get; set; }
        public int ItemCount { get; set; }
    }
}
