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
    /// Builds pick list options for definitions; in XML they hang under the owner's Definition
    /// child.
    /// </summary>
    class PickListOptionDataTableHandler : ICeafDataTableHandler
    {
        private const string _idColumnName = "PickListOption:id";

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

            while (reader.Read())
            {
                XmlElement element = genericXmlDoc.CreateElement("PickListOption", Namespaces.CeafData);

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
                        // Requires a Definition child and a cd prefix in nsmgr, so the definition
                        // table must be read first.
                        case _idColumnName:
                            // Get the definition node where this element belongs.
                            node = objectMap[reader.GetInt32(i)].SelectSingleNode("cd:Definition", nsmgr);
                            break;
                        case "ltid":
                            element.SetAttribute("ltid", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        case "value":
                            element.SetAttribute("value", reader.GetString(i));
                            break;
                        // The default flag is marked present only when true, as in the object pass.
                        case "default":
                            if (reader.GetBoolean(i)) element.SetAttribute("default", "1");
                            break;
                        case "order":
                            element.SetAttribute("order", reader.GetInt16(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        case "pid":
                            element.SetAttribute("pid", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        default:
                            throw new NotImplementedException(String.Format(CultureInfo.CurrentUICulture,
                                "Processing of attribute [{0}] is not implemented on element [{1}].", 
                                reader.GetName(i), "PickListOption"));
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
        /// <param name="objectMap">The temporary map between the identifiers and ceaf objects.</param>
        /// <exception cref="ArgumentNullException">A required argument is null or empty.</exception>
        public void ToObjectModel(DbDataReader reader, ICeafObjectCollection collection, Dictionary<int, ICeafObject> objectMap)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            if (collection == null) throw new ArgumentNullException("collection");

            int idColumn = reader.GetOrdinal(_idColumnName);
            int ltidColumn = reader.GetOrdinal("ltid");
            int valueColumn = reader.GetOrdinal("value");
            int defaultColumn = reader.GetOrdinal("default");
            int orderColumn = reader.GetOrdinal("order");
            int pidColumn = reader.GetOrdinal("pid");

            // Options are added in row order, so the query order decides list order unless the
            // collection sorts by the order value.
            while (reader.Read())
            {
                // Get the definition instance.
                ICeafMetadataDefinition definition = (ICeafMetadataDefinition)
                    objectMap[reader.GetInt32(idColumn)];

                string value = reader.GetString(valueColumn);
                // Only the value is required; ltid, order and pid may be null, and a null default
                // counts as false.
                CeafPickListOption objPLO = new CeafPickListOption(value,
                        reader.IsDBNull(ltidColumn) ? null : (int?)reader.GetInt32(ltidColumn),
                        reader.IsDBNull(orderColumn) ? null : (int?)reader.GetInt16(orderColumn),
                        !(reader.IsDBNull(defaultColumn)) && reader.GetBoolean(defaultColumn),
                        reader.IsDBNull(pidColumn) ? null : (int?)reader.GetInt32(pidColumn));

                definition.PickListOptions.Add(objPLO);
            }
        }
    }
}
