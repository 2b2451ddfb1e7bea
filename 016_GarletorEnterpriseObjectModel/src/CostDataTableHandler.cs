/*
 * Reads cost rows from a database reader and applies each one to an owner that already exists.
 * Owners are found through objectMap by the integer in the table-qualified id column. ToXml builds
 * a Cost element per row, with definition name, decimal value, order and timestamp attributes
 * taken from the non-null columns, and appends it under the owner's XML node. ToObjectModel
 * instead sets a decimal property on the owning object, named by the row's definition column.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Xml;


using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    internal class CostDataTableHandler : ICeafDataTableHandler
	{
		#region Constants

		/// <summary>
		/// Joined at compile time, so the table-qualified column name can be used as a case label.
		/// </summary>
		private const string _idColumnName = StorageElements.DataTable_Cost + ":" + StorageElements.Field_id;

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
				// The element name is the literal "Cost" in the shared namespace; the error
				// message below uses the same literal.
				XmlElement numberElem = genericXmlDoc.CreateElement("Cost", CeafXmlElements.Namespace);

				// Reset per row, so a row with a null id throws below instead of attaching to the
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
						case CostDataTableHandler._idColumnName:
							// Throws KeyNotFoundException if the id is not in objectMap.
							objNode = objectMap[reader.GetInt32(fieldCounter)];
							break;

						// The definition-name column is matched by the XML attribute constant, so
						// the query must alias the column to that name.
						case CeafXmlElements.Attribute_defName:
							numberElem.SetAttribute(CeafXmlElements.Attribute_defName, reader.GetString(fieldCounter));
							break;

						case StorageElements.Field_value:
                            // The invariant culture keeps a point as the decimal separator, so
                            // 12.5 is written as "12.5" even where the current culture would write
                            // "12,5".
                            numberElem.SetAttribute(CeafXmlElements.Attribute_value, reader.GetDecimal(fieldCounter).ToString(System.Globalization.CultureInfo.InvariantCulture));
							break;
                        case StorageElements.Field_order:
                            numberElem.SetAttribute(CeafXmlElements.Attribute_order, reader.GetInt32(fieldCounter).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            break;

						case StorageElements.Field_timestamp:
                            numberElem.SetAttribute(CeafXmlElements.Attribute_timestamp, reader.GetInt64(fieldCounter).ToString(System.Globalization.CultureInfo.InvariantCulture));
							break;

						default:
							// Any other column name stops the whole conversion, so the query's
							// columns must match the cases above.
							throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, "Processing of attribute [{0}] is not implemented on element [{1}].", reader.GetName(fieldCounter), "Cost"));
					}
				}

				if (objNode == null)
				{
					throw new InvalidProgramException("Could not locate the object node.");
				}

				objNode.AppendChild(numberElem);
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
			int idOrd = reader.GetOrdinal(CostDataTableHandler._idColumnName);
			int defIdOrd = reader.GetOrdinal(CeafXmlElements.Attribute_defName);
			int valueOrd = reader.GetOrdinal(StorageElements.Field_value);
            int orderOrd = reader.GetOrdinal(StorageElements.Field_order);
			int timestampOrd = reader.GetOrdinal(StorageElements.Field_timestamp);

			while (reader.Read())
			{
				ICeafObject item = objectMap[reader.GetInt32(idOrd)];

                // GetDecimal is called without a null check, so the value column must hold a value
                // on every row.
                item.SetProperty(reader.GetString(defIdOrd), reader.GetDecimal(valueOrd));
			}
		}

		#endregion
	}
}
