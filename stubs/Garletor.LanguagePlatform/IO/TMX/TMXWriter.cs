// Stand-in for the language platform's TMX writer (Garletor.LanguagePlatform.IO.TMX): writes a stream of
// unit events as a TMX 1.4 file.
//
// Layout: the header carries srclang, creationdate/creationid and props x-TMName,
// x-TargetCultureName, x-Recognizers and one x-<field>:<value type> prop per declared field (one per
// picklist item for picklist fields). A <tu> carries creationdate/creationid, changedate/changeid,
// lastusagedate, usagecount, props x-ConfirmationLevel, x-LastUsedBy and x-<field>:<value type>
// (one per value), then a <tuv> with a <seg> for the source and one for the target.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Garletor.LanguagePlatform.Core.Serialization;
using Garletor.LanguagePlatform.IO.Streams;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.IO.TMX
{
    public class TMXWriter : IEventReceiver, IDisposable
    {
        internal const string DateFormat = "yyyyMMdd'T'HHmmss'Z'";

        private readonly XmlWriter _writer;
        private readonly Stream _ownStream;
        private bool _started;
        private bool _ended;

        public TMXWriter(string fileName)
            : this(File.Create(fileName), true)
        {
        }

        /// <summary>Writes to the stream; closing the writer leaves the stream open.</summary>
        public TMXWriter(Stream stream)
            : this(stream, false)
        {
        }

        private TMXWriter(Stream stream, bool ownStream)
        {
            _ownStream = ownStream ? stream : null;
            _writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
        }

        public void Emit(Event e)
        {
            if (e is StartOfInputEvent)
            {
                WriteHeader(e as TMXStartOfInputEvent);
            }
            else if (e is TUEvent)
            {
                WriteHeader(null);
                WriteTU(((TUEvent)e).TranslationUnit);
            }
            else if (e is CommentEvent)
            {
                WriteHeader(null);
                _writer.WriteComment(((CommentEvent)e).Comment.Replace("--", "- -"));
                _writer.WriteWhitespace("\n");
            }
            else if (e is EndOfInputEvent)
            {
                WriteEnd();
            }
        }

        /// <summary>Ends the document if nobody did and closes the output.</summary>
        public void Close()
        {
            WriteEnd();
            _writer.Close();
            if (_ownStream != null)
            {
                _ownStream.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }

        private void WriteHeader(TMXStartOfInputEvent start)
        {
            if (_started)
            {
                return;
            }
            _started = true;
            _writer.WriteStartDocument();
            _writer.WriteStartElement("tmx");
            _writer.WriteAttributeString("version", "1.4");
            _writer.WriteWhitespace("\n");
            _writer.WriteStartElement("header");
            _writer.WriteAttributeString("creationtool", "Garletor.LanguagePlatform");
            _writer.WriteAttributeString("creationtoolversion", "1.0");
            _writer.WriteAttributeString("segtype", "sentence");
            _writer.WriteAttributeString("o-tmf", "Garletor TM");
            _writer.WriteAttributeString("adminlang", "en-US");
            _writer.WriteAttributeString("srclang", start != null && start.SourceCultureName != null ? start.SourceCultureName : "*all*");
            _writer.WriteAttributeString("datatype", "xml");
            if (start != null)
            {
                _writer.WriteAttributeString("creationdate", start.CreationDate.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture));
                if (start.CreationUser != null)
                {
                    _writer.WriteAttributeString("creationid", start.CreationUser);
                }
                WriteProp("x-TMName", start.TMName);
                WriteProp("x-TargetCultureName", start.TargetCultureName);
                WriteProp("x-Recognizers", start.BuiltinRecognizers.ToString());
                if (start.Fields != null)
                {
                    foreach (Field field in start.Fields)
                    {
                        string type = "x-" + field.Name + ":" + field.ValueType;
                        PicklistField list = field as PicklistField;
                        if (list == null || list.Picklist.Count == 0)
                        {
                            WriteProp(type, "");
                        }
                        else
                        {
                            list.Picklist.ForEach(item => WriteProp(type, item.Name));
                        }
                    }
                }
            }
            _writer.WriteEndElement();
            _writer.WriteWhitespace("\n");
            _writer.WriteStartElement("body");
            _writer.WriteWhitespace("\n");
        }

        private void WriteTU(TranslationUnit tu)
        {
            SystemFields s = tu.SystemFields;
            _writer.WriteStartElement("tu");
            WriteDate("creationdate", s.CreationDate);
            WriteAttribute("creationid", s.CreationUser);
            WriteDate("changedate", s.ChangeDate);
            WriteAttribute("changeid", s.ChangeUser);
            WriteDate("lastusagedate", s.UseDate);
            _writer.WriteAttributeString("usagecount", s.UseCount.ToString(CultureInfo.InvariantCulture));
            WriteProp("x-ConfirmationLevel", tu.ConfirmationLevel.ToString());
            WriteProp("x-LastUsedBy", s.UseUser);
            foreach (FieldValue value in tu.FieldValues)
            {
                foreach (string text in value.GetValues())
                {
                    WriteProp("x-" + value.Name + ":" + value.ValueType, text);
                }
            }
            WriteTuv(tu.SourceSegment);
            WriteTuv(tu.TargetSegment);
            _writer.WriteEndElement();
            _writer.WriteWhitespace("\n");
        }

        private void WriteTuv(Core.Segment segment)
        {
            _writer.WriteStartElement("tuv");
            _writer.WriteAttributeString("xml", "lang", null, segment.Culture == null ? "" : segment.Culture.Name);
            _writer.WriteStartElement("seg");
            SegmentXml.Write(_writer, segment);
            _writer.WriteEndElement();
            _writer.WriteEndElement();
        }

        private void WriteEnd()
        {
            if (_ended)
            {
                return;
            }
            WriteHeader(null);
            _ended = true;
            _writer.WriteEndElement();
            _writer.WriteWhitespace("\n");
            _writer.WriteEndElement();
            _writer.WriteEndDocument();
            _writer.Flush();
        }

        private void WriteProp(string type, string value)
        {
            if (value == null)
            {
                return;
            }
            _writer.WriteStartElement("prop");
            _writer.WriteAttributeString("type", type);
            _writer.WriteString(value);
            _writer.WriteEndElement();
        }

        private void WriteAttribute(string name, string value)
        {
            if (value != null)
            {
                _writer.WriteAttributeString(name, value);
            }
        }

        private void WriteDate(string name, DateTime value)
        {
            if (value != default(DateTime))
            {
                _writer.WriteAttributeString(name, value.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture));
            }
        }
    }
}
