/*
 * Reads date rows from a database reader and applies each one to an owner that already exists.
 * Owners are found through objectMap by the integer in the table-qualified id column. ToXml builds
 * a Date element per row from the non-null columns: definition name, a formatted date value, order
 * and timestamp. It then appends that element under the owner's XML node. ToObjectModel instead
 * sets a DateTime property on the owning object, named by the row's definition column.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Xml;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    internal class DateDataTableHandler : ICeafDataTableHandler
	{
		#region Constants

		/// <summary>
		/// Joined at compile time, so the table-qualified column name can be used as a case label.
		/// </summary>
		private const string _idColumnName = StorageElements.DataTable_Date + ":" + StorageElements.Field_id;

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
				XmlElement dateElem = genericXmlDoc.CreateElement(CeafXmlElements.Date, CeafXmlElements.Namespace);

				// Reset per row, so a row with a null id throws below instead of reusing the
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
						case DateDataTableHandler._idColumnName:
							// Throws KeyNotFoundException if the id is not in objectMap.
							objNode = objectMap[reader.GetInt32(fieldCounter)];
							break;

						// The definition-name column is matched by the XML attribute constant, so
						// the query must alias the column to that name.
						case CeafXmlElements.Attribute_defName:
							dateElem.SetAttribute(CeafXmlElements.Attribute_defName, reader.GetString(fieldCounter));
							break;

						case StorageElements.Field_value:
							// Millisecond precision with the time-zone offset appended; the
							// literal T separates date and time, and the invariant culture fixes
							// the digits and separators.
							dateElem.SetAttribute(CeafXmlElements.Attribute_value, reader.GetDateTime(fieldCounter).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", System.Globalization.CultureInfo.InvariantCulture));
							break;

                        case StorageElements.Field_order:
                            // Invariant text of the integer order, for example 3 becomes "3".
                            dateElem.SetAttribute(CeafXmlElements.Attribute_order, reader.GetInt32(fieldCounter).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            break;

						case StorageElements.Field_timestamp:
							dateElem.SetAttribute(CeafXmlElements.Attribute_timestamp, reader.GetInt64(fieldCounter).ToString(System.Globalization.CultureInfo.InvariantCulture));
							break;

						default:
							// Any other column name stops the whole conversion.
							throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, "Processing of attribute [{0}] is not implemented on element [{1}].", reader.GetName(fieldCounter), CeafXmlElements.Date));
					}
				}

				if (objNode == null)
				{
					throw new InvalidProgramException("Could not locate the object node.");
				}

				objNode.AppendChild(dateElem);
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

			// Resolved once before the loop so that each row is read by position.
			int idOrd = reader.GetOrdinal(DateDataTableHandler._idColumnName);
			int defIdOrd = reader.GetOrdinal(CeafXmlElements.Attribute_defName);
			int valueOrd = reader.GetOrdinal(StorageElements.Field_value);
            int orderOrd = reader.GetOrdinal(StorageElements.Field_order);
			int timestampOrd = reader.GetOrdinal(StorageElements.Field_timestamp);

			while (reader.Read())
			{
				ICeafObject item = objectMap[reader.GetInt32(idOrd)];

                // GetDateTime is called without a null check, so the value column must hold a
                // value on every row.
                item.SetProperty(reader.GetString(defIdOrd), reader.GetDateTime(valueOrd));
			}
		}

		#endregion
	}
}
