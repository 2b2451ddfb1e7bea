/*
 * Stores a maximum object count keyed either by a definition name or by an audit filter action,
 * along with a direction. It converts these values to and from a "limit" element in the CeafQuery
 * XML namespace. The public constructors and the static Create methods build instances, and
 * Create(XmlReader) goes through a private constructor that fills the fields by calling ReadXml.
 * WriteXml writes the same attributes that ReadXml reads, with the action upper-cased on writing
 * and parsed case-insensitively on reading.
 */
using System;
using System.Globalization;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using BelroTec.Utilities;


namespace Garletor.Enterprise.ObjectModel
{
  internal class CeafQueryLimit : ICeafQueryLimit
  {
    #region Constructors

    public CeafQueryLimit()
    {
    }

    /// <summary>
    /// An empty name is rejected with ArgumentNullException just as a null one is, while maxObjects
    /// is stored without any range check.
    /// </summary>
    public CeafQueryLimit(string definitionName, int maxObjects)
    {
      if (string.IsNullOrEmpty(definitionName))
      {
        throw new ArgumentNullException("definitionName");
      }

      _definitionName = definitionName;
      _max = maxObjects;
    }

    public CeafQueryLimit(AuditFilterAction action, int maxObjects)
    {
      _action = action;
      _max = maxObjects;
    }

    /// <summary>
    /// Only reached through Create(XmlReader), so a reader-built instance is always filled by
    /// ReadXml before it is returned.
    /// </summary>
    private CeafQueryLimit(XmlReader reader)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("reader");
      }

      ReadXml(reader);
    }

    #endregion

    #region Public Static Methods

    public static ICeafQueryLimit Create(XmlReader reader)
    {
      return new CeafQueryLimit(reader);
    }

    public static ICeafQueryLimit Create(string limitXml)
    {
      if (string.IsNullOrEmpty(limitXml))
      {
        throw new ArgumentNullException("limitXml");
      }

      return XmlUtil.Deserialize<CeafQueryLimit>(limitXml);
    }

    #endregion

    #region Public Methods

    public string DefinitionName
    {
      get { return _definitionName; }
      set { _definitionName = value; }
    }

    public AuditFilterAction? Action
    {
      get { return _action; }
      set { _action = value; }
    }

    public int MaxObjects
    {
      get { return _max; }
      set { _max = value; }
    }

    public Direction Direction
    {
      get { return _dir; }
      set { _dir = value; }
    }

    public XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Reads every node to the end of the reader without breaking, so when several "limit" elements
    /// appear the last one's values win. Because Read is called before each test, the element must
    /// lie after the reader's current position.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("reader");
      }

      while (reader.Read())
      {
        if (reader.IsStartElement("limit", "http://schemas.garletor.com/2008/CeafQuery"))
        {
          string defName = reader.GetAttribute("defName");
          // defName takes precedence: when it is present the action attribute is not read at all.
          // Example: defName="Tasks" max="25" plus an action attribute yields the name Tasks and
          // 25, and the action keeps its previous value.
          if (!string.IsNullOrEmpty(defName))
          {
            _definitionName = defName;
          }
          else 
          {
            string action = reader.GetAttribute("action");
            if (!string.IsNullOrEmpty(action))
            {
              _action = (AuditFilterAction) Enum.Parse(typeof(AuditFilterAction), action, true);
            }
          }

          // max and dir are required, since a missing attribute makes int.Parse or Enum.Parse
          // throw. max uses the invariant culture to match how WriteXml formats it.
          _max = int.Parse(reader.GetAttribute("max"), CultureInfo.InvariantCulture);
          _dir = (Direction) Enum.Parse(typeof(Direction), reader.GetAttribute("dir"), true);
        }
      }
    }

    public void WriteXml(XmlWriter writer)
    {
      if (writer == null)
      {
        throw new ArgumentNullException("writer");
      }

      writer.WriteStartElement("limit", "http://schemas.garletor.com/2008/CeafQuery");
      
      if (!string.IsNullOrEmpty(_definitionName))
      {
        writer.WriteAttributeString("defName", _definitionName);
      }

      if (_action.HasValue)
      {
        // Upper-casing survives a round trip because ReadXml parses the action ignoring case; dir
        // is written with its plain enum name.
        writer.WriteAttributeString("action", _action.Value.ToString().ToUpperInvariant());
      }

      writer.WriteAttributeString("max", _max.ToString(CultureInfo.InvariantCulture));
      writer.WriteAttributeString("dir", _dir.ToString());
      writer.WriteEndElement();
    }

    #endregion

    #region Private Fields

    private string _definitionName;
    private AuditFilterAction? _action;
    private int _max;
    private Direction _dir;

    #endregion
  }
}
