/*
 * Describes one validation rule: an id, an optional localized text id, an optional regular
 * expression pattern, an optional script function name and a list of named parameters. An instance
 * is filled either by the constructor plus AddParameter or the Parameters setter, or from a
 * Validation element through Create and ReadXml. ReadXml hands each nested Param element to
 * CeafValidationParameter.Create. WriteXml emits the same Validation element with its Param
 * children, so instances can be written out and read back.
 */
using System;
using System.Collections.Generic;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Garletor.Enterprise.ObjectModel
{
    public class CeafValidation : ICeafValidation, IXmlSerializable
    {
        private int? _localTextId;
        private int _validationId;
        private string _jsFunction;
        private string _regexPattern;
        /// <summary>
        /// Created on first use by the Parameters getter, AddParameter or ReadXml, and null until
        /// then. WriteXml treats null as having no parameters.
        /// </summary>
        private List<ICeafValidationParameter> _params;

        public CeafValidation(int validationId, int? localTextId, string regexPattern, string jsFunction)
        {
            _validationId = validationId;
            _localTextId = localTextId;
            _regexPattern = regexPattern;
            _jsFunction = jsFunction;
        }

        private CeafValidation(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            ReadXml(reader);
        }

        public static ICeafValidation Create(XmlReader reader)
        {
            return new CeafValidation(reader);
        }

        #region ICeafValidation Members

        public Regex RegularExpression
        {
            get
            {
                // A new Regex is compiled on every read; a null pattern gives null.
                if (_regexPattern == null)
                {
                    return null;
                }
                return new Regex(_regexPattern);
            }
            set
            {
                // Only the pattern text is kept. Options given to the Regex, such as
                // case-insensitivity, are not stored, so the next read builds a Regex without
                // them.
                _regexPattern = value.ToString();
            }
        }

        public ICeafValidationParameter[] Parameters
        {
            get
            {
                if (_params == null)
                {
                    _params = new List<ICeafValidationParameter>(1);
                }
                // Returns a copy, so changing the returned array does not change the stored list;
                // use AddParameter or the setter for that.
                return _params.ToArray();
            }
            set
            {
                // Replaces all previous parameters with the elements of the given array, keeping
                // their order.
                _params = new List<ICeafValidationParameter>(value.Length);
                foreach (ICeafValidationParameter v in value)
                {
                    _params.Add(v);
                }
            }
        }

        public void AddParameter(ICeafValidationParameter param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            if (_params == null)
            {
                _params = new List<ICeafValidationParameter>(1);
            }
            _params.Add(param);
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Reads up to and including the end of the first Validation element. Param elements are
            // added to any parameters already present, so reading into a populated instance
            // duplicates them.
            int validationDepth = -1;
            while (reader.Read())
            {
                reader.MoveToContent();
                // Comparing depth finds the matching end tag, so the end tags of nested elements
                // do not stop the loop. The extra Read leaves the reader just after the Validation
                // element.
                if (validationDepth >= 0 && reader.NodeType == XmlNodeType.EndElement && reader.Depth == validationDepth)
                {
                    reader.Read();
                    break;
                }
                // Only the first Validation start element sets the fields. The vid attribute is
                // required and is parsed with the invariant culture; ltid is optional, and when it
                // is absent any earlier value stays in place. An empty element has no end tag, so
                // the reader is moved past it and reading stops here.
                if (validationDepth < 0 && reader.IsStartElement("Validation", ConstStrings.subSchemaNs))
                {
                    validationDepth = reader.Depth;
                    _validationId = Int32.Parse(reader.GetAttribute("vid"), CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(reader.GetAttribute("ltid")))
                    {
                        _localTextId = Int32.Parse(reader.GetAttribute("ltid"), CultureInfo.InvariantCulture);
                    }
                    _regexPattern = reader.GetAttribute("regex");
                    _jsFunction = reader.GetAttribute("fn");
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                        break;
                    }
                }
                else if (reader.IsStartElement("Param", ConstStrings.subSchemaNs))
                {
                    if(_params == null)
                    {
                        _params = new List<ICeafValidationParameter>(1);
                    }
                    // The parameter reads its attributes at the current position without
                    // advancing, so the outer loop's next Read moves past it.
                    _params.Add(CeafValidationParameter.Create(reader));
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("Validation", ConstStrings.subSchemaNs);

            writer.WriteAttributeString("vid", _validationId.ToString(CultureInfo.InvariantCulture));
            
            if (_localTextId.HasValue)
            {
                writer.WriteAttributeString("ltid", _localTextId.Value.ToString(CultureInfo.InvariantCulture));
            }

            // Null and empty values for the pattern and the function are both left out, so after
            // writing and reading back either one becomes null.
            if (!string.IsNullOrEmpty(_regexPattern))
            {
                writer.WriteAttributeString("regex", _regexPattern);
            }

            if (!string.IsNullOrEmpty(_jsFunction))
            {
                writer.WriteAttributeString("fn", _jsFunction);
            }

            if (_params != null)
            {
                // Each parameter must also implement IXmlSerializable for this cast to succeed.
                // Parameters are written inside the Validation element in list order.
                foreach (ICeafValidationParameter p in _params)
                {
                    ((IXmlSerializable)p).WriteXml(writer);
                }
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
