using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Garletor.Enterprise.Api.ObjectModel;
using System.Data.Common;
using Garletor.Enterprise.Api;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Turns rows of the related object table into RelatedObject elements or into related object
    /// ids on objects already read.
    /// </summary>
    class RelatedObjectDataTableHandler : ICeafDataTableHandler
    {
        private const string _idColumnName = "RelatedObject:id";

        /// <summary>
        /// Reads data from the database table and converts it using the specified
        /// handler instance to the XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="DbDataReader"/> that contains database rows.</param>
        /// <param name="genericXmlDoc">The XML document holding the generic XML objects.</param>
        /// <param name="tmpObjectMap">The temporary map between the identifiers and XML nodes.</param>
        /// <param name="nsmgr">The namespace manager used to resolve prefixes.</param>
        /// <exception cref="ArgumentNullException">A required argument is null or empty.</exception>
        /// <exception cref="NotImplementedException">A column of the table is not supported.</exception>
        public void ToXml(DbDataReader reader, XmlDocument genericXmlDoc, Dictionary<int, XmlNode> tmpObjectMap, XmlNamespaceManager nsmgr)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            if (genericXmlDoc == null) throw new ArgumentNullException("genericXmlDoc");

            XmlNode node = null;

            while (reader.Read())
            {
                XmlElement element = genericXmlDoc.CreateElement("RelatedObject", Namespaces.CeafData);

                // Get the correct object node.
                node = null;

                // Iterate over all columns.
                for (int i = 0; i < reader.FieldCount; ++i)
                {
                    // Skip empty fields.
                    if (reader.IsDBNull(i)) continue;

                    // Build the element and its attributes.
                    switch (reader.GetName(i))
                    {
                        case _idColumnName:
                            // Get the node where this element belongs.
                            node = tmpObjectMap[reader.GetInt32(i)];
                            break;
                        case "defName":
                            element.SetAttribute("defName", reader.GetString(i));
                            break;
                        // The XML keeps both the related id and guid, while the object pass keeps
                        // only the guid.
                        case "rId":
                            element.SetAttribute("rId", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        case "rGuid":
                            element.SetAttribute("rGuid", reader.GetGuid(i).ToString().ToUpper(CultureInfo.InvariantCulture));
                            break;
                        // Order is read here as a 32-bit integer, unlike the 16-bit order in the
                        // definition and option tables.
                        case "order":
                            element.SetAttribute("order", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        case "timestamp":
                            element.SetAttribute("timestamp", reader.GetInt64(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        default:
                            throw new NotImplementedException(
                                String.Format(CultureInfo.CurrentUICulture,
                                    "Processing of attribute [{0}] is not implemented on element [{1}].", 
                                    reader.GetName(i), "RelatedObject"));
                    }
                }

                // The node can not be empty.
                if (node == null) throw new InvalidProgramException("Could not locate the object node.");

                // Append this element to the object node.
                node.AppendChild(element);
            }
        }

        /// <summary>
        /// Reads data from the database table and converts it using the specified
        /// handler instance to the object model representation.
        /// </summary>
        /// <param name="reader">The <see cref="DbDataReader"/> that contains database rows.</param>
        /// <param name="collection">A collection to store the returned objects in.</param>
        /// <param name="tmpObjectMap">The temporary map between the identifiers and ceaf objects.</param>
        /// <exception cref="ArgumentNullException">A required argument is null or empty.</exception>
        public void ToObjectModel
            (DbDataReader reader, ICeafObjectCollection collection, Dictionary<int, ICeafObject> tmpObjectMap)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            if (collection == null) throw new ArgumentNullException("collection");

            // The order and timestamp ordinals must exist even though neither is used per row, and
            // no rId column is required here.
            int idColumn = reader.GetOrdinal(_idColumnName);
            int defNameColumn = reader.GetOrdinal("defName");
            int rGuidColumn = reader.GetOrdinal("rGuid");
            int orderColumn = reader.GetOrdinal("order");
            int timestampColumn = reader.GetOrdinal("timestamp");

            while (reader.Read())
            {
                // Get the object instance.
                ICeafObject obj = tmpObjectMap[reader.GetInt32(idColumn)];

                // Store relation to other object.
                obj.AppendRelatedObjectId(
                    reader.GetString(defNameColumn),
                    reader.IsDBNull(rGuidColumn) ? (Guid?)null : (Guid?)reader.GetGuid(rGuidColumn));
            }
        }
    }
}
