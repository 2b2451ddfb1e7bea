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
    /// Reads the object table; every other handler relies on the id map it fills, so it must run
    /// before them.
    /// </summary>
    class ObjectDataTableHandler : ICeafDataTableHandler
    {
        private const string _idColumnName = "Object:id";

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

            while (reader.Read())
            {
                XmlElement element = genericXmlDoc.CreateElement("Object", Namespaces.CeafData);

                // Iterate over all columns.
                for (int i = 0; i < reader.FieldCount; ++i)
                {
                    // Skip empty fields.
                    if (reader.IsDBNull(i)) continue;

                    // Build the element and its attributes.
                    switch (reader.GetName(i))
                    {
                        // The id is both written as an attribute and registered in the map; a
                        // duplicate id throws ArgumentException from Add.
                        case _idColumnName:
                            element.SetAttribute("id", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            tmpObjectMap.Add(reader.GetInt32(i), element);
                            break;
                        // GUIDs are written upper case in the default hyphenated form, for example
                        // 0F8FAD5B-D9CB-469F-A165-70867728950E.
                        case "guid":
                            element.SetAttribute("guid", reader.GetGuid(i).ToString().ToUpper(CultureInfo.InvariantCulture));
                            break;
                        case "objType":
                            element.SetAttribute("objType", reader.GetString(i));
                            break;
                        case "parentId":
                            element.SetAttribute("parentId", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        case "orgId":
                            element.SetAttribute("orgId", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        case "parentGuid":
                            element.SetAttribute("parentGuid", reader.GetGuid(i).ToString().ToUpper(CultureInfo.InvariantCulture));
                            break;
                        case "orgGuid":
                            element.SetAttribute("orgGuid", reader.GetGuid(i).ToString().ToUpper(CultureInfo.InvariantCulture));
                            break;
                        // Private, static and pending are marked only when stored true, as the
                        // flags in the definition handler are; readers take any such attribute as set.
                        case "private":
                            if (reader.GetBoolean(i)) element.SetAttribute("private", "1");
                            break;
                        case "static":
                            if (reader.GetBoolean(i)) element.SetAttribute("static", "1");
                            break;
                        case "pending":
                            if (reader.GetBoolean(i)) element.SetAttribute("pending", "1");
                            break;
                        case "timestamp":
                            element.SetAttribute("timestamp", reader.GetInt64(i).ToString(CultureInfo.InvariantCulture));
                            break;
                        default:
                            throw new NotImplementedException(String.Format(CultureInfo.CurrentUICulture,
                                "Processing of attribute [{0}] is not implemented on element [{1}].", reader.GetName(i), "Object"));
                    }
                }

                // Append to the root node.
                genericXmlDoc.DocumentElement.AppendChild(element);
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

            // Get the column ordinal for quick access.
            int idColumn = reader.GetOrdinal(_idColumnName);
            int guidColumn = reader.GetOrdinal("guid");
            int objTypeColumn = reader.GetOrdinal("objType");
            int parentIdColumn = reader.GetOrdinal("parentId");
            int orgIdColumn = reader.GetOrdinal("orgId");
            int parentGuidColumn = reader.GetOrdinal("parentGuid");
            int orgGuidColumn = reader.GetOrdinal("orgGuid");
            int privateColumn = reader.GetOrdinal("private");
            int staticColumn = reader.GetOrdinal("static");
            int pendingColumn = reader.GetOrdinal("pending");
            int timestampColumn = reader.GetOrdinal("timestamp");

            while (reader.Read())
            {
                // Get the object type.
                string objType = reader.GetString(objTypeColumn);

                // Create the object.
                ICeafObject obj = null;
                // The type code "mdf" is compared ordinally and case-sensitively; such rows become
                // metadata definitions, which the definition, object type and pick list option
                // handlers later cast to.
                if (objType.Equals("mdf"))
                {
                    obj = collection.CreateMetadataDefinition(false, false);
                }
                else
                {
                    obj = collection.CreateObject(objType, false, false);
                }

                // Get the id.
                int id = reader.GetInt32(idColumn);

                // Initialize the object.
                obj.Initialize(id, 
                    reader.GetGuid(guidColumn), 
                    reader.GetInt32(parentIdColumn), 
                    reader.GetInt32(orgIdColumn),
                    reader.GetGuid(parentGuidColumn), 
                    reader.GetGuid(orgGuidColumn), 
                    reader.IsDBNull(privateColumn) ? null : (bool?)reader.GetBoolean(privateColumn),
                    reader.IsDBNull(staticColumn) ? null : (bool?)reader.GetBoolean(staticColumn), 
                    reader.IsDBNull(pendingColumn) ? null : (bool?)reader.GetBoolean(pendingColumn));

                // Append to the collection.
                collection.Add(obj);

                // Store object in the temporary id to object map.
                tmpObjectMap.Add(id, obj);
            }
        }
    }
}
