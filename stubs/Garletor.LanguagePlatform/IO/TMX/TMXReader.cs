// Stand-in for the language platform's TMX reader (Garletor.LanguagePlatform.IO.TMX): reads a TMX file
// (plain or gzip-compressed) as a stream of unit events for one language direction; the layout is
// the one TMXWriter describes, and TMX from elsewhere is read the same way (props it does not know
// are left out).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Xml;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Serialization;
using Garletor.LanguagePlatform.Core.Tokenization;
using Garletor.LanguagePlatform.IO.Streams;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.IO.TMX
{
    public class TMXReaderSettings
    {
        public TMXReaderSettings(TUStreamContext context, bool validateAgainstSchema, bool resolveNeutralCultures, bool plainText)
        {
            Context = context;
            ValidateAgainstSchema = validateAgainstSchema;
            ResolveNeutralCultures = resolveNeutralCultures;
            PlainText = plainText;
        }

        /// <summary>The language direction units are read for.</summary>
        public TUStreamContext Context { get; private set; }

        /// <summary>Asked for, but no TMX schema is at hand: the reader checks that the file is well-formed XML only.</summary>
        public bool ValidateAgainstSchema { get; set; }

        /// <summary>A variant in another region of the language (en for en-US) counts as the culture.</summary>
        public bool ResolveNeutralCultures { get; set; }

        /// <summary>Units without a variant in each culture of the direction are skipped; otherwise such a unit is an error.</summary>
        public bool SkipUnknownCultures { get; set; }

        /// <summary>Segments are read without their tags.</summary>
        public bool PlainText { get; set; }

        public TranslationMemory.ImportSettings.ImportTUProcessingMode CleanupMode { get; set; }

        /// <summary>Field names of the file mapped to the names units get.</summary>
        public Dictionary<string, string> FieldIdentifierMappings { get; set; }
    }

    /// <summary>The start of a TMX file with what its header tells.</summary>
    public class TMXStartOfInputEvent : StartOfInputEvent
    {
        public string SourceCultureName { get; set; }

        public string TargetCultureName { get; set; }

        public DateTime CreationDate { get; set; }

        public string CreationUser { get; set; }

        public string TMName { get; set; }

        public BuiltinRecognizers BuiltinRecognizers { get; set; }

        public FieldDefinitions Fields { get; set; }
    }

    public class TMXReader : IDisposable
    {
        private readonly TMXReaderSettings _settings;
        private readonly Stream _stream;
        private readonly XmlReader _reader;
        private bool _started;
        private bool _ended;

        public TMXReader(string fileName, TMXReaderSettings settings)
        {
            _settings = settings;
            _stream = File.OpenRead(fileName);
            bool gzip = _stream.ReadByte() == 0x1f & _stream.ReadByte() == 0x8b;
            _stream.Position = 0;
            Stream input = gzip ? new GZipStream(_stream, CompressionMode.Decompress) : _stream;
            _reader = XmlReader.Create(input, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
        }

        /// <summary>The &lt;tu&gt; elements met so far, read or skipped.</summary>
        public int RawTUsRead { get; private set; }

        /// <summary>The next event: the start (with the header), a unit, the end, then null.</summary>
        public Event Read()
        {
            if (!_started)
            {
                _started = true;
                return ReadHeader();
            }
            while (!_ended && _reader.Read())
            {
                if (_reader.NodeType == XmlNodeType.Element && _reader.Name == "tu")
                {
                    RawTUsRead++;
                    TranslationUnit tu = ReadTU();
                    if (tu != null)
                    {
                        return new TUEvent(tu);
                    }
                }
            }
            if (_ended)
            {
                return null;
            }
            _ended = true;
            return new EndOfInputEvent();
        }

        public void Dispose()
        {
            _reader.Close();
            _stream.Close();
        }

        private TMXStartOfInputEvent ReadHeader()
        {
            TMXStartOfInputEvent start = new TMXStartOfInputEvent { Fields = new FieldDefinitions() };
            if (!_reader.ReadToFollowing("header"))
            {
                return start;
            }
            start.SourceCultureName = _reader.GetAttribute("srclang");
            start.CreationUser = _reader.GetAttribute("creationid");
            start.CreationDate = ParseDate(_reader.GetAttribute("creationdate"));
            if (_reader.IsEmptyElement)
            {
                return start;
            }
            int depth = _reader.Depth;
            _reader.Read();
            while (!_reader.EOF && !(_reader.NodeType == XmlNodeType.EndElement && _reader.Depth == depth))
            {
                if (_reader.NodeType != XmlNodeType.Element || _reader.Name != "prop")
                {
                    _reader.Read();
                    continue;
                }
                string type = _reader.GetAttribute("type") ?? "";
                string value = _reader.ReadElementContentAsString();
                FieldValueType valueType;
                string name = SplitFieldType(type, out valueType);
                if (type == "x-TMName")
                {
                    start.TMName = value;
                }
                else if (type == "x-TargetCultureName")
                {
                    start.TargetCultureName = value;
                }
                else if (type == "x-Recognizers")
                {
                    start.BuiltinRecognizers = (BuiltinRecognizers)Enum.Parse(typeof(BuiltinRecognizers), value);
                }
                else if (name != null)
                {
                    Field field = start.Fields.Lookup(name);
                    if (field == null)
                    {
                        field = valueType == FieldValueType.SinglePicklist || valueType == FieldValueType.MultiplePicklist
                            ? new PicklistField(name, valueType) : new Field(name, valueType);
                        start.Fields.Add(field);
                    }
                    if (field is PicklistField && value.Length > 0)
                    {
                        ((PicklistField)field).Picklist.Add(value);
                    }
                }
            }
            return start;
        }

        /// <summary>Reads the &lt;tu&gt; the reader is on; null when it has no variant in each culture.</summary>
        private TranslationUnit ReadTU()
        {
            TranslationUnit tu = new TranslationUnit();
            SystemFields s = tu.SystemFields;
            s.CreationDate = ParseDate(_reader.GetAttribute("creationdate"));
            s.CreationUser = _reader.GetAttribute("creationid");
            s.ChangeDate = ParseDate(_reader.GetAttribute("changedate"));
            s.ChangeUser = _reader.GetAttribute("changeid");
            s.UseDate = ParseDate(_reader.GetAttribute("lastusagedate"));
            string count = _reader.GetAttribute("usagecount");
            s.UseCount = count == null ? 0 : int.Parse(count, CultureInfo.InvariantCulture);
            List<Segment> variants = new List<Segment>();
            int depth = _reader.Depth;
            _reader.Read();
            while (!_reader.EOF && !(_reader.NodeType == XmlNodeType.EndElement && _reader.Depth == depth))
            {
                if (_reader.NodeType == XmlNodeType.Element && _reader.Name == "prop")
                {
                    ReadProp(tu, _reader.GetAttribute("type") ?? "", _reader.ReadElementContentAsString());
                    continue;
                }
                if (_reader.NodeType == XmlNodeType.Element && _reader.Name == "tuv")
                {
                    CultureInfo culture = CultureInfoExtensions.GetCultureInfo(_reader.GetAttribute("xml:lang") ?? _reader.GetAttribute("lang") ?? "", true);
                    if (_reader.ReadToDescendant("seg"))
                    {
                        variants.Add(Clean(SegmentXml.Read(_reader, culture)));
                        continue;
                    }
                }
                _reader.Read();
            }
            tu.SourceSegment = FindVariant(variants, _settings.Context.SourceCulture);
            tu.TargetSegment = FindVariant(variants, _settings.Context.TargetCulture);
            if (tu.SourceSegment == null || tu.TargetSegment == null)
            {
                if (_settings.SkipUnknownCultures)
                {
                    return null;
                }
                throw new InvalidDataException(string.Format("A unit of the TMX file (number {0}) has no variant in {1} and {2}.",
                    RawTUsRead, _settings.Context.SourceCulture, _settings.Context.TargetCulture));
            }
            return tu;
        }

        private void ReadProp(TranslationUnit tu, string type, string value)
        {
            if (type == "x-ConfirmationLevel")
            {
                tu.ConfirmationLevel = (TranslationUnitConfirmationLevel)Enum.Parse(typeof(TranslationUnitConfirmationLevel), value);
                return;
            }
            if (type == "x-LastUsedBy")
            {
                tu.SystemFields.UseUser = value;
                return;
            }
            FieldValueType valueType;
            string name = SplitFieldType(type, out valueType);
            if (name == null)
            {
                return;
            }
            string mapped;
            if (_settings.FieldIdentifierMappings != null && _settings.FieldIdentifierMappings.TryGetValue(name, out mapped))
            {
                name = mapped;
            }
            FieldValue fieldValue = tu.FieldValues.Lookup(name);
            if (fieldValue == null)
            {
                fieldValue = FieldValue.Create(name, valueType);
                tu.FieldValues.Add(fieldValue);
            }
            fieldValue.Add(value);
        }

        /// <summary>The field name of an "x-name:ValueType" prop type, or null for other props.</summary>
        private static string SplitFieldType(string type, out FieldValueType valueType)
        {
            valueType = FieldValueType.Unknown;
            int colon = type.LastIndexOf(':');
            if (!type.StartsWith("x-") || colon < 0 || !Enum.IsDefined(typeof(FieldValueType), type.Substring(colon + 1)))
            {
                return null;
            }
            valueType = (FieldValueType)Enum.Parse(typeof(FieldValueType), type.Substring(colon + 1));
            return type.Substring(2, colon - 2);
        }

        private Segment FindVariant(List<Segment> variants, CultureInfo culture)
        {
            Segment found = variants.Find(v => v.Culture != null && string.Equals(v.Culture.Name, culture.Name, StringComparison.OrdinalIgnoreCase));
            if (found == null && _settings.ResolveNeutralCultures)
            {
                found = variants.Find(v => v.Culture != null && v.Culture.AreCompatible(culture));
            }
            if (found != null)
            {
                found.Culture = culture;
            }
            return found;
        }

        private Segment Clean(Segment segment)
        {
            if (_settings.PlainText)
            {
                segment.DeleteTags(Segment.DeleteTagsAction.RetainOriginal);
            }
            if (_settings.CleanupMode == TranslationMemory.ImportSettings.ImportTUProcessingMode.ProcessCleanedTUOnly)
            {
                foreach (SegmentElement element in segment.Elements)
                {
                    Text text = element as Text;
                    if (text != null)
                    {
                        text.Value = Regex.Replace(text.Value, @"\s+", " ");
                    }
                }
                Text first = segment.Elements.Count > 0 ? segment.Elements[0] as Text : null;
                Text last = segment.Elements.Count > 0 ? segment.Elements[segment.Elements.Count - 1] as Text : null;
                if (first != null)
                {
                    first.Value = first.Value.TrimStart();
                }
                if (last != null)
                {
                    last.Value = last.Value.TrimEnd();
                }
            }
            return segment;
        }

        private static DateTime ParseDate(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return default(DateTime);
            }
            return DateTime.ParseExact(value, TMXWriter.DateFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToLocalTime();
        }
    }
}
