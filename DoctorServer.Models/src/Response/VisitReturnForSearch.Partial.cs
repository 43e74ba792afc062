/*
 * Extends VisitReturn with a list of subclinical conclusions and a single ConclusionCDHA string.
 * It also adds master notes, a HIS link, and tags held as one string.
 */
using System;
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    [Serializable]
    public class VisitReturnForSearch: VisitReturn
    {
        public List<string> SubclinicalConclusions { get; set; }
        public string ConclusionCDHA { get; set; }
        public string MasterNotes { get; set; }
        public string LinkToHis { get; set; }
        public string Tags { get; set; }
    }
}
