using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BelroTec.Utilities;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// This class implements the ICeafQueryIntegerFilter interface.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711")]
    internal class CeafQueryIntegerFilter : CeafQueryFilterBase, ICeafQueryIntegerFilter
    {
        #region Constants 

        /// <summary>
        /// These are the operator strings on the wire. ReadXml matches them exactly and WriteXml
        /// emits them, so any change must be made on both sides.
        /// </summary>
        private const string _EQUAL = "EQUAL";
        private const string _GREATER_THAN = "GREATER THAN";
        /// <summary>
        /// This value includes the leading space; it is the form written to the wire and stored.
        /// ReadXml also accepts the form without the space that other producers send.
        /// </summary>
        private const string _LESS_THAN = " LESS THAN";
        private const string _LESS_THAN_UNSPACED = "LESS THAN";
        private const string _NOT_EQUAL = "NOT EQUAL";
        private const string _BETWEEN = "BETWEEN";
        private const string _NOT_BETWEEN = "NOT BETWEEN";

        #endregion Constants 

        #region Construction (2) 

        /// <summary>
        /// Empty constructor
        /// </summary>
        public CeafQueryIntegerFilter()
        {
        }

        /// <summary>
        /// Complete constructor
        /// </summary>
        /// <param name="definitionName">The definition name</param>
        /// <param name="op">The operator</param>
        /// <param name="value1">The first value</param>
        /// <param name="value2">The second value</param>
        public CeafQueryIntegerFilter(String definitionName, IntegerFilterOperator op, Int32 value1, Int32? value2)
            : base(definitionName)
        {
            _operator = op;
            _value1 = value1;
            // Null leaves _value2 unset, and WriteXml then omits the value2 attribute.
            if (value2 != null)
            {
                _value2 = new Int32?(value2.Value);
            }
        }

        #endregion Construction 

        #region Fields 

        private Int32 _value1;
        private Int32? _value2;
        private IntegerFilterOperator _operator;
        #endregion Fields 

        #region Static (2) 

        /// <summary>
        /// Create method reads the ICeafQuery xml into this query filter.
        /// </summary>
        /// <param name="reader">An XmlReader implementation reading the ICeafQuery document</param>
        /// <returns>ICeafQueryIntegerFilter populated with the xml contents</returns>
        public static ICeafQueryIntegerFilter Create(XmlReader reader)
        {
            ICeafQueryIntegerFilter filter = new CeafQueryIntegerFilter();
            ((IXmlSerializable)filter).ReadXml(reader);
            return filter;
        }

        /// <summary>
        /// Create a query from an XML query.
        /// </summary>
        /// <param name="filterXml">The XML query document</param>
        /// <returns>An ICeafQueryIntegerFilter populated with the XML contents</returns>
        public static ICeafQueryIntegerFilter Create(string filterXml)
        {
            if (String.IsNullOrEmpty(filterXml))
            {
                throw new ArgumentNullException("filterXml");
            }

            return XmlUtil.Deserialize<CeafQueryIntegerFilter>(filterXml);
        }

        #endregion Static 

        #region Properties (3) 

        /// <summary>
        /// Gets or sets the operator for this integer filter
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822")]
        public IntegerFilterOperator FilterOperator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        /// <summary>
        /// Gets or sets the value 1 for this integer filter
        /// </summary>
        public Int32 Value1
        {
            get { return _value1; }
            set { _value1 = value; }
        }

        /// <summary>
        /// Gets or sets the value 2 for this integer filter. If this property is not specified
        /// then the FilterOperator value must not be BETWEEN or NOT_BETWEEN
        /// </summary>
        public Int32? Value2
        {
            get { return _value2; }
            set { _value2 = value; }
        }

        #endregion Properties 

        #region Overriden methods (2) 

        /// <summary>
        /// Overridden method to implement the XML serialization of the ICeafQueryIntegerFilter class.
        /// Implementation reads the integerFilter representation.
        /// </summary>
        /// <param name="reader">An XmlReader implementation that is able to read the representation of the
        /// integerFilter element</param>
        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Read is called before the first check, so the integerFilter element must come after
            // the reader's starting position.
            while (reader.Read())
            {
                if (reader.IsStartElement("integerFilter", "http://schemas.garletor.com/2008/CeafQuery"))
                {
                    DefinitionName = reader.GetAttribute("defName");
                    // Matching is case-sensitive and exact. An unknown or missing operator throws
                    // InvalidOperationException with the text that was received.
                    switch (reader.GetAttribute("operator"))
                    {
                        case _EQUAL:
                            _operator = IntegerFilterOperator.Equal;
                            break;
                        case _GREATER_THAN:
                            _operator = IntegerFilterOperator.GreaterThan;
                            break;
                        case _LESS_THAN:
                        case _LESS_THAN_UNSPACED:
                            _operator = IntegerFilterOperator.LessThan;
                            break;
                        case _NOT_EQUAL:
                            _operator = IntegerFilterOperator.NotEqual;
                            break;
                        case _BETWEEN:
                            _operator = IntegerFilterOperator.Between;
                            break;
                        case _NOT_BETWEEN:
                            _operator = IntegerFilterOperator.NotBetween;
                            break;
                        default:
                            throw new InvalidOperationException(reader.GetAttribute("operator"));
                    }

                    // A value outside the Int32 range throws OverflowException, and a missing
                    // value throws ArgumentNullException.
                    _value1 = Int32.Parse(reader.GetAttribute("value1"), CultureInfo.InvariantCulture);
                    // When value2 is absent, any earlier _value2 stays as it was. It is not
                    // cleared.
                    if(!String.IsNullOrEmpty(reader.GetAttribute("value2")))
                    {
                        _value2 = Int32.Parse(reader.GetAttribute("value2"), CultureInfo.InvariantCulture);
                    }
                    reader.Skip();
                    break;
                }
            }
        }

        /// <summary>
        /// Overridden method to implement the XML serialization of the ICeafQueryIntegerFilter class.
        /// Implementation writes the integerFilter element representation.
        /// </summary>
        /// <param name="writer">An XmlWriter implementation that is able to write the representation of the
        /// integerFilter element</param>
        public override void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("integerFilter", "http://schemas.garletor.com/2008/CeafQuery");

            writer.WriteAttributeString("defName", DefinitionName);
            // An undefined enum value throws here, before any value attribute is written, so the
            // element is left open.
            switch (_operator)
            {
                case IntegerFilterOperator.Equal:
                    writer.WriteAttributeString("operator", _EQUAL);
                    break;
                case IntegerFilterOperator.GreaterThan:
                    writer.WriteAttributeString("operator", _GREATER_THAN);
                    break;
                case IntegerFilterOperator.LessThan:
                    writer.WriteAttributeString("operator", _LESS_THAN);
                    break;
                case IntegerFilterOperator.NotEqual:
                    writer.WriteAttributeString("operator", _NOT_EQUAL);
                    break;
                case IntegerFilterOperator.Between:
                    writer.WriteAttributeString("operator", _BETWEEN);
                    break;
                case IntegerFilterOperator.NotBetween:
                    writer.WriteAttributeString("operator", _NOT_BETWEEN);
                    break;
                default:
                    throw new InvalidOperationException(_operator.ToString());
            }

            writer.WriteAttributeString("value1", _value1.ToString(CultureInfo.InvariantCulture));
            // value2 is written regardless of the operator, for example with Equal. Nothing checks
            // that Between has a second value.
            if (_value2 != null)
            {
                writer.WriteAttributeString("value2", _value2.Value.ToString(CultureInfo.InvariantCulture));
            }
            writer.WriteEndElement();
        }

        #endregion Overriden methods 
    }
}
