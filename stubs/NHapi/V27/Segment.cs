// Stand-in for the NHapi HL7 v2 library (not served here): only the types and members DoctorServer calls, written from the callers and the HL7 v2.7 segment definitions.
// HL7 v2.7 segments; each member reads its field at the HL7 v2.7 sequence number given in the comment.
using NHapi.Base.Model;
using NHapi.Model.V27.Datatype;

namespace NHapi.Model.V27.Segment
{
    /// <summary>MSH - message header.</summary>
    public class MSH : AbstractSegment
    {
        public MSH(IMessage message) : base(message, "MSH")
        {
            Field<ST>(1).Value = "|";        // MSH-1 Field Separator
            EncodingCharacters.Value = "^~\\&";
        }

        public ST EncodingCharacters => Field<ST>(2);              // MSH-2
        public HD SendingApplication => Field<HD>(3);              // MSH-3
        public HD SendingFacility => Field<HD>(4);                 // MSH-4
        public HD ReceivingApplication => Field<HD>(5);            // MSH-5
        public HD ReceivingFacility => Field<HD>(6);               // MSH-6
        public DTM DateTimeOfMessage => Field<DTM>(7);             // MSH-7
        public MSG MessageType => Field<MSG>(9);                   // MSH-9
        public ST MessageControlID => Field<ST>(10);               // MSH-10
        public PT ProcessingID => Field<PT>(11);                   // MSH-11
        public VID VersionID => Field<VID>(12);                    // MSH-12
        public ID AcceptAcknowledgmentType => Field<ID>(15);       // MSH-15
        public ID ApplicationAcknowledgmentType => Field<ID>(16);  // MSH-16
        public ID CountryCode => Field<ID>(17);                    // MSH-17
        public ID GetCharacterSet(int rep) => Field<ID>(18, rep);  // MSH-18 (repeating)
    }

    /// <summary>EVN - event type.</summary>
    public class EVN : AbstractSegment
    {
        public EVN(IMessage message) : base(message, "EVN") { }

        public DTM RecordedDateTime => Field<DTM>(2);              // EVN-2
    }

    /// <summary>PID - patient identification.</summary>
    public class PID : AbstractSegment
    {
        public PID(IMessage message) : base(message, "PID") { }

        public SI SetIDPID => Field<SI>(1);                                    // PID-1
        public CX GetPatientIdentifierList(int rep) => Field<CX>(3, rep);      // PID-3
        public CX AlternatePatientIDPID => Field<CX>(4);                       // PID-4 (first repetition)
        public XPN GetPatientName(int rep) => Field<XPN>(5, rep);              // PID-5
        public DTM DateTimeOfBirth => Field<DTM>(7);                           // PID-7
        public CWE AdministrativeSex => Field<CWE>(8);                         // PID-8
        public XAD GetPatientAddress(int rep) => Field<XAD>(11, rep);          // PID-11
        public XTN GetPhoneNumberHome(int rep) => Field<XTN>(13, rep);         // PID-13 (withdrawn in v2.7, still carried)
        public XTN GetPatientTelecommunicationInformation(int rep) => Field<XTN>(40, rep); // PID-40
    }

    /// <summary>PV1 - patient visit.</summary>
    public class PV1 : AbstractSegment
    {
        public PV1(IMessage message) : base(message, "PV1") { }

        public SI SetIDPV1 => Field<SI>(1);                                    // PV1-1
        public CWE PatientClass => Field<CWE>(2);                              // PV1-2
        public PL AssignedPatientLocation => Field<PL>(3);                     // PV1-3
        public XCN GetAttendingDoctor(int rep) => Field<XCN>(7, rep);          // PV1-7
        public CX VisitNumber => Field<CX>(19);                                // PV1-19
        public DTM AdmitDateTime => Field<DTM>(44);                            // PV1-44
    }

    /// <summary>OBX - observation/result.</summary>
    public class OBX : AbstractSegment
    {
        public OBX(IMessage message) : base(message, "OBX") { }

        public SI SetIDOBX => Field<SI>(1);                                    // OBX-1
        public ID ValueType => Field<ID>(2);                                   // OBX-2
        public CWE ObservationIdentifier => Field<CWE>(3);                     // OBX-3
        public Varies GetObservationValue(int rep) => Field<Varies>(5, rep);   // OBX-5
        public CWE Units => Field<CWE>(6);                                     // OBX-6
        public ID ObservationResultStatus => Field<ID>(11);                    // OBX-11
    }

    /// <summary>IN1 - insurance.</summary>
    public class IN1 : AbstractSegment
    {
        public IN1(IMessage message) : base(message, "IN1") { }

        public CWE HealthPlanID => Field<CWE>(2);                              // IN1-2
        public DT PlanEffectiveDate => Field<DT>(12);                          // IN1-12
        public DT PlanExpirationDate => Field<DT>(13);                         // IN1-13
    }
}
