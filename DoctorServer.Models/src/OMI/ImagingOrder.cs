/*
 * Holds one imaging order's patient, visit, doctor and insurance data as strings and renders it as
 * pipe-delimited HL7 v2.7 text. It can render a new OMI^O23 order, an update, a cancellation, or
 * either of two OML^O21 variants that carry a caller-supplied status. Each To...String method
 * first calls ProcessNewline, then fills fixed segment templates with string.Format and joins the
 * segments with CR LF. ProcessNewline overwrites the listed properties in place, so after any
 * render the instance holds the cleaned values, and a repeated call gives the same text.
 */
using System;
using System.Text.RegularExpressions;

namespace DoctorServer.Models.OMI
{
    public class ImagingOrder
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
        public string PatientRace { get; set; }
        public string PatientAddress { get; set; }
        public string PatientPhone { get; set; }
        public string Room { get; set; }
        public string PaticipantLocation { get; set; }
        public string Bed { get; set; }
        public string Facility { get; set; }
        public string OrderNumber { get; set; }
        public string DateOfOrder { get; set; }
        public string DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string DoctorDegree { get; set; }
        public string IdentifierId { get; set; }
        public string IdentifierText { get; set; }
        public string DateOfRequested { get; set; }
        public string Diagnose { get; set; }
        public string Modality { get; set; }
        public double Height { get; set; }
        public double Weight { get; set; }
        /// <summary>
        /// ClinicalInfo defaults to an empty string rather than null; both format as an empty
        /// component.
        /// </summary>
        public string ClinicalInfo { get; set; } = string.Empty;
        public string ExpectedAvailabilityDateTime { get; set; }
        public string SSNNumber { get; set; }
        public string VisitId { get; set; }
        public string VisitCode { get; set; }
        public string PlaceOrderNumber { get; set; }
        public string BHYTCode { get; set; }
        public string BHYTValidDate { get; set; }
        public string BHYTExpireDate { get; set; }

        /// <summary>
        /// Builds the new-order message from nine segments: MSH, PID, PV1, IN1, an ORC with control
        /// code NW, OBR, a PRT equipment participant, and two numeric OBX results for height and
        /// weight.
        /// </summary>
        public string ToOMIO23String()
        {
            ProcessNewline();

            // The C# literal \\& yields one backslash, so the header starts MSH|^~\& with the HL7
            // separators; DateOfMessage fills MSH-7 and OrderNumber fills MSH-10, the control id
            // after the message type.
            string messageMSH2 = string.Format("MSH|^~\\&|{0}|{1}|{2}|{3}|{4}||OMI^O23^OMI_O23|{5}|P|2.7|||||VNM|UNICODE UTF-8", SeedingApplication, SeedingFacility, ReceivingApplication, ReceivingFacility, DateOfMessage, OrderNumber);

            // PatientId goes in PID-3 and PatientCode in PID-4; race is the second component of
            // its field, phone the first component of PID-13, and SSNNumber lands six fields
            // later, in PID-19.
            string messagePID2 = string.Format("PID|1||{0}|{1}|{2}||{3}|{4}||^{5}|{6}||{7}^^^^^^||||||{8}", PatientId, PatientCode, PatientName, DateOfBirth, Sex, PatientRace, PatientAddress, PatientPhone, SSNNumber);

            string messagePV1 = String.Format("PV1|1|O|^{0}^{1}^{2}||||||||||||||||{3}|||||||||||||||||||||||||{4}", Room, Bed, Facility, VisitCode, ExpectedAvailabilityDateTime);

            // BHYTCode fills IN1-2 and the valid and expiry dates fill IN1-12 and IN1-13;
            // ProcessNewline does not clean these three values, so they are written as given.
            string messageIN1 = String.Format("IN1|1|{0}||||||||||{1}|{2}|", BHYTCode, BHYTValidDate, BHYTExpireDate);

            // ORC carries the order number, status SC, DateOfOrder and the doctor as
            // id^^name^^^^degree; ExpectedAvailabilityDateTime appears in a later ORC field as
            // well as at the end of PV1.
            string messageORC = String.Format("ORC|NW|{0}|||SC||1||{1}|||{2}^^{3}^^^^{4}|||||||||||||||{5}||||", OrderNumber, DateOfOrder, DoctorId, DoctorName, DoctorDegree, ExpectedAvailabilityDateTime);

            // Placeholders {8} and {9} receive empty strings, so those two OBR fields are always
            // blank; ClinicalInfo, which ProcessNewline does not clean, is the second component of
            // the last field.
            string messageOBR = String.Format("OBR|1|{0}||{1}^{2}|N|{3}|||||||{4}|||{5}^^{6}^^^^{7}||{8}||{9}||||{10}|F||1||||^{11}", OrderNumber, IdentifierId, IdentifierText, DateOfRequested, Diagnose, DoctorId, DoctorName, DoctorDegree, "", "", Modality, ClinicalInfo);

            // PaticipantLocation is not among the fields ProcessNewline cleans, so it is inserted
            // as given.
            string messagePRT = String.Format("PRT||AD||EQUIP^Equipment^^^^^^^^^^^^HL70912|||||^{0}|||", PaticipantLocation);

            // Height and Weight are formatted with the current culture and no format string, so
            // 1.65 prints as 1,65 where the decimal separator is a comma, and an unset value
            // prints as 0.
            string messageOBX1 = String.Format("OBX|1|NM|^BODY HEIGHT||{0}|m|||||F", Height);
            string messageOBX2 = String.Format("OBX|2|NM|^BODY WEIGHT||{0}|kg|||||F", Weight);

            // Segments are joined with CR LF and no trailing separator; a CR or LF left inside a
            // field would split a segment, which is why ProcessNewline runs first.
            string result = String.Concat(messageMSH2, "\r\n", messagePID2, "\r\n", messagePV1, "\r\n", messageIN1, "\r\n", messageORC, "\r\n", messageOBR, "\r\n", messagePRT, "\r\n", messageOBX1, "\r\n", messageOBX2);
            return result;
        }

        /// <summary>
        /// Same as ToOMIO23String except that ORC uses control code RF, PID stops after the phone
        /// without SSNNumber, and the IN1 and PRT segments are left out, giving seven segments.
        /// </summary>
        public string ToOMIO23UpdateString()
        {
            ProcessNewline();

            string messageMSH2 = string.Format("MSH|^~\\&|{0}|{1}|{2}|{3}|{4}||OMI^O23^OMI_O23|{5}|P|2.7|||||VNM|UNICODE UTF-8", SeedingApplication, SeedingFacility, ReceivingApplication, ReceivingFacility, DateOfMessage, OrderNumber);

            string messagePID2 = string.Format("PID|1||{0}|{1}|{2}||{3}|{4}||^{5}|{6}||{7}^^^^^^", PatientId, PatientCode, PatientName, DateOfBirth, Sex, PatientRace, PatientAddress, PatientPhone);

            string messagePV1 = String.Format("PV1|1|O|^{0}^{1}^{2}||||||||||||||||{3}|||||||||||||||||||||||||{4}", Room, Bed, Facility, VisitCode, ExpectedAvailabilityDateTime);

            string messageORC = String.Format("ORC|RF|{0}|||SC||1||{1}|||{2}^^{3}^^^^{4}|||||||||||||||{5}||||", OrderNumber, DateOfOrder, DoctorId, DoctorName, DoctorDegree, ExpectedAvailabilityDateTime);

            string messageOBR = String.Format("OBR|1|{0}||{1}^{2}|N|{3}|||||||{4}|||{5}^^{6}^^^^{7}||{8}||{9}||||{10}|F||1||||^{11}", OrderNumber, IdentifierId, IdentifierText, DateOfRequested, Diagnose, DoctorId, DoctorName, DoctorDegree, "", "", Modality, ClinicalInfo);

            string messageOBX1 = String.Format("OBX|1|NM|^BODY HEIGHT||{0}|m|||||F", Height);
            string messageOBX2 = String.Format("OBX|2|NM|^BODY WEIGHT||{0}|kg|||||F", Weight);

            string result = String.Concat(messageMSH2, "\r\n", messagePID2, "\r\n", messagePV1, "\r\n", messageORC, "\r\n", messageOBR, "\r\n", messageOBX1, "\r\n", messageOBX2);
            return result;
        }

        /// <summary>
        /// Builds an OML^O21 message of five segments, with the caller's status as the first ORC
        /// field; a null status formats as an empty field, and status is not cleaned.
        /// </summary>
        public string ToOMLO21String(string status)
        {
            ProcessNewline();
            string messageMSH2 = string.Format("MSH|^~\\&|{0}|{1}|{2}|{3}|{4}||OML^O21^OML_O21|{5}|P|2.7|||||VNM|UNICODE UTF-8", SeedingApplication, SeedingFacility, ReceivingApplication, ReceivingFacility, DateOfMessage, OrderNumber);
            // Unlike the O23 variants, the phone is the seventh component of its field here rather
            // than the first.
            string messagePID2 = string.Format("PID|1||{0}|{1}|{2}||{3}|{4}||^{5}|{6}||^^^^^^{7}||||||{8}", PatientId, PatientCode, PatientName, DateOfBirth, Sex, PatientRace, PatientAddress, PatientPhone, SSNNumber);

            // PV1 here carries only the room, bed and facility location, with no visit code or
            // expected time.
            string messagePV1 = String.Format("PV1|1|O|^{0}^{1}^{2}", Room, Bed, Facility);
            string messageORC = String.Format("ORC|{0}|{1}|||SC||1||{2}|||{3}^^{4}^^^^{5}|||||", status, OrderNumber, DateOfOrder, DoctorId, DoctorName, DoctorDegree);
            // OBR puts PlaceOrderNumber where the other methods put OrderNumber, and ends without
            // ClinicalInfo.
            string messageOBR = String.Format("OBR|1|{0}||{1}^{2}|N|{3}|||||||{4}|||{5}^^{6}^^^^{7}||{8}||{9}||||{10}|F||1||||^", PlaceOrderNumber, IdentifierId, IdentifierText, DateOfRequested, Diagnose, DoctorId, DoctorName, DoctorDegree, "", "", Modality);
            string result = String.Concat(messageMSH2, "\r\n", messagePID2, "\r\n", messagePV1, "\r\n", messageORC, "\r\n", messageOBR);
            return result;
        }

        /// <summary>
        /// A second OML^O21 layout that uses the same MSH, PID and PV1 as ToOMLO21String but
        /// arranges ORC and OBR differently.
        /// </summary>
        public string ToOMLO21String2(string status)
        {
            ProcessNewline();
            string messageMSH2 = string.Format("MSH|^~\\&|{0}|{1}|{2}|{3}|{4}||OML^O21^OML_O21|{5}|P|2.7|||||VNM|UNICODE UTF-8", SeedingApplication, SeedingFacility, ReceivingApplication, ReceivingFacility, DateOfMessage, OrderNumber);
            string messagePID2 = string.Format("PID|1||{0}|{1}|{2}||{3}|{4}||^{5}|{6}||^^^^^^{7}||||||{8}", PatientId, PatientCode, PatientName, DateOfBirth, Sex, PatientRace, PatientAddress, PatientPhone, SSNNumber);

            string messagePV1 = String.Format("PV1|1|O|^{0}^{1}^{2}", Room, Bed, Facility);
            // OrderNumber goes in the first ORC field and status in the fifth, where the other
            // variants write SC; the field holding 1 in the other variants is left empty.
            string messageORC = String.Format("ORC|{0}||||{1}||||{2}|||{3}^^{4}^^^^{5}|||||", OrderNumber, status, DateOfOrder, DoctorId, DoctorName, DoctorDegree);
            // OBR uses OrderNumber and leaves out Diagnose and DoctorDegree, so the doctor
            // component reads id^^name^^^^.
            string messageOBR = String.Format("OBR|1|{0}||{1}^{2}|N|{3}||||||||||{4}^^{5}^^^^||||||||{6}|F||1||||^", OrderNumber, IdentifierId, IdentifierText, DateOfRequested, DoctorId, DoctorName, Modality);
            string result = String.Concat(messageMSH2, "\r\n", messagePID2, "\r\n", messagePV1, "\r\n", messageORC, "\r\n", messageOBR);
            return result;
        }

        /// <summary>
        /// Builds the cancellation as five segments, MSH, PID, location-only PV1, ORC and OBR, with
        /// no IN1, PRT or OBX.
        /// </summary>
        public string ToOMIO23CancelOrderString()
        {
            ProcessNewline();
            string messageMSH2 = string.Format("MSH|^~\\&|{0}|{1}|{2}|{3}|{4}||OMI^O23^OMI_O23|{5}|P|2.7|||||VNM|UNICODE UTF-8", SeedingApplication, SeedingFacility, ReceivingApplication, ReceivingFacility, DateOfMessage, OrderNumber);

            string messagePID2 = string.Format("PID|1||{0}|{1}|{2}||{3}|{4}||^{5}|{6}||{7}^^^^^^", PatientId, PatientCode, PatientName, DateOfBirth, Sex, PatientRace, PatientAddress, PatientPhone);

            string messagePV1 = String.Format("PV1|1|O|^{0}^{1}^{2}", Room, Bed, Facility);

            // CA appears both as the ORC control code and in the status field where the new order
            // writes SC.
            string messageORC = String.Format("ORC|CA|{0}|||CA||1||{1}|||{2}^^{3}^^^^{4}|||||||||||||||{5}||||", OrderNumber, DateOfOrder, DoctorId, DoctorName, DoctorDegree, ExpectedAvailabilityDateTime);

            string messageOBR = String.Format("OBR|1|{0}||{1}^{2}|N|{3}|||||||{4}|||{5}^^{6}^^^^{7}||{8}||{9}||||{10}|F||1||||^", OrderNumber, IdentifierId, IdentifierText, DateOfRequested, Diagnose, DoctorId, DoctorName, DoctorDegree, "", "", Modality);

            string result = String.Concat(messageMSH2, "\r\n", messagePID2, "\r\n", messagePV1, "\r\n", messageORC, "\r\n", messageOBR);
            return result;
        }

        /// <summary>
        /// Rewrites 25 string properties in place through ReplacementNewline. ClinicalInfo,
        /// VisitCode, ExpectedAvailabilityDateTime, SSNNumber, PaticipantLocation, PlaceOrderNumber
        /// and the BHYT fields are not in this list and keep their original text and nulls.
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
            PatientRace = ReplacementNewline(PatientRace);
            PatientAddress = ReplacementNewline(PatientAddress);
            PatientPhone = ReplacementNewline(PatientPhone);
            Room = ReplacementNewline(Room);
            Bed = ReplacementNewline(Bed);
            Facility = ReplacementNewline(Facility);
            OrderNumber = ReplacementNewline(OrderNumber);
            DateOfOrder = ReplacementNewline(DateOfOrder);
            DoctorId = ReplacementNewline(DoctorId);
            DoctorName = ReplacementNewline(DoctorName);
            DoctorDegree = ReplacementNewline(DoctorDegree);
            IdentifierId = ReplacementNewline(IdentifierId);
            IdentifierText = ReplacementNewline(IdentifierText);
            DateOfRequested = ReplacementNewline(DateOfRequested);
            Diagnose = ReplacementNewline(Diagnose);
            Modality = ReplacementNewline(Modality);
        }
        private string ReplacementNewline(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return string.Empty;
            }
            // Each tab, LF or CR is deleted without a space, so "Room 2\r\nBed 5" becomes "Room
            // 2Bed 5"; null or empty input returns an empty string.
            return System.Text.RegularExpressions.Regex.Replace(msg, @"\t|\n|\r", "");
        }
    }
}
