/*
 * Pairs a definition name with a string value, a comparison operator and a case-sensitivity flag,
 * and converts them to and from a "stringFilter" element in the CeafQuery namespace. The six
 * operators travel as fixed text constants shared by ReadXml and WriteXml, so each enum value maps
 * to one attribute value and back. Unlike the pick-list and related-object readers, ReadXml tests
 * the current node before advancing, so it also matches when the reader already sits on the
 * element.
 */
using System;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml;
using System.Xml.Serialization;
using BelroTec.Utilities;

namespace Garletor.Enterprise.ObjectModel
{
  internal class CeafQueryStringFilter : CeafQueryFilterBase, ICeafQueryStringFilter
  {
    #region Constructors

    public CeafQueryStringFilter()
    {
    }

    /// <summary>
    /// CaseSensitive starts false and changes only through its property or ReadXml.
    /// </summary>
    public CeafQueryStringFilter(string definitionName, StringFilterOperator op, string filterValue)
      : base(definitionName)
    {
      _operator = op;
      _filterValue  = filterValue;
    }

    #endregion

    #region Public Static Methods

    public static ICeafQueryStringFilter Create(XmlReader reader)
    {
      ICeafQueryStringFilter filter = new CeafQueryStringFilter();
      filter.ReadXml(reader);
      return filter;
    }

    public static ICeafQueryStringFilter Create(string filterXml)
    {
      if (string.IsNullOrEmpty(filterXml))
      {
        throw new ArgumentNullException("filterXml");
      }

      return XmlUtil.Deserialize<CeafQueryStringFilter>(filterXml);
    }

    #endregion

    #region Public Methods

    public StringFilterOperator FilterOperator
    {
      get { return _operator; }
      set { _operator = value; }
    }

    public bool CaseSensitive
    {
      get { return _caseSensitive; }
      set { _caseSensitive = value; }
    }

    public string Value
    {
      get { return _filterValue; }
      set { _filterValue = value; }
    }

    /// <summary>
    /// Loops until end of file; if no "stringFilter" element is found, the fields keep their
    /// previous values.
    /// </summary>
    public override void ReadXml(XmlReader reader)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("reader");
      }

      while (!reader.EOF)
      {
        if (reader.IsStartElement("stringFilter", "http://schemas.garletor.com/2008/CeafQuery"))
        {
          DefinitionName = reader.GetAttribute("defName");

          string opStr = reader.GetAttribute("operator");

          // Operator text is matched exactly and case-sensitively, including the space in the
          // negated forms. A missing attribute gives null, which lands in the default branch.
          switch (opStr)
          {
            case _EQUAL:
              _operator = StringFilterOperator.Equals;
              break;

            case _LIKE:
              _operator = StringFilterOperator.Like;
              break;

            case _CONTAINS:
              _operator = StringFilterOperator.Contains;
              break;

            case _NOT_EQUAL:
              _operator = StringFilterOperator.NotEquals;
              break;

            case _NOT_LIKE:
              _operator = StringFilterOperator.NotLike;
              break;

            case _NOT_CONTAINS:
              _operator = StringFilterOperator.NotContains;
              break;

            // Unknown text throws with that text as the message, so "equal" in lower case is
            // refused.
            default:
              throw new InvalidOperationException(reader.GetAttribute("operator"));
          }

          // Any non-empty value turns case sensitivity on, including "0". An absent attribute
          // leaves the flag unchanged rather than clearing it.
          if (!string.IsNullOrEmpty(reader.GetAttribute("caseSensitive")))
          {
            _caseSensitive = true;
          }

          _filterValue = reader.GetAttribute("value");
          // Skip leaves the reader after the element, and returning here stops at the first match.
          reader.Skip();
          return;
        }

        // Advances only when the current node did not match, since IsStartElement examines the
        // node in place.
        reader.Read();
      }
    }

    public override void WriteXml(XmlWriter writer)
    {
      if (writer == null)
      {
        throw new ArgumentNullException("writer");
      }

      writer.WriteStartElement("stringFilter", "http://schemas.garletor.com/2008/CeafQuery");
      writer.WriteAttributeString("defName", DefinitionName);

      // Enum values outside the six named ones, such as a cast integer, have no wire text and
      // throw.
      switch (_operator)
      {
        case StringFilterOperator.Equals:
          writer.WriteAttributeString("operator", _EQUAL);
          break;

        case StringFilterOperator.Like:
          writer.WriteAttributeString("operator", _LIKE);
          break;

        case StringFilterOperator.Contains:
          writer.WriteAttributeString("operator", _CONTAINS);
          break;

        case StringFilterOperator.NotEquals:
          writer.WriteAttributeString("operator", _NOT_EQUAL);
          break;

        case StringFilterOperator.NotLike:
          writer.WriteAttributeString("operator", _NOT_LIKE);
          break;

        case StringFilterOperator.NotContains:
          writer.WriteAttributeString("operator", _NOT_CONTAINS);
          break;

        default:
          throw new InvalidOperationException(_operator.ToString());
      }
      
      // The attribute is omitted when the flag is false, which a freshly created reader instance
      // treats as off.
      if (_caseSensitive)
      {
        writer.WriteAttributeString("caseSensitive", "1");
      }

      writer.WriteAttributeString("value", _filterValue);
      writer.WriteEndElement();
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Wire text for each operator, used by the switches in both ReadXml and WriteXml, so changing
    /// one of these changes both directions at once.
    /// </summary>
    private const string _EQUAL = "EQUAL";
    private const string _LIKE = "LIKE";
    private const string _CONTAINS = "CONTAINS";
    private const string _NOT_EQUAL = "NOT EQUAL";
    private const string _NOT_LIKE = "NOT LIKE";
    private const string _NOT_CONTAINS = "NOT CONTAINS";

    private StringFilterOperator _operator;
    private string _filterValue;
    private bool _caseSensitive;

    #endregion
  }
}
