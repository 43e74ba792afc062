// Stand-in for the NHapi HL7 v2 library (not served here): only the types and members DoctorServer calls, written from the callers and the HL7 v2.7 segment definitions.
// HL7 v2.7 data types; composite components are listed at their HL7 v2.7 component numbers.
using System;
using System.Globalization;
using NHapi.Base.Model;

namespace NHapi.Model.V27.Datatype
{
    // ---- primitives ----

    /// <summary>ST - string data.</summary>
    public class ST : AbstractPrimitive { public ST(IMessage message) : base(message) { } }

    /// <summary>ID - coded value for HL7-defined tables.</summary>
    public class ID : AbstractPrimitive { public ID(IMessage message) : base(message) { } }

    /// <summary>IS - coded value for user-defined tables.</summary>
    public class IS : AbstractPrimitive { public IS(IMessage message) : base(message) { } }

    /// <summary>SI - sequence ID.</summary>
    public class SI : AbstractPrimitive { public SI(IMessage message) : base(message) { } }

    /// <summary>NM - numeric.</summary>
    public class NM : AbstractPrimitive { public NM(IMessage message) : base(message) { } }

    /// <summary>DT - date, YYYY[MM[DD]].</summary>
    public class DT : AbstractPrimitive
    {
        public DT(IMessage message) : base(message) { }

        /// <summary>Sets the value to YYYYMMDD; throws if the date does not exist.</summary>
        public void setYearMonthDayPrecision(int yr, int mnth, int dy)
        {
            Value = new DateTime(yr, mnth, dy).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>DTM - date/time, YYYY[MM[DD[HH[MM[SS[.S[S[S[S]]]]]]]]][+/-ZZZZ].</summary>
    public class DTM : AbstractPrimitive
    {
        public DTM(IMessage message) : base(message) { }

        /// <summary>Sets YYYYMMDDHHMMSS.SSSS+ZZZZ (offset of the local zone, or +0000 for a UTC value).</summary>
        public void SetLongDateWithFractionOfSecond(DateTime value)
        {
            Value = value.ToString("yyyyMMddHHmmss.ffff", CultureInfo.InvariantCulture) + Offset(value);
        }

        /// <summary>Sets YYYYMMDD.</summary>
        public void SetShortDate(DateTime value)
        {
            Value = value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        private static string Offset(DateTime value)
        {
            TimeSpan off = value.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(value);
            char sign = off < TimeSpan.Zero ? '-' : '+';
            off = off.Duration();
            return sign + off.Hours.ToString("00", CultureInfo.InvariantCulture) + off.Minutes.ToString("00", CultureInfo.InvariantCulture);
        }
    }

    // ---- composites ----

    /// <summary>HD - hierarchic designator.</summary>
    public class HD : AbstractComposite
    {
        public HD(IMessage message) : base(message) { }
        public IS NamespaceID => Component<IS>(1);
    }

    /// <summary>CX - extended composite ID with check digit.</summary>
    public class CX : AbstractComposite
    {
        public CX(IMessage message) : base(message) { }
        public ST IDNumber => Component<ST>(1);
    }

    /// <summary>FN - family name.</summary>
    public class FN : AbstractComposite
    {
        public FN(IMessage message) : base(message) { }
        public ST Surname => Component<ST>(1);
    }

    /// <summary>XPN - extended person name.</summary>
    public class XPN : AbstractComposite
    {
        public XPN(IMessage message) : base(message) { }
        public FN FamilyName => Component<FN>(1);
    }

    /// <summary>SAD - street address.</summary>
    public class SAD : AbstractComposite
    {
        public SAD(IMessage message) : base(message) { }
        public ST StreetOrMailingAddress => Component<ST>(1);
    }

    /// <summary>XAD - extended address.</summary>
    public class XAD : AbstractComposite
    {
        public XAD(IMessage message) : base(message) { }
        public SAD StreetAddress => Component<SAD>(1);
    }

    /// <summary>XTN - extended telecommunication number (component 1, telephone number, is withdrawn in v2.7 but still carried).</summary>
    public class XTN : AbstractComposite
    {
        public XTN(IMessage message) : base(message) { }
        public ST TelephoneNumber => Component<ST>(1);
    }

    /// <summary>CWE - coded with exceptions.</summary>
    public class CWE : AbstractComposite
    {
        public CWE(IMessage message) : base(message) { }
        public ST Identifier => Component<ST>(1);
        public ST Text => Component<ST>(2);
    }

    /// <summary>MSG - message type.</summary>
    public class MSG : AbstractComposite
    {
        public MSG(IMessage message) : base(message) { }
        public ID MessageCode => Component<ID>(1);
        public ID TriggerEvent => Component<ID>(2);
        public ID MessageStructure => Component<ID>(3);
    }

    /// <summary>PT - processing type.</summary>
    public class PT : AbstractComposite
    {
        public PT(IMessage message) : base(message) { }
        public ID ProcessingID => Component<ID>(1);
        public ID ProcessingMode => Component<ID>(2);
    }

    /// <summary>VID - version identifier.</summary>
    public class VID : AbstractComposite
    {
        public VID(IMessage message) : base(message) { }
        public ID VersionID => Component<ID>(1);
    }

    /// <summary>PL - person location (1 point of care, 2 room, 3 bed, ...).</summary>
    public class PL : AbstractComposite
    {
        public PL(IMessage message) : base(message) { }
        public HD Room => Component<HD>(2);
    }

    /// <summary>XCN - extended composite ID number and name for persons (1 person identifier, 2 family name, 3 given name, ...).</summary>
    public class XCN : AbstractComposite
    {
        public XCN(IMessage message) : base(message) { }
        public ST GivenName => Component<ST>(3);
    }
}
