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
    /// Turns rows of the definition table into Definition elements or into initialized metadata
    /// definitions, attaching each row to an object already read by its id.
    /// </summary>
    class DefinitionDataTableHandler : ICeafDataTableHandler
    {
        /// <summary>
        /// The column holding the owning object's id; the XML pass matches it by name and the
        /// object pass resolves it by ordinal.
        /// </summary>
        private const string _idColumnName = "Definition:id";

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

            // Every row must carry an id of an object already placed in the map, so the object
            // table has to be read before this one.
            while (reader.Read())
            {
                // The element is built before its owner is known because columns can arrive in any
                // order; it is attached only after every column has been seen.
                XmlElement element = genericXmlDoc.CreateElement("Definition", Namespaces.CeafData);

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
                        // The lookup throws KeyNotFoundException when no object with this id was
                        // read, and a null id leaves the node unset so the row fails below.
                        case _idColumnName:
                            // Get the node where this definition belongs.
                            node = tmpObjectMap[reader.GetInt32(i)];
                            break;
                        case "defName":
                            element.SetAttribute("defName", reader.GetString(i));
                            break;
                        case "defType":
                            element.SetAttribute("defType", reader.GetString(i));
                            break;
                        // Flags are written only when true; a false or null flag gives no
                        // attribute, so readers must treat a missing attribute as false.
                        case "required":
                            if (reader.GetBoolean(i)) element.SetAttribute("required", "1");
                            break;
                        case "key":
                            if (reader.GetBoolean(i)) element.SetAttribute("key", "1");
                            break;
                        case "readonly":
                            if (reader.GetBoolean(i)) element.SetAttribute("readonly", "1");
                            break;
                        case "pid":
                            element.SetAttribute("pid", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        case "array":
                            if (reader.GetBoolean(i)) element.SetAttribute("array", "1");
                            break;
                        case "localizable":
                            if (reader.GetBoolean(i)) element.SetAttribute("localizable", "1");
                            break;
                        case "system":
                            if (reader.GetBoolean(i)) element.SetAttribute("system", "1");
                            break;
                        // This null test never fails because null fields are skipped above; the
                        // column is read as a 16-bit integer.
                        case "order":
                            if (!(reader.IsDBNull(i)))
                                element.SetAttribute("order", reader.GetInt16(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        // Any column not listed here stops the whole read, so a new column in the
                        // query needs a case of its own.
                        default:
                            throw new NotImplementedException(
                                String.Format(CultureInfo.CurrentUICulture,
                                    "Processing of attribute [{0}] is not implemented on element [{1}].",
                                    reader.GetName(i), "Definition"));
                    }
                }

                // The node can not be empty.
                if (node == null) throw new InvalidProgramException("Could not locate the object node.");

                // Append this definition to the object node.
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

            // Every one of these columns must be in the result set, or GetOrdinal throws before
            // any row is read.
            int idColumn = reader.GetOrdinal(_idColumnName);
            int defNameColumn = reader.GetOrdinal("defName");
            int defTypeColumn = reader.GetOrdinal("defType");
            int requiredColumn = reader.GetOrdinal("required");
            int pidColumn = reader.GetOrdinal("pid");
            int orderColumn = reader.GetOrdinal("order");
            int keyColumn = reader.GetOrdinal("key");
            int readonlyColumn = reader.GetOrdinal("readonly");
            int arrayColumn = reader.GetOrdinal("array");
            int localizableColumn = reader.GetOrdinal("localizable");
            int systemColumn = reader.GetOrdinal("system");

            while (reader.Read())
            {
                // Get the definition instance.
                ICeafMetadataDefinition definition = (ICeafMetadataDefinition)tmpObjectMap
                    [reader.GetInt32(idColumn)];

                // The type name is parsed ignoring case, and an unknown name throws
                // ArgumentException; a null name or type throws rather than passing null.
                definition.InitializeMetadataDefinition(
                    reader.GetString(defNameColumn),
                    (MetadataDefinitionType)Enum.Parse(typeof(MetadataDefinitionType),
                        reader.GetString(defTypeColumn), true),
                    reader.IsDBNull(orderColumn) ? null :
                        (int?)reader.GetInt16(orderColumn),
                    reader.IsDBNull(pidColumn) ? null :
                        (int?)reader.GetInt32(pidColumn),
                    reader.IsDBNull(requiredColumn) ? null :
                        (bool?)reader.GetBoolean(requiredColumn),
                    reader.IsDBNull(keyColumn) ? null :
                        (bool?)reader.GetBoolean(keyColumn),
                    reader.IsDBNull(readonlyColumn) ? null :
                        (bool?)reader.GetBoolean(readonlyColumn),
                    reader.IsDBNull(arrayColumn) ? null :
                        (bool?)reader.GetBoolean(arrayColumn),
                    reader.IsDBNull(localizableColumn) ? null :
                        (bool?)reader.GetBoolean(localizableColumn),
                    reader.IsDBNull(systemColumn) ? null :
                        (bool?)reader.GetBoolean(systemColumn));
            }
        }
    }
}
