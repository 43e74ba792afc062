// Stand-in for the NHapi HL7 v2 library (not served here): only the types and members DoctorServer calls, written from the callers and the HL7 v2.7 segment definitions.
// ADT_A01 message structure (used by A01, A04, A08, A13) and its INSURANCE group, reduced to the children DoctorServer fills, kept in structure order.
using NHapi.Base.Model;
using NHapi.Model.V27.Group;
using NHapi.Model.V27.Segment;

namespace NHapi.Model.V27.Group
{
    /// <summary>ADT_A01 INSURANCE group: IN1 [IN2] [{IN3}] [{ROL}] [{AUT}] [{RF1}] (only IN1 here).</summary>
    public class ADT_A01_INSURANCE : AbstractGroup
    {
        public ADT_A01_INSURANCE(IMessage message) : base(message)
        {
            Add("IN1", true, () => new IN1(Message));
        }

        public IN1 IN1 => Get<IN1>("IN1");
    }
}

namespace NHapi.Model.V27.Message
{
    /// <summary>ADT_A01: MSH [{SFT}] [UAC] EVN PID [PD1] [{ARV}] [{ROL}] [{NK1}] PV1 [PV2] ... [{OBX}] ... [{INSURANCE}] ... (only the children DoctorServer fills).</summary>
    public class ADT_A01 : AbstractMessage
    {
        public ADT_A01()
        {
            Add("MSH", true, () => new MSH(this));
            Add("EVN", true, () => new EVN(this));
            Add("PID", true, () => new PID(this));
            Add("PV1", true, () => new PV1(this));
            Add("OBX", false, () => new OBX(this));
            Add("INSURANCE", false, () => new ADT_A01_INSURANCE(this));

            // Required segments exist from the start.
            Get<MSH>("MSH");
            Get<EVN>("EVN");
            Get<PID>("PID");
            Get<PV1>("PV1");
        }

        public MSH MSH => Get<MSH>("MSH");
        public EVN EVN => Get<EVN>("EVN");
        public PID PID => Get<PID>("PID");
        public PV1 PV1 => Get<PV1>("PV1");

        /// <summary>Appends a new OBX repetition.</summary>
        public OBX AddOBX() => AddRep<OBX>("OBX");

        /// <summary>First INSURANCE repetition, created if missing.</summary>
        public ADT_A01_INSURANCE GetINSURANCE() => Get<ADT_A01_INSURANCE>("INSURANCE");
    }
}
