/*
 * Reads audit rows from a database reader and attaches each one to an object that already exists.
 * Every row is matched to its owner through the caller's objectMap, keyed by the integer in the
 * table-qualified id column, so the owners must be created before this handler runs. ToXml walks
 * every column of each row by name and turns it into an Audit element appended under the owner's
 * XML node. ToObjectModel resolves the column ordinals once and adds a CeafAudit entry to the
 * owning object.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Xml;

using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.ObjectModel.Types;

namespace Garletor.Enterprise.ObjectModel
{
    internal class AuditDataTableHandler : ICeafDataTableHandler
	{
		#region Constants

		/// <summary>
		/// Both parts are constants, so the joined name is a compile-time constant and can be used
		/// as a switch case label; the id column must be named table, colon, field.
		/// </summary>
		private const string _idColumnName = StorageElements.DataTable_Audit + ":" + StorageElements.Field_id;

		#endregion

		#region ICeafTableHandler Members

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
				XmlElement auditElem = genericXmlDoc.CreateElement(CeafXmlElements.Audit, CeafXmlElements.Namespace);
				// Reset for every row so that a row whose id is null cannot attach its element to
				// the previous row's node.
				objNode = null;

				for (int fieldCounter = 0; fieldCounter < reader.FieldCount; fieldCounter++)
				{
					// A null cell adds no attribute; a null id leaves objNode null and ends in the
					// exception below.
					if (reader.IsDBNull(fieldCounter))
					{
						continue;
					}

					switch (reader.GetName(fieldCounter))
					{
						case AuditDataTableHandler._idColumnName:
							// The dictionary indexer throws KeyNotFoundException when the id has
							// no entry, so every audit row must belong to a mapped object.
							objNode = objectMap[reader.GetInt32(fieldCounter)];
							break;
						case StorageElements.Field_action:
							auditElem.SetAttribute(CeafXmlElements.Attribute_action, reader.GetString(fieldCounter));
							break;
						case StorageElements.Field_date:
							// Millisecond precision with the time-zone offset appended; the
							// literal T separates date and time, and the invariant culture keeps
							// the digits and separators the same on every machine.
							auditElem.SetAttribute(CeafXmlElements.Attribute_date, reader.GetDateTime(fieldCounter).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture));
							break;
						case StorageElements.Field_userId:
							// The default Guid text is the 36-character hyphenated form, and
							// upper-casing it gives one invariant spelling.
							auditElem.SetAttribute(CeafXmlElements.Attribute_userId, reader.GetGuid(fieldCounter).ToString().ToUpper(CultureInfo.InvariantCulture));
							break;
						case StorageElements.Field_message:
							auditElem.SetAttribute(CeafXmlElements.Attribute_message, reader.GetString(fieldCounter));
							break;
						default:
							// Any column not named above stops the conversion, so the query must
							// return only these columns.
							throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, "Processing of attribute [{0}] is not implemented on element [{1}].", reader.GetName(fieldCounter), CeafXmlElements.Audit));
					}
				}

				if (objNode == null)
				{
					throw new InvalidProgramException("Could not locate the object node.");
				}

				objNode.AppendChild(auditElem);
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

			// Looked up once before the loop, so each row is read by position rather than by name.
			int idOrd = reader.GetOrdinal(AuditDataTableHandler._idColumnName);
			int actionOrd = reader.GetOrdinal(StorageElements.Field_action);
			int dateOrd = reader.GetOrdinal(StorageElements.Field_date);
			int userIdOrd = reader.GetOrdinal(StorageElements.Field_userId);
			int messageOrd = reader.GetOrdinal(StorageElements.Field_message);

			while (reader.Read())
			{
				ICeafObject item = objectMap[reader.GetInt32(idOrd)];

			    // Only the message column is tested for null; date, action and user id are read
			    // directly and must hold values.
			    var val = new CeafAudit(reader.GetDateTime(dateOrd), reader.GetString(actionOrd),
			        reader.GetGuid(userIdOrd), (reader.IsDBNull(messageOrd) ? null : reader.GetString(messageOrd)));
				item.AddAudit(val);
			}
		}

		#endregion
	}
}
