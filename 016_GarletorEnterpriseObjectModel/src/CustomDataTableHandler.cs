/*
 * Turns rows of custom property data from a database reader into either XML or object-model
 * properties. Each row carries the id of an owning object, which is looked up in a map the caller
 * supplies. ToXml appends a Custom element to that object's XML node, and ToObjectModel parses the
 * stored XML value and sets it as a property on the matching object. The map must already hold
 * every id the rows refer to.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Garletor.Enterprise.Api.ObjectModel;
using System.Data.Common;
using System.Globalization;

namespace Garletor.Enterprise.ObjectModel
{
    internal class CustomDataTableHandler : ICeafDataTableHandler
    {
        #region Internal Methods

        public void ToXml(DbDataReader reader, XmlDocument genericXmlDoc, Dictionary<int, XmlNode> objectMap, XmlNamespaceManager nsmgr)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (genericXmlDoc == null)
            {
                throw new ArgumentNullException("genericXmlDoc");
            }

            XmlNode target = null;
            while (reader.Read())
            {
                // A new element and a cleared target for each row keep one row's owner from being
                // reused for the next row.
                XmlElement x = genericXmlDoc.CreateElement("Custom", ConstStrings.subSchemaNs);
                target = null;
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Null columns are skipped, so a row with a null id leaves target unset and
                    // fails the check below. Any column name not listed in the switch throws
                    // NotImplementedException.
                    if (!reader.IsDBNull(i))
                    {
                        switch (reader.GetName(i))
                        {
                            case _idColumnName:
                                int targetId = reader.GetInt32(i);
                                // Indexing the dictionary throws KeyNotFoundException when the id
                                // is not in the map.
                                target = objectMap[targetId];                               
                                break;
                            case "defName":
                                x.SetAttribute("defName", reader.GetString(i));
                                break;
                            case "value":
                                // InnerXml parses the stored text as markup, so the value must be
                                // well-formed XML content; it becomes the element's children.
                                x.InnerXml = reader.GetString(i);
                                break;
                            case "order":
                                x.SetAttribute("order", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                                break;
                            case "timestamp":
                                x.SetAttribute("timestamp", reader.GetInt64(i).ToString(CultureInfo.InvariantCulture));
                                break;
                            default:
                                throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, ConstStrings.UnimplementedAttribute,
                                    reader.GetName(i), "Custom"));
                        }
                    }
                }

                if (target == null)
                {
                    throw new InvalidProgramException("Could not locate the object node.");
                }
                target.AppendChild(x);
            }
        }

        public void ToObjectModel(DbDataReader reader, ICeafObjectCollection collection, Dictionary<int, ICeafObject> objectMap)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Ordinals are looked up once, before the loop, so each of these columns must be
            // present in the result set.
            int idOrdinal = reader.GetOrdinal(_idColumnName);
            int defNameOrdinal = reader.GetOrdinal("defName");
            int valueOrdinal = reader.GetOrdinal("value");
            int orderOrdinal = reader.GetOrdinal("order");
            int timestampOrdinal = reader.GetOrdinal("timestamp");

            while (reader.Read())
            {
                ICeafObject target = objectMap[reader.GetInt32(idOrdinal)];
                XmlDocument x = new XmlDocument();
                // With no resolver set, the loaded value cannot pull in external entities or DTDs.
                x.XmlResolver = null;
                x.LoadXml(reader.GetString(valueOrdinal));
                target.SetProperty(reader.GetString(defNameOrdinal), x);
            }
        }

        #endregion

        private const string _idColumnName = "Custom:id";
    }
}
