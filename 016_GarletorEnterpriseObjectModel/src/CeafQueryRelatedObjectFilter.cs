/*
 * Pairs a definition name with a list of related object ids and converts them to and from a
 * "relatedObjectFilter" element whose ids are child "guid" elements in the CeafQuery namespace.
 * The constructors, the Values property and ReadXml fill a private list, and WriteXml emits one
 * "guid" element per entry in list order. A cap of 10 ids is checked only when an array comes in
 * through the constructor or the Values setter.
 */
using System;
using System.Collections.Generic;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml;
using System.Xml.Serialization;
using BelroTec.Utilities;

namespace Garletor.Enterprise.ObjectModel
{
  internal class CeafQueryRelatedObjectFilter : CeafQueryFilterBase, ICeafQueryRelatedObjectFilter
  {
    #region Constructors

    public CeafQueryRelatedObjectFilter()
    {
    }

    public CeafQueryRelatedObjectFilter(string definitionName, Guid relatedObjectId)
      : base(definitionName)
    {
      _relatedObjectIds = new List<Guid>(1);
      _relatedObjectIds.Add(relatedObjectId);
    }

    public CeafQueryRelatedObjectFilter(string definitionName, Guid[] relatedObjectIds)
      : base(definitionName)
    {
      // Arrays of 11 or more ids are rejected, while exactly 10 is accepted.
      if (relatedObjectIds.Length > 10)
      {
        throw new ArgumentException("A maximum of 10 related object ids can be specified.", "relatedObjectIds");
      }

      _relatedObjectIds = new List<Guid>(relatedObjectIds.Length);
      foreach (Guid id in relatedObjectIds)
      {
        _relatedObjectIds.Add(id);
      }
    }
    #endregion

    #region Public Static Methods

    public static ICeafQueryRelatedObjectFilter Create(XmlReader reader)
    {
      ICeafQueryRelatedObjectFilter filter = new CeafQueryRelatedObjectFilter();
      filter.ReadXml(reader);
      return filter;
    }

    public static ICeafQueryRelatedObjectFilter Create(string filterXml)
    {
      if (string.IsNullOrEmpty(filterXml))
      {
        throw new ArgumentNullException("filterXml");
      }

      return XmlUtil.Deserialize<CeafQueryRelatedObjectFilter>(filterXml);
    }

    #endregion
    #region Public Methods

    public Guid[] Values
    {
      // Creates an empty list on first access if none exists, then returns a copy, so changing the
      // returned array does not change the filter.
      get
      {
        if (_relatedObjectIds == null)
        {
          _relatedObjectIds = new List<Guid>();
        }

        return _relatedObjectIds.ToArray();
      }
      // Replaces the whole list rather than appending to it. The same 10-id cap applies, but it
      // raises InvalidOperationException instead of ArgumentException.
      set
      {
        if (value.Length > 10)
        {
          throw new InvalidOperationException("A maximum of 10 related object ids can be specified.");
        }

        _relatedObjectIds = new List<Guid>(value.Length);
        foreach (Guid id in value)
        {
          _relatedObjectIds.Add(id);
        }
      }
    }

    /// <summary>
    /// Walks forward from the reader's position: the opening element supplies defName, each "guid"
    /// element adds one id, and the matching end element stops the read. Example: an element with
    /// two guid children yields a two-id list. Ids are appended to any list already held, and no
    /// cap is checked here.
    /// </summary>
    public override void ReadXml(XmlReader reader)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("reader");
      }

      while (reader.Read())
      {
        if (reader.IsStartElement("relatedObjectFilter", "http://schemas.garletor.com/2008/CeafQuery"))
        {
          DefinitionName = reader.GetAttribute("defName");
        }
        else if (reader.IsStartElement("guid", "http://schemas.garletor.com/2008/CeafQuery"))
        {
          if (_relatedObjectIds == null)
          {
            _relatedObjectIds = new List<Guid>();
          }
          // Steps onto the text inside the guid element. Text that is not a valid Guid, or an
          // empty element, makes the Guid constructor throw FormatException.
          reader.Read();
          _relatedObjectIds.Add(new Guid(reader.Value));
        }
        else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "relatedObjectFilter")
        {
          // Moves past the closing tag so the caller resumes at the next node; that tag is matched
          // by local name only.
          reader.Read();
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

      writer.WriteStartElement("relatedObjectFilter", "http://schemas.garletor.com/2008/CeafQuery");
      writer.WriteAttributeString("defName", DefinitionName);

      // Guid.ToString gives the hyphenated 32-digit form, which the Guid constructor in ReadXml
      // parses back.
      foreach (Guid gid in _relatedObjectIds)
      {
        writer.WriteElementString("guid", "http://schemas.garletor.com/2008/CeafQuery", gid.ToString());
      }

      writer.WriteEndElement();
    }

    #endregion

    #region Private Fields

    private List<Guid> _relatedObjectIds;

    #endregion
  }
}
