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
    /// Turns rows of the integer value table into Integer elements or into integer properties of
    /// objects already read.
    /// </summary>
    class IntegerDataTableHandler : ICeafDataTableHandler
    {
        private const string _idColumnName = "Integer:id";

        /// <summary>
        /// Reads data from the database table and converts it using the specified
        /// handler instance to the XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="DbDataReader"/> that contains database rows.</param>
        /// <param name="genericXmlDoc">The XML document holding the generic XML objects.</param>
        /// <param name="objectMap">The temporary map between the identifiers and XML nodes.</param>
        /// <param name="nsmgr">The namespace manager used to resolve prefixes.</param>
        /// <exception cref="ArgumentNullException">A required argument is null or empty.</exception>
        /// <exception cref="NotImplementedException">A column of the table is not supported.</exception>
        public void ToXml(DbDataReader reader, XmlDocument genericXmlDoc, Dictionary<int, XmlNode> objectMap, XmlNamespaceManager nsmgr)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            if (genericXmlDoc == null) throw new ArgumentNullException("genericXmlDoc");

            XmlNode node = null;

            // Rows are attached to objects by id, so the object table must be read first.
            while (reader.Read())
            {
                XmlElement element = genericXmlDoc.CreateElement("Integer", Namespaces.CeafData);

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
                        // An id not present in the map throws KeyNotFoundException; a null id
                        // leaves the node unset and fails below.
                        case _idColumnName:
                            // Get the node where this element belongs.
                            node = objectMap[reader.GetInt32(i)];
                            break;
                        case "defName":
                            element.SetAttribute("defName", reader.GetString(i));
                            break;
                        case "value":
                            element.SetAttribute("value", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        // The timestamp is a 64-bit value written with the invariant culture so it
                        // round-trips without group separators.
                        case "timestamp":
                            element.SetAttribute("timestamp", reader.GetInt64(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        case "order":
                            element.SetAttribute("order", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        // Unknown columns abort the read.
                        default:
                            throw new NotImplementedException(String.Format(CultureInfo.CurrentUICulture,
                                "Processing of attribute [{0}] is not implemented on element [{1}].", 
                                reader.GetName(i), "Integer"));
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
        /// <param name="objectMap">The temporary map between the identifiers and ceaf objects.</param>
        /// <exception cref="ArgumentNullException">A required argument is null or empty.</exception>
        public void ToObjectModel
            (DbDataReader reader, ICeafObjectCollection collection, Dictionary<int, ICeafObject> objectMap)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            if (collection == null) throw new ArgumentNullException("collection");

            // The order and timestamp ordinals are looked up, so both columns must exist even
            // though neither is used per row.
            int idColumn = reader.GetOrdinal(_idColumnName);
            int defNameColumn = reader.GetOrdinal("defName");
            int valueColumn = reader.GetOrdinal("value");
            int orderColumn = reader.GetOrdinal("order");
            int timestampColumn = reader.GetOrdinal("timestamp");

            while (reader.Read())
            {
                // Get the object instance.
                ICeafObject obj = objectMap[reader.GetInt32(idColumn)];

                // Set the object property.
                obj.SetProperty(reader.GetString(defNameColumn), (int?)reader.GetInt32(valueColumn));
            }
        }
    }
}
