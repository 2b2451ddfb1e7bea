/*
 * Reads boolean property rows from a database reader and applies them to owners that already
 * exist: Bit elements under XML object nodes, or properties on loaded objects. Each row finds its
 * owner through objectMap by the integer in the table-qualified id column. ToXml turns each
 * non-null column into an attribute, while ToObjectModel sets one property per row, named by the
 * row's definition column.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Xml;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    internal class BooleanDataTableHandler : ICeafDataTableHandler
	{
		#region Constants

		/// <summary>
		/// The constant pieces make the whole name a compile-time constant that can serve as a case
		/// label.
		/// </summary>
		private const string _idColumnName = StorageElements.DataTable_Bit + ":" + StorageElements.Field_id;

		#endregion
		
		#region ICeafDataTableHandler Members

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

			XmlNode objNode = null;

			while (reader.Read())
			{
				XmlElement bitElem = genericXmlDoc.CreateElement(CeafXmlElements.Bit, CeafXmlElements.Namespace);
				// Reset per row, so a row with a null id fails below instead of reusing the
				// previous row's node.
				objNode = null;

				for (int fieldCounter = 0; fieldCounter < reader.FieldCount; fieldCounter++)
				{
					if (reader.IsDBNull(fieldCounter))
					{
						continue;
					}

					switch (reader.GetName(fieldCounter))
					{
						case BooleanDataTableHandler._idColumnName:
							// Throws KeyNotFoundException if the id is not in objectMap.
							objNode = objectMap[reader.GetInt32(fieldCounter)];
							break;
						// The definition-name column is matched by the XML attribute constant, so
						// the query must alias the column to exactly that name.
						case CeafXmlElements.Attribute_defName:
							bitElem.SetAttribute(CeafXmlElements.Attribute_defName, reader.GetString(fieldCounter));
							break;
						case StorageElements.Field_value:
							// Written as "1" or "0" rather than as the text True or False.
							bitElem.SetAttribute(CeafXmlElements.Attribute_value, reader.GetBoolean(fieldCounter) ? "1" : "0");
							break;
						case StorageElements.Field_timestamp:
							bitElem.SetAttribute(CeafXmlElements.Attribute_timestamp, reader.GetInt64(fieldCounter).ToString(System.Globalization.CultureInfo.InvariantCulture));
							break;
						default:
							// Any other column name stops the whole conversion.
							throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, "Processing of attribute [{0}] is not implemented on element [{1}].", reader.GetName(fieldCounter), CeafXmlElements.Bit));
					}
				}

				if (objNode == null)
				{
					throw new InvalidProgramException("Could not locate the object node.");
				}

				objNode.AppendChild(bitElem);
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

			int idOrd = reader.GetOrdinal(BooleanDataTableHandler._idColumnName);
			int defIdOrd = reader.GetOrdinal(CeafXmlElements.Attribute_defName);
			int valueOrd = reader.GetOrdinal(StorageElements.Field_value);
			int timestampOrd = reader.GetOrdinal(StorageElements.Field_timestamp);

			while (reader.Read())
			{
				ICeafObject item = objectMap[reader.GetInt32(idOrd)];

				// GetBoolean is called without a null check, so the value column must hold a value
				// on every row.
				item.SetProperty(reader.GetString(defIdOrd), reader.GetBoolean(valueOrd));
			}
		}

		#endregion
	}
}
