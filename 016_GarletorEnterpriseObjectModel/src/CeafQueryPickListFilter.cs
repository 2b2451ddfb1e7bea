/*
 * Pairs a definition name with a single pick-list value and converts the pair to and from a
 * "picklistFilter" element with defName and value attributes in the CeafQuery namespace. The
 * definition name is held by the base class through DefinitionName, while the value is kept here,
 * and ReadXml and WriteXml use the same two attributes.
 */
using System;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using BelroTec.Utilities;

namespace Garletor.Enterprise.ObjectModel
{
  internal class CeafQueryPickListFilter : CeafQueryFilterBase, ICeafQueryPickListFilter
  {
    #region Constructors

    public CeafQueryPickListFilter()
    {
    }

    public CeafQueryPickListFilter(string definitionName, string pickListValue)
      : base(definitionName)
    {
      _pickListValue = pickListValue;
    }

    #endregion

    #region Public Static Methods

    /// <summary>
    /// There is no null check here; a null reader reaches ReadXml, which throws
    /// ArgumentNullException.
    /// </summary>
    public static ICeafQueryPickListFilter Create(XmlReader reader)
    {
      ICeafQueryPickListFilter filter = new CeafQueryPickListFilter();
      filter.ReadXml(reader);
      return filter;
    }

    public static ICeafQueryPickListFilter Create(string filterXml)
    {
      if (string.IsNullOrEmpty(filterXml))
      {
        throw new ArgumentNullException("filterXml");
      }

      return XmlUtil.Deserialize<CeafQueryPickListFilter>(filterXml);
    }

    #endregion

    #region Public Methods

    public string Value
    {
      get { return _pickListValue; }
      set { _pickListValue = value; }
    }

    public override void ReadXml(XmlReader reader)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("reader");
      }

      // Reading stops after the first "picklistFilter" element.
      while (reader.Read())
      {
        if (reader.IsStartElement("picklistFilter", "http://schemas.garletor.com/2008/CeafQuery"))
        {
          // A missing attribute leaves the matching property null.
          DefinitionName = reader.GetAttribute("defName");
          _pickListValue = reader.GetAttribute("value");
          // Skip moves past the whole element, including any content, leaving the reader on the
          // following node for the caller.
          reader.Skip();
          break;
        }
      }
    }

    public override void WriteXml(XmlWriter writer)
    {
      if (writer == null)
      {
        throw new ArgumentNullException("writer");
      }

      writer.WriteStartElement("picklistFilter", "http://schemas.garletor.com/2008/CeafQuery");
      writer.WriteAttributeString("defName", DefinitionName);
      writer.WriteAttributeString("value", _pickListValue);
      writer.WriteEndElement();
    }

    #endregion

    #region Private Fields

    private string _pickListValue;

    #endregion
  }
}
