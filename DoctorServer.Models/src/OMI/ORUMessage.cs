/*
 * Holds a finished study's report data as strings and renders it as one HL7 v2.7 ORU^R01 result
 * message. ToOMIO23String first calls ProcessNewline, which rewrites the identifying fields in
 * place, removing tabs, CRs and LFs and turning nulls into empty strings. It then fills the
 * segment templates and joins nine segments with CR LF. The free-text Conclusion and Description
 * go through EscapeNewline instead, so their line breaks survive as escapes rather than being
 * deleted.
 */
using System;
using System.Text.RegularExpressions;

namespace DoctorServer.Models.OMI
{
    public class ORUMessage
    {
        public string SeedingApplication { get; set; }
        public string SeedingFacility { get; set; }
        public string ReceivingApplication { get; set; }
        public string ReceivingFacility { get; set; }
        public string DateOfMessage { get; set; }
        public string PatientId { get; set; }
        public string PatientCode { get; set; }
        public string PatientName { get; set; }
        public string DateOfBirth { get; set; }
        public string Sex { get; set; }
        public string PaticipantUserName { get; set; }
        public string PaticipantFullname { get; set; }
        public string OrderNumber { get; set; }
        public string IdentifierId { get; set; }
        public string IdentifierText { get; set; }
        public string DateOfRequested { get; set; }
        public string Modality { get; set; }
        public string Conclusion { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Despite its name, this builds an ORU^R01 report: MSH, an identity-only PID, a fixed PV1,
        /// an ORC with the order number and status SC, OBR, two PRT interpreter segments and two
        /// text OBX results.
        /// </summary>
        public string ToOMIO23String()
        {
            ProcessNewline();

            string messageMSH2 = string.Format("MSH|^~\\&|{0}|{1}|{2}|{3}|{4}||ORU^R01^ORU_R01|{5}|P|2.7|||||VNM|UNICODE UTF-8", SeedingApplication, SeedingFacility, ReceivingApplication, ReceivingFacility, DateOfMessage, OrderNumber);

            // Only identity fields are filled; race, address and phone are left as empty
            // components.
            string messagePID2 = string.Format("PID|1||{0}|{1}|{2}||{3}|{4}||^|||^^^^^^", PatientId, PatientCode, PatientName, DateOfBirth, Sex);

            // The PV1 template has no placeholders, so string.Format returns it unchanged: patient
            // class O with every other field blank.
            string messagePV1 = string.Format("PV1||O|^^^|||||||||||||||||||||||||||||||||||||||||");

            string messageORC = string.Format("ORC||{0}|||SC|||||||^^^^^^|||||||||||||||||||", OrderNumber);

            string messageOBR = string.Format("OBR||{0}||{1}^{2}|||{3}|||||||||^^^^^^||||||||{4}|F||1||||^", OrderNumber, IdentifierId, IdentifierText, DateOfRequested, Modality);
            // Both PRT segments, with roles AI and PI, carry the same
            // PaticipantUserName^PaticipantFullname pair, and ProcessNewline does not clean either
            // value.
            string messagePRT1 = string.Format("PRT||AD||AI^Assistant Interpreter^^^^^^^^^^^^HL70443|{0}^{1}|||||||", PaticipantUserName, PaticipantFullname);

            string messagePRT = string.Format("PRT||AD||PI^Primary Interpreter^^^^^^^^^^^^HL70443|{0}^{1}|||||||", PaticipantUserName, PaticipantFullname);

            // Conclusion and Description are LOINC-coded (LN) text observations. ProcessNewline
            // does not clean them; their line breaks are written as the HL7 \X0A\ escape, as the
            // orders' ClinicalInfo is.
            string messageOBX1 = string.Format("OBX||TX|55110-1^Conclusion^LN|8648|{0}||||||F", EscapeNewline(Conclusion));

            string messageOBX2 = string.Format("OBX||TX|19005-8^ResultText^LN|8648|{0}||||||F", EscapeNewline(Description));

            string result = String.Concat(messageMSH2, "\r\n", messagePID2, "\r\n", messagePV1, "\r\n", messageORC, "\r\n", messageOBR, "\r\n", messagePRT1, "\r\n", messagePRT, "\r\n", messageOBX1, "\r\n", messageOBX2);
            return result;
        }
        /// <summary>
        /// Cleans 14 fields in place the same way as ImagingOrder; Conclusion and Description are
        /// handled by EscapeNewline at render time, and the participant names are not cleaned.
        /// </summary>
        private void ProcessNewline()
        {
            SeedingApplication = ReplacementNewline(SeedingApplication);
            SeedingFacility = ReplacementNewline(SeedingFacility);
            ReceivingApplication = ReplacementNewline(ReceivingApplication);
            ReceivingFacility = ReplacementNewline(ReceivingFacility);
            PatientId = ReplacementNewline(PatientId);
            PatientCode = ReplacementNewline(PatientCode);
            PatientName = ReplacementNewline(PatientName);
            DateOfBirth = ReplacementNewline(DateOfBirth);
            Sex = ReplacementNewline(Sex);
            OrderNumber = ReplacementNewline(OrderNumber);
            IdentifierId = ReplacementNewline(IdentifierId);
            IdentifierText = ReplacementNewline(IdentifierText);
            DateOfRequested = ReplacementNewline(DateOfRequested);
            Modality = ReplacementNewline(Modality);
        }

        private string ReplacementNewline(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return string.Empty;
            }
            // Deletes each tab, LF or CR outright, so "A\r\nB" becomes "AB".
            return System.Text.RegularExpressions.Regex.Replace(msg, @"\t|\n|\r", "");
        }

        /// <summary>
        /// Writes each CR LF, CR or LF as the HL7 \X0A\ escape; null or empty gives empty.
        /// </summary>
        private string EscapeNewline(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return string.Empty;
            }
            // CR LF is folded to LF first so that it becomes one escape rather than two:
            // "a\r\nb\rc" becomes "a\X0A\b\X0A\c".
            return msg.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", @"\X0A\");
        }
    }
}
