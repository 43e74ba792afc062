// Stand-in for the NHapi HL7 v2 library (not served here): only the types and members DoctorServer calls, written from the callers and the HL7 v2.7 segment definitions.
// ER7 ("pipe and hat") encoder: segments in structure order separated by CR, escaping per HL7 v2 section 2.7.
using System;
using System.Collections.Generic;
using System.Text;
using NHapi.Base.Model;

namespace NHapi.Base.Parser
{
    /// <summary>The five delimiters of an ER7 message (MSH-1 and MSH-2).</summary>
    public sealed class EncodingCharacters
    {
        public EncodingCharacters(char fieldSeparator, string encodingCharacters)
        {
            if (encodingCharacters == null || encodingCharacters.Length < 4) encodingCharacters = "^~\\&";
            FieldSeparator = fieldSeparator;
            ComponentSeparator = encodingCharacters[0];
            RepetitionSeparator = encodingCharacters[1];
            EscapeCharacter = encodingCharacters[2];
            SubcomponentSeparator = encodingCharacters[3];
        }

        public char FieldSeparator { get; }
        public char ComponentSeparator { get; }
        public char RepetitionSeparator { get; }
        public char EscapeCharacter { get; }
        public char SubcomponentSeparator { get; }

        /// <summary>Replaces delimiters inside a value by escape sequences (\F\ \S\ \T\ \R\ \E\; CR/LF as \X0D\ \X0A\).</summary>
        public string Escape(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            var sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                string code =
                    ch == FieldSeparator ? "F" :
                    ch == ComponentSeparator ? "S" :
                    ch == SubcomponentSeparator ? "T" :
                    ch == RepetitionSeparator ? "R" :
                    ch == EscapeCharacter ? "E" :
                    ch == '\r' ? "X0D" :
                    ch == '\n' ? "X0A" : null;
                if (code == null) sb.Append(ch);
                else sb.Append(EscapeCharacter).Append(code).Append(EscapeCharacter);
            }
            return sb.ToString();
        }
    }

    /// <summary>Encodes messages as ER7 text.</summary>
    public class PipeParser
    {
        private const string SegmentSeparator = "\r";

        public PipeParser() { }

        public virtual string Encode(IMessage message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (!(message is AbstractMessage root)) throw new ArgumentException("Unsupported message type", nameof(message));

            AbstractSegment msh = FindFirstSegment(root, "MSH")
                ?? throw new InvalidOperationException("The message has no MSH segment");
            string fs = msh.RawValue(1);
            var enc = new EncodingCharacters(string.IsNullOrEmpty(fs) ? '|' : fs[0], msh.RawValue(2));

            var lines = new List<string>();
            EncodeGroup(root, enc, lines, isRoot: true);
            return string.Join(SegmentSeparator, lines);
        }

        private static AbstractSegment FindFirstSegment(AbstractGroup group, string name)
        {
            foreach (var child in group.Children)
                foreach (var s in child.Reps)
                {
                    if (s is AbstractSegment seg && seg.SegmentName == name) return seg;
                    if (s is AbstractGroup g && FindFirstSegment(g, name) is AbstractSegment found) return found;
                }
            return null;
        }

        /// <summary>Writes a group's segments; a non-root group with no content writes nothing, otherwise required segments are written even when empty.</summary>
        private static void EncodeGroup(AbstractGroup group, EncodingCharacters enc, List<string> lines, bool isRoot)
        {
            var mine = new List<string>();
            bool hasContent = false;
            foreach (var child in group.Children)
            {
                foreach (var s in child.Reps)
                {
                    if (s is AbstractSegment seg)
                    {
                        string line = EncodeSegment(seg, enc);
                        bool empty = line.Length == seg.SegmentName.Length;
                        if (!empty || seg.SegmentName == "MSH") hasContent = true;
                        if (!empty || child.Required || seg.SegmentName == "MSH") mine.Add(line);
                    }
                    else if (s is AbstractGroup g)
                    {
                        int before = mine.Count;
                        EncodeGroup(g, enc, mine, isRoot: false);
                        if (mine.Count > before) hasContent = true;
                    }
                }
            }
            if (isRoot || hasContent) lines.AddRange(mine);
        }

        private static string EncodeSegment(AbstractSegment seg, EncodingCharacters enc)
        {
            var sb = new StringBuilder(seg.SegmentName);
            int first = 1;
            if (seg.SegmentName == "MSH")
            {
                // MSH-1 is the field separator itself and MSH-2 is written raw.
                sb.Append(enc.FieldSeparator)
                  .Append(enc.ComponentSeparator).Append(enc.RepetitionSeparator)
                  .Append(enc.EscapeCharacter).Append(enc.SubcomponentSeparator);
                first = 3;
            }
            var fields = new List<string>();
            for (int i = first; i <= seg.LastFieldNumber; i++) fields.Add(seg.EncodeField(i, enc));
            int n = fields.Count;
            while (n > 0 && fields[n - 1].Length == 0) n--;
            for (int i = 0; i < n; i++) sb.Append(enc.FieldSeparator).Append(fields[i]);
            return sb.ToString();
        }
    }
}
