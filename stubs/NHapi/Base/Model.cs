// Stand-in for the NHapi HL7 v2 library (not served here): only the types and members DoctorServer calls, written from the callers and the HL7 v2.7 segment definitions.
// Generic core: data types (primitive / composite / Varies), segments with numbered fields, groups and messages.
using System;
using System.Collections.Generic;
using System.Text;
using NHapi.Base.Parser;

namespace NHapi.Base.Model
{
    /// <summary>A whole HL7 message.</summary>
    public interface IMessage : IStructure { }

    /// <summary>A segment or a group.</summary>
    public interface IStructure
    {
        IMessage Message { get; }
    }

    /// <summary>An HL7 data type (field, component or sub-component value).</summary>
    public interface IType
    {
        IMessage Message { get; }
    }

    /// <summary>Base of all data types: knows its message and how to write itself as ER7.</summary>
    public abstract class AbstractType : IType
    {
        protected AbstractType(IMessage message) { Message = message; }

        public IMessage Message { get; }

        /// <summary>ER7 text; level 1 = field (components joined by ^), 2 = component (sub-components joined by &amp;), 3 = sub-component.</summary>
        internal abstract string Encode(EncodingCharacters enc, int level);
    }

    /// <summary>A data type holding one string value.</summary>
    public abstract class AbstractPrimitive : AbstractType
    {
        protected AbstractPrimitive(IMessage message) : base(message) { }

        public virtual string Value { get; set; }

        internal override string Encode(EncodingCharacters enc, int level) => enc.Escape(Value);
    }

    /// <summary>A data type made of numbered components (1-based), created when first reached.</summary>
    public abstract class AbstractComposite : AbstractType
    {
        private readonly SortedDictionary<int, AbstractType> components = new SortedDictionary<int, AbstractType>();

        protected AbstractComposite(IMessage message) : base(message) { }

        protected T Component<T>(int position) where T : AbstractType
        {
            if (!components.TryGetValue(position, out var c))
            {
                c = (T)Activator.CreateInstance(typeof(T), Message);
                components[position] = c;
            }
            return (T)c;
        }

        internal override string Encode(EncodingCharacters enc, int level)
        {
            if (level >= 3)
            {
                // HL7 has no delimiter below the sub-component: keep only the first component.
                return components.TryGetValue(1, out var first) ? first.Encode(enc, level) : string.Empty;
            }
            char sep = level == 1 ? enc.ComponentSeparator : enc.SubcomponentSeparator;
            return Join(sep, components, enc, level + 1);
        }

        internal static string Join(char sep, SortedDictionary<int, AbstractType> parts, EncodingCharacters enc, int childLevel)
        {
            var sb = new StringBuilder();
            int written = 1;
            foreach (var kv in parts)
            {
                string text = kv.Value.Encode(enc, childLevel);
                if (text.Length == 0) continue;
                for (; written < kv.Key; written++) sb.Append(sep);
                sb.Append(text);
            }
            return sb.ToString();
        }
    }

    /// <summary>A value whose data type is chosen at run time (e.g. OBX-5, typed by OBX-2).</summary>
    public class Varies : AbstractType
    {
        public Varies(IMessage message) : base(message) { }

        public IType Data { get; set; }

        internal override string Encode(EncodingCharacters enc, int level) =>
            Data is AbstractType t ? t.Encode(enc, level) : string.Empty;
    }

    /// <summary>A segment: a name and numbered (1-based), possibly repeating fields.</summary>
    public abstract class AbstractSegment : IStructure
    {
        private readonly SortedDictionary<int, List<AbstractType>> fields = new SortedDictionary<int, List<AbstractType>>();

        protected AbstractSegment(IMessage message, string name)
        {
            Message = message;
            SegmentName = name;
        }

        public IMessage Message { get; }

        public string SegmentName { get; }

        /// <summary>Repetition <paramref name="rep"/> (0-based) of field <paramref name="number"/>, created (with any earlier repetitions) if missing.</summary>
        protected T Field<T>(int number, int rep = 0) where T : AbstractType
        {
            if (rep < 0) throw new ArgumentOutOfRangeException(nameof(rep));
            if (!fields.TryGetValue(number, out var reps))
            {
                reps = new List<AbstractType>();
                fields[number] = reps;
            }
            while (reps.Count <= rep) reps.Add((T)Activator.CreateInstance(typeof(T), Message));
            return (T)reps[rep];
        }

        /// <summary>Encoded text of field <paramref name="number"/> (repetitions joined by ~, trailing empties trimmed).</summary>
        internal string EncodeField(int number, EncodingCharacters enc)
        {
            if (!fields.TryGetValue(number, out var reps)) return string.Empty;
            var texts = new List<string>();
            foreach (var r in reps) texts.Add(r.Encode(enc, 1));
            int n = texts.Count;
            while (n > 0 && texts[n - 1].Length == 0) n--;
            return string.Join(enc.RepetitionSeparator.ToString(), texts.GetRange(0, n));
        }

        /// <summary>Raw (unescaped) value of a primitive field, for MSH-1 / MSH-2.</summary>
        internal string RawValue(int number) =>
            fields.TryGetValue(number, out var reps) && reps.Count > 0 && reps[0] is AbstractPrimitive p ? p.Value : null;

        internal int LastFieldNumber
        {
            get
            {
                int last = 0;
                foreach (var k in fields.Keys) last = k;
                return last;
            }
        }
    }

    /// <summary>An ordered set of named children (segments or groups), each optional/required and single/repeating.</summary>
    public abstract class AbstractGroup : IStructure
    {
        internal sealed class Child
        {
            public string Name;
            public bool Required;
            public Func<IStructure> Create;
            public readonly List<IStructure> Reps = new List<IStructure>();
        }

        internal readonly List<Child> Children = new List<Child>();
        private readonly Dictionary<string, Child> byName = new Dictionary<string, Child>();

        protected AbstractGroup(IMessage message) { Message = message ?? this as IMessage; }

        public IMessage Message { get; }

        /// <summary>Declares the next child, in message-structure order.</summary>
        protected void Add(string name, bool required, Func<IStructure> create)
        {
            var c = new Child { Name = name, Required = required, Create = create };
            Children.Add(c);
            byName[name] = c;
        }

        /// <summary>Repetition <paramref name="rep"/> of child <paramref name="name"/>, created if missing.</summary>
        protected T Get<T>(string name, int rep = 0) where T : IStructure
        {
            var c = byName[name];
            while (c.Reps.Count <= rep) c.Reps.Add(c.Create());
            return (T)c.Reps[rep];
        }

        /// <summary>Appends a new repetition of child <paramref name="name"/>.</summary>
        protected T AddRep<T>(string name) where T : IStructure
        {
            var c = byName[name];
            var s = c.Create();
            c.Reps.Add(s);
            return (T)s;
        }
    }

    /// <summary>A message: the top-level group.</summary>
    public abstract class AbstractMessage : AbstractGroup, IMessage
    {
        protected AbstractMessage() : base(null) { }
    }
}
