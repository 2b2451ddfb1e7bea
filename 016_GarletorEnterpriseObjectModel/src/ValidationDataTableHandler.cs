/*
 * Turns rows of the validation table into one of two forms: Validation XML elements appended under
 * an object's Definition node, or CeafValidation entries added to a metadata definition's
 * Validations. Both paths find the owning object through the id column in a map that must already
 * hold that object, with its Definition node for the XML path. ValidationParamDataTableHandler
 * later finds these validations by vid, so its rows can only be attached after this handler has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Globalization;
using System.Xml;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
	/// <summary>
	/// Defines a data table handler for the database validation table
	/// </summary>
	public class ValidationDataTableHandler : ICeafDataTableHandler
	{
		/// <summary>
		/// Column whose value is the key into the object map.
		/// </summary>
		private const String _idColumnName = "Validation:id";

		#region ICeafDataTableHandler Members
		/// <summary>
		/// Handles a database validation table query for an object
		/// </summary>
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

			while (reader.Read())
			{
				// Each row gives one new element in the CeafData namespace. Attributes come only
				// from non-null columns, so a null ltid just leaves that attribute off.
				XmlElement validationElement = genericXmlDoc.CreateElement("Validation", "http://schemas.garletor.com/2008/CeafData");
				XmlNode definition = null;

				for (Int32 i = 0; i < reader.FieldCount; i++)
				{
					if (!reader.IsDBNull(i))
					{
						// Columns are matched by name, so their order in the reader does not
						// matter. Any other non-null column throws, so a column added to the query
						// needs its own case here.
						switch (reader.GetName(i))
						{
							case _idColumnName:
								// The "cd" prefix must be mapped in nsmgr. An id missing from the
								// map throws KeyNotFoundException. A node with no Definition child
								// leaves definition null.
								definition = objectMap[reader.GetInt32(i)].SelectSingleNode("cd:Definition", nsmgr);
								break;
							case "ltid":
								// InvariantCulture keeps the text culture-neutral, so 1234 is
								// written as "1234" with no group separator.
								validationElement.SetAttribute("ltid", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
								break;
							case "vid":
								validationElement.SetAttribute("vid", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
								break;
							case "regex":
								validationElement.SetAttribute("regex", reader.GetString(i));
								break;
							case "fn":
								validationElement.SetAttribute("fn", reader.GetString(i));
								break;
							default:
								throw new NotImplementedException(String.Format(CultureInfo.CurrentUICulture,
								  "Processing of attribute [{0}] is not implemented on element [{1}].",
								  reader.GetName(i),
								  "Validation"));
						}
					}
				}

				// Reached when the id column was null or its node had no Definition child. The
				// whole conversion stops at that row.
				if (definition == null)
				{
					throw new InvalidProgramException("Could not locate the definition node.");
				}

				definition.AppendChild(validationElement);
			}
		}

		/// <summary>
		/// Handles a database validation table query for an object collection
		/// </summary>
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

			// Ordinals are looked up once, before the loop. GetOrdinal throws if a column is
			// absent, so all five columns must be in the result even when their values are null.
			Int32 idOrdinal = reader.GetOrdinal(_idColumnName);
			Int32 ltidOrdinal = reader.GetOrdinal("ltid");
			Int32 vidOrdinal = reader.GetOrdinal("vid");
			Int32 regexOrdinal = reader.GetOrdinal("regex");
			Int32 functionOrdinal = reader.GetOrdinal("fn");

			while (reader.Read())
			{
				// The cast throws InvalidCastException if the mapped object is not a metadata
				// definition.
				ICeafMetadataDefinition metadataDefinition = (ICeafMetadataDefinition)objectMap[reader.GetInt32(idOrdinal)];

				// id and vid are read without a null check, so a null there throws. ltid, regex
				// and fn become null when the database value is null.
				var validationDefinition = new CeafValidation(reader.GetInt32(vidOrdinal),
				                                              reader.IsDBNull(ltidOrdinal) ? (int?) null : reader.GetInt32(ltidOrdinal),
				                                              reader.IsDBNull(regexOrdinal) ? null : reader.GetString(regexOrdinal),
				                                              reader.IsDBNull(functionOrdinal) ? null : reader.GetString(functionOrdinal));

				// The entry is keyed by vid, which is the key ValidationParamDataTableHandler
				// passes to TryGetValue.
				metadataDefinition.Validations.Add(reader.GetInt32(vidOrdinal), validationDefinition);
			}
		}

		#endregion
	}
}
