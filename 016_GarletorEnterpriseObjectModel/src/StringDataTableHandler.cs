using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Xml;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
	/// <summary>
	/// Turns each row of a string table into a String element appended directly to the mapped
	/// object node, not to its definition.
	/// </summary>
	internal class StringDataTableHandler : ICeafDataTableHandler
	{
		private const String _idColumnName = "String:id";

		#region ICeafDataTableHandler Members

		/// <summary>
		/// Processes a list of CEAF data in the form of a database reader into a Xml document
		/// taking into account the object mapping between the data and the Xml document.
		/// </summary>
		/// <param name="reader">Database reader containing table data from one CEAF data file.</param>
		/// <param name="genericXmlDoc">A generic Xml document which the data is processed into.</param>
		/// <param name="objectMap">The object mappings for the current data set.</param>
		public void ToXml(DbDataReader reader, XmlDocument genericXmlDoc, Dictionary<Int32, XmlNode> objectMap, XmlNamespaceManager nsmgr)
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

			while (reader.Read())
			{
				XmlElement element = genericXmlDoc.CreateElement("String", "http://schemas.garletor.com/2008/CeafData");
				node = null;

				for (Int32 i = 0; i < reader.FieldCount; i++)
				{
					if (reader.IsDBNull(i) == false)
					{
						switch (reader.GetName(i))
						{
							case _idColumnName:
								// Unlike the definition-based handlers, the element is appended to
								// the mapped node itself.
								node = objectMap[reader.GetInt32(i)];
								break;
							case "defName":
								element.SetAttribute("defName", reader.GetString(i));
								break;
							case "value":
								element.SetAttribute("value", reader.GetString(i));
								break;
							case "order":
								// Numbers use the invariant culture so the attribute text is the
								// same whatever the thread culture, e.g. order 1200 stays "1200"
								// with no group separator.
								element.SetAttribute("order", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
								break;
							case "timestamp":
								element.SetAttribute("timestamp", reader.GetInt64(i).ToString(CultureInfo.InvariantCulture));
								break;
							default:
								// Only id, defName, value, order and timestamp are accepted; any
								// other non-null column aborts the conversion.
								throw new NotImplementedException(String.Format(CultureInfo.CurrentUICulture,
								  "Processing of attribute [{0}] is not implemented on element [{1}].",
								  reader.GetName(i),
								  "String"));
						}
					}
				}

				if (node == null)
				{
					throw new InvalidProgramException("Could not locate the object node.");
				}

				node.AppendChild(element);
			}
		}

		public void ToObjectModel(DbDataReader reader, ICeafObjectCollection collection, Dictionary<Int32, ICeafObject> objectMap)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			Int32 idOrdinal = reader.GetOrdinal(_idColumnName);
			Int32 defNameOrdinal = reader.GetOrdinal("defName");
			Int32 valueOrdinal = reader.GetOrdinal("value");
			// Order and timestamp ordinals are resolved, so both columns must exist, but only
			// defName and value reach the object model.
			Int32 orderOrdinal = reader.GetOrdinal("order");
			Int32 timeStampOrdinal = reader.GetOrdinal("timestamp");

			while (reader.Read())
			{
				ICeafObject obj = objectMap[reader.GetInt32(idOrdinal)];

				// A null defName or value throws from GetString, where ToXml would simply leave
				// out the attribute.
				obj.AppendProperty(reader.GetString(defNameOrdinal), reader.GetString(valueOrdinal));
			}
		}

		#endregion
	}
}
