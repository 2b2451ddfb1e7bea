using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Xml;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
	/// <summary>
	/// Turns each row of a related-object-type table into a RelatedObjectType element under the
	/// Definition child of the object the row's id maps to.
	/// </summary>
	internal class RelatedObjectTypeDataTableHandler : ICeafDataTableHandler
	{
		private const String _idColumnName = "RelatedObjectType:id";

		#region ICeafDataTableHandler Members

		/// <summary>
		/// Processes a list of CEAF data in the form of a database reader into a Xml document
		/// taking into account the object mapping between the data and the Xml document.
		/// </summary>
		/// <param name="reader">Database reader containing table data from one CEAF data file.</param>
		/// <param name="genericXmlDoc">A generic Xml document which the data is processed into.</param>
		/// <param name="tmpObjectMap">The temporary object mappings for the current data set.</param>
		public void ToXml(DbDataReader reader, XmlDocument genericXmlDoc, Dictionary<Int32, XmlNode> tmpObjectMap, XmlNamespaceManager nsmgr)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (genericXmlDoc == null)
			{
				throw new ArgumentNullException("genericXmlDoc");
			}

			XmlNode node = null;

			// A new element is built per row and the target node is reset, so a row with a null or
			// absent id column cannot attach to the previous row's definition.
			while (reader.Read())
			{
				XmlElement element = genericXmlDoc.CreateElement("RelatedObjectType", "http://schemas.garletor.com/2008/CeafData");
				node = null;

				for (Int32 i = 0; i < reader.FieldCount; i++)
				{
					if (reader.IsDBNull(i) == false)
					{
						switch (reader.GetName(i))
						{
							case _idColumnName:
								// The id must already be a key in the map, otherwise the indexer
								// throws KeyNotFoundException; if the mapped node has no
								// cd:Definition child, node stays null and the row fails below.
								node = tmpObjectMap[reader.GetInt32(i)].SelectSingleNode("cd:Definition", nsmgr);
								break;
							case "type":
								element.SetAttribute("type", reader.GetString(i));
								break;
							default:
								// Any non-null column other than the id and "type" stops the whole
								// conversion, so a new column in the table needs a case here.
								throw new NotImplementedException(String.Format(CultureInfo.CurrentUICulture,
								  "Processing of attribute [{0}] is not implemented on element [{1}].",
								  reader.GetName(i),
								  "RelatedObjectType"));
						}
					}
				}

				if (node == null)
				{
					throw new InvalidProgramException("Could not locate the definition node.");
				}

				node.AppendChild(element);
			}
		}

		public void ToObjectModel(DbDataReader reader, ICeafObjectCollection collection, Dictionary<Int32, ICeafObject> tmpObjectMap)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// Ordinals are resolved once before reading; a missing column throws here, before any
			// row is processed.
			Int32 idOrdinal = reader.GetOrdinal(_idColumnName);
			Int32 typeOrdinal = reader.GetOrdinal("type");

			while (reader.Read())
			{
				// The mapped object must implement ICeafMetadataDefinition or the cast throws
				// InvalidCastException. A null "type" value makes GetString throw.
				ICeafMetadataDefinition metadataDef = (ICeafMetadataDefinition)tmpObjectMap[reader.GetInt32(idOrdinal)];

				metadataDef.RelatedObjectTypes.Add(reader.GetString(typeOrdinal));
			}
		}

		#endregion
	}
}
