/*
 * Turns rows of collection info, an object type with limit and total counts, into XML or into
 * CeafCollectionInfo objects. ToXml builds Info elements with objType, limit and total attributes,
 * which is the shape CeafCollectionInfo.ReadXml reads. ToObjectModel builds the objects directly
 * and adds them to the collection. Rows are attached to the document root or to the collection,
 * not to individual objects.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Garletor.Enterprise.Api.ObjectModel;
using System.Data.Common;
using System.Globalization;

namespace Garletor.Enterprise.ObjectModel
{
    internal class InfoDataTableHandler : ICeafDataTableHandler
    {
        #region Internal Methods

        public void ToXml(DbDataReader reader, XmlDocument genericXmlDoc, Dictionary<int, XmlNode> objectMap,
            XmlNamespaceManager nsmgr)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (genericXmlDoc == null)
            {
                throw new ArgumentNullException("genericXmlDoc");
            }

            while (reader.Read())
            {
                XmlElement info = genericXmlDoc.CreateElement("Info", ConstStrings.subSchemaNs);

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // A null column leaves its attribute off, and a later
                    // CeafCollectionInfo.ReadXml would then throw when it parses the missing limit
                    // or total.
                    if (!reader.IsDBNull(i))
                    {
                        switch (reader.GetName(i))
                        {
                            case "limit":
                                info.SetAttribute("limit", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                                break;
                            case "total":
                                info.SetAttribute("total", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                                break;
                            case _idColumnName:
                                info.SetAttribute("objType", reader.GetString(i));
                                break;
                            default:
                                throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, ConstStrings.UnimplementedAttribute,
                                    reader.GetName(i), "Info"));
                        }
                    }
                }
                // The document must already have a root element, and each row adds its own Info
                // element there in row order.
                genericXmlDoc.DocumentElement.AppendChild(info);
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

            int objTypeOrdinal = reader.GetOrdinal(_idColumnName);
            int limitOrdinal = reader.GetOrdinal("limit");
            int totalOrdinal = reader.GetOrdinal("total");
            while (reader.Read())
            {
                // The arguments follow the constructor's order of type, limit, total. A null or
                // empty type string makes the constructor throw.
                CeafCollectionInfo info = new CeafCollectionInfo(reader.GetString(objTypeOrdinal),
                    reader.GetInt32(limitOrdinal), reader.GetInt32(totalOrdinal));
                collection.AddInfo(info);
            }
        }

        #endregion

        private const string _idColumnName = "Info:objType";
    }
}
