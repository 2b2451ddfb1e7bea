// Stand-in for the language platform's field model (Garletor.LanguagePlatform.TranslationMemory): the
// fields a memory declares, picklists, and the field values a translation unit carries.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Globalization;
using System.Text;
using Garletor.LanguagePlatform.Core;

namespace Garletor.LanguagePlatform.TranslationMemory
{
    public enum FieldValueType
    {
        Unknown,
        SingleString,
        MultipleString,
        DateTime,
        SinglePicklist,
        MultiplePicklist,
        Integer
    }

    [Serializable]
    public class PicklistItem
    {
        public PicklistItem()
        {
        }

        public PicklistItem(string name)
        {
            Name = name;
        }

        public int? ID { get; set; }

        public string Name { get; set; }
    }

    [Serializable]
    public class PicklistItems : List<PicklistItem>
    {
        public PicklistItem Add(string name)
        {
            PicklistItem item = new PicklistItem(name);
            Add(item);
            return item;
        }

        public PicklistItem Lookup(string name)
        {
            return Find(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(string name)
        {
            return Lookup(name) != null;
        }
    }

    /// <summary>A field a memory declares: a name and the type of its values.</summary>
    [Serializable]
    [KnownType(typeof(PicklistField))]
    public class Field
    {
        public Field()
        {
        }

        public Field(string name, FieldValueType valueType)
        {
            Name = name;
            ValueType = valueType;
        }

        public Field(Field other)
            : this(other.Name, other.ValueType)
        {
            ResourceId = other.ResourceId;
        }

        public string Name { get; set; }

        public FieldValueType ValueType { get; set; }

        public PersistentObjectToken ResourceId { get; set; }

        /// <summary>A field the memory keeps itself (its name is one of SystemFields.Names).</summary>
        public bool IsSystemField
        {
            get { return Array.IndexOf(SystemFields.Names, Name) >= 0; }
        }

        /// <summary>Field names hold no characters that separate names in TMX properties.</summary>
        public static bool IsValidName(string name)
        {
            return !string.IsNullOrEmpty(name) && name == RemoveIllegalChars(name);
        }

        public static string RemoveIllegalChars(string name)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in name ?? "")
            {
                if (c != ':' && c != '"' && c != '<' && c != '>' && c != '&' && !char.IsControl(c))
                {
                    builder.Append(c);
                }
            }
            return builder.ToString().Trim();
        }

        public virtual Field Clone()
        {
            return new Field(this);
        }
    }

    [Serializable]
    public class PicklistField : Field
    {
        private PicklistItems _picklist = new PicklistItems();

        public PicklistField()
        {
        }

        public PicklistField(string name, FieldValueType valueType)
            : base(name, valueType)
        {
        }

        public PicklistField(string name, FieldValueType valueType, IEnumerable<PicklistItem> items)
            : base(name, valueType)
        {
            _picklist.AddRange(items);
        }

        public PicklistItems Picklist
        {
            get { return _picklist; }
        }

        public override Field Clone()
        {
            PicklistField clone = new PicklistField(Name, ValueType) { ResourceId = ResourceId };
            foreach (PicklistItem item in _picklist)
            {
                clone.Picklist.Add(new PicklistItem(item.Name) { ID = item.ID });
            }
            return clone;
        }
    }

    /// <summary>The fields of a memory, looked up by name (case-insensitively).</summary>
    [Serializable]
    public class FieldDefinitions : IEnumerable<Field>
    {
        private readonly List<Field> _fields = new List<Field>();

        public FieldDefinitions()
        {
        }

        public FieldDefinitions(IEnumerable<Field> fields)
        {
            if (fields != null)
            {
                foreach (Field field in fields)
                {
                    Add(field.Clone());
                }
            }
        }

        public List<Field> Fields
        {
            get { return _fields; }
        }

        public int Count
        {
            get { return _fields.Count; }
        }

        public Field this[string name]
        {
            get { return Lookup(name); }
        }

        public void Add(Field field)
        {
            _fields.Add(field);
        }

        public Field Lookup(string name)
        {
            return _fields.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(string name)
        {
            return Lookup(name) != null;
        }

        public IEnumerator<Field> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A named value on a translation unit. Values are read and written as text (GetValues/Add), which
    /// is how TMX properties and the memory file hold them.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SingleStringFieldValue))]
    [KnownType(typeof(MultipleStringFieldValue))]
    [KnownType(typeof(DateTimeFieldValue))]
    [KnownType(typeof(IntFieldValue))]
    [KnownType(typeof(SinglePicklistFieldValue))]
    [KnownType(typeof(MultiplePicklistFieldValue))]
    public abstract class FieldValue
    {
        protected FieldValue(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public abstract FieldValueType ValueType { get; }

        /// <summary>Takes one value given as text; a multiple value adds it to its values.</summary>
        public abstract void Add(string value);

        public abstract string[] GetValues();

        public static FieldValue Create(string name, FieldValueType type)
        {
            switch (type)
            {
                case FieldValueType.MultipleString: return new MultipleStringFieldValue(name);
                case FieldValueType.DateTime: return new DateTimeFieldValue(name);
                case FieldValueType.Integer: return new IntFieldValue(name);
                case FieldValueType.SinglePicklist: return new SinglePicklistFieldValue(name);
                case FieldValueType.MultiplePicklist: return new MultiplePicklistFieldValue(name);
                default: return new SingleStringFieldValue(name);
            }
        }

        public override string ToString()
        {
            return string.Join("|", GetValues());
        }
    }

    [Serializable]
    public class SingleStringFieldValue : FieldValue
    {
        public SingleStringFieldValue(string name) : base(name) { }

        public SingleStringFieldValue(string name, string value) : base(name) { Value = value; }

        public string Value { get; set; }

        public override FieldValueType ValueType { get { return FieldValueType.SingleString; } }

        public override void Add(string value) { Value = value; }

        public override string[] GetValues() { return Value == null ? new string[0] : new[] { Value }; }
    }

    [Serializable]
    public class MultipleStringFieldValue : FieldValue
    {
        private readonly List<string> _values = new List<string>();

        public MultipleStringFieldValue(string name) : base(name) { }

        public List<string> Values { get { return _values; } }

        public override FieldValueType ValueType { get { return FieldValueType.MultipleString; } }

        public override void Add(string value)
        {
            if (!_values.Contains(value))
            {
                _values.Add(value);
            }
        }

        public override string[] GetValues() { return _values.ToArray(); }
    }

    [Serializable]
    public class DateTimeFieldValue : FieldValue
    {
        public DateTimeFieldValue(string name) : base(name) { }

        public DateTimeFieldValue(string name, DateTime value) : base(name) { Value = value; }

        public DateTime Value { get; set; }

        public override FieldValueType ValueType { get { return FieldValueType.DateTime; } }

        public override void Add(string value)
        {
            Value = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public override string[] GetValues() { return new[] { Value.ToString("o", CultureInfo.InvariantCulture) }; }
    }

    [Serializable]
    public class IntFieldValue : FieldValue
    {
        public IntFieldValue(string name) : base(name) { }

        public IntFieldValue(string name, int value) : base(name) { Value = value; }

        public int Value { get; set; }

        public override FieldValueType ValueType { get { return FieldValueType.Integer; } }

        public override void Add(string value) { Value = int.Parse(value, CultureInfo.InvariantCulture); }

        public override string[] GetValues() { return new[] { Value.ToString(CultureInfo.InvariantCulture) }; }
    }

    [Serializable]
    public class SinglePicklistFieldValue : FieldValue
    {
        public SinglePicklistFieldValue(string name) : base(name) { }

        public SinglePicklistFieldValue(string name, PicklistItem value) : base(name) { Value = value; }

        public PicklistItem Value { get; set; }

        public override FieldValueType ValueType { get { return FieldValueType.SinglePicklist; } }

        public override void Add(string value) { Value = new PicklistItem(value); }

        public override string[] GetValues() { return Value == null ? new string[0] : new[] { Value.Name }; }
    }

    [Serializable]
    public class MultiplePicklistFieldValue : FieldValue
    {
        private readonly PicklistItems _values = new PicklistItems();

        public MultiplePicklistFieldValue(string name) : base(name) { }

        public PicklistItems Values { get { return _values; } }

        public override FieldValueType ValueType { get { return FieldValueType.MultiplePicklist; } }

        public override void Add(string value)
        {
            if (!_values.Contains(value))
            {
                _values.Add(value);
            }
        }

        public override string[] GetValues() { return _values.ConvertAll(i => i.Name).ToArray(); }
    }

    /// <summary>The field values of a unit, looked up by name (case-insensitively).</summary>
    [Serializable]
    public class FieldValues : List<FieldValue>
    {
        public FieldValue Lookup(string name)
        {
            return Find(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
