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
    /// Adds allowed object types to definitions; in XML they go under the definition child of the
    /// owning object.
    /// </summary>
    class ObjectTypeDataTableHandler : ICeafDataTableHandler
    {
        private const string _idColumnName = "ObjectType:id";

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
                XmlElement element = genericXmlDoc.CreateElement("ObjectType", Namespaces.CeafData);

                // Get the correct definition node.
                node = null;

                // Iterate over all columns.
                for (int i = 0; i < reader.FieldCount; ++i)
                {
                    // Skip empty fields.
                    if (reader.IsDBNull(i)) continue;

                    // Build the element and its attributes.
                    switch (reader.GetName(i))
                    {
                        // The owner must already hold a Definition child in the cd namespace, so
                        // the definition table must be read first and nsmgr must bind the cd
                        // prefix; otherwise the node stays null and the row fails.
                        case _idColumnName:
                            // Get the definition node where this element belongs.
                            node = tmpObjectMap[reader.GetInt32(i)].SelectSingleNode("cd:Definition", nsmgr);
                            break;
                        case "type":
                            element.SetAttribute("type", reader.GetString(i));
                            break;
                        default:
                            throw new NotImplementedException(String.Format(CultureInfo.CurrentUICulture,
                                "Processing of attribute [{0}] is not implemented on element [{1}].", reader.GetName(i), "ObjectType"));
                    }
                }

                // The node can not be empty.
                if (node == null) throw new InvalidProgramException("Could not locate the definition node.");

                // Append this element to the definition node.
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
        public void ToObjectModel(DbDataReader reader, ICeafObjectCollection collection, Dictionary<int, ICeafObject> tmpObjectMap)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            if (collection == null) throw new ArgumentNullException("collection");

            int idColumn = reader.GetOrdinal(_idColumnName);
            int typeColumn = reader.GetOrdinal("type");

            // Each row adds one type; duplicate rows add the same type again unless the
            // ObjectTypes collection rejects them.
            while (reader.Read())
            {
                // Get the definition instance.
                ICeafMetadataDefinition definition = (ICeafMetadataDefinition)tmpObjectMap
                    [reader.GetInt32(idColumn)];

                definition.ObjectTypes.Add(reader.GetString(typeColumn));
            }
        }
    }
}
