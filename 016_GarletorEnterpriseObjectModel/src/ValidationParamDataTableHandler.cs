/*
 * Turns validation parameter rows into Param XML elements or CeafValidationParameter objects
 * attached to a validation that already exists. Finding that validation takes two steps. First the
 * id column leads through the map to the owning object's Definition, or to its metadata
 * definition. Then vid selects the validation with that vid. This relies on
 * ValidationDataTableHandler having run first. In the XML path a target that cannot be found
 * throws, while the object path skips that row.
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
	/// Defines a data handler for the database validation parameter table
	/// </summary>
	public class ValidationParamDataTableHandler : ICeafDataTableHandler
	{
		/// <summary>
		/// Column whose value is the key into the object map.
		/// </summary>
		private const String _idColumnName = "ValidationParameter:id";

		#region ICeafDataTableHandler Members

		/// <summary>
		/// Handles a database validation parameter table query for an object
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
				// One Param element per row. definition and validation are reset for each row, so
				// nothing found for one row carries over to the next.
				XmlElement paramElement = genericXmlDoc.CreateElement("Param", "http://schemas.garletor.com/2008/CeafData");
				XmlNode definition = null;
				XmlNode validation = null;
				for (Int32 i = 0; i < reader.FieldCount; i++)
				{
					if (!reader.IsDBNull(i))
					{
						switch (reader.GetName(i))
						{
							case _idColumnName:
								definition = objectMap[reader.GetInt32(i)].SelectSingleNode("cd:Definition", nsmgr);
								break;
							// The vid case uses definition, so the id column must come before vid
							// in the reader's field order. If it does not, this throws even though
							// the row has an id.
							case "vid":
								if (definition == null)
								{
									throw new InvalidProgramException("Could not locate the definition node.");
								}
								// For vid 3 this selects "cd:Validation[@vid=3]". That matches the
								// vid attribute ValidationDataTableHandler writes, and only the
								// first match is used.
								validation = definition.SelectSingleNode(String.Format(CultureInfo.InvariantCulture,
								                                             "{0}:{1}[@{2}={3}]",
								                                             "cd",
								                                             "Validation",
								                                             "vid",
								                                             reader.GetInt32(i)), nsmgr);
								break;
							case "name":
								// The name, value and order attributes are set only for non-null
								// columns.
								paramElement.SetAttribute("name", reader.GetString(i));
								break;
							case "value":
								paramElement.SetAttribute("value", reader.GetString(i));
								break;
							case "order":
								paramElement.SetAttribute("order", reader.GetInt32(i).ToString(CultureInfo.InvariantCulture));
								break;
							default:
								throw new NotImplementedException(String.Format(CultureInfo.CurrentUICulture,
								  "Processing of attribute [{0}] is not implemented on element [{1}].",
								  reader.GetName(i),
								  "Validation"));
						}
					}
				}

				// Reached when vid was null or no Validation child has that vid. The whole
				// conversion stops at that row.
				if (validation == null)
				{
					throw new InvalidProgramException("Could not locate the validation node.");
				}

				validation.AppendChild(paramElement);
			}
		}

		/// <summary>
		/// Handles a database validation parameter table query for an object collection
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

			// All five columns must be present in the result, because GetOrdinal throws for a
			// missing one.
			Int32 idOrdinal = reader.GetOrdinal(_idColumnName);
			Int32 vidOrdinal = reader.GetOrdinal("vid");
			Int32 nameOrdinal = reader.GetOrdinal("name");
			Int32 valueOrdinal = reader.GetOrdinal("value");
			Int32 orderOrdinal = reader.GetOrdinal("order");

			while (reader.Read())
			{
				// The cast throws InvalidCastException if the mapped object is not a metadata
				// definition.
				ICeafMetadataDefinition metadataDefinition = (ICeafMetadataDefinition)objectMap[reader.GetInt32(idOrdinal)];

				ICeafValidation validationDef;
				// A vid with no matching validation skips the row silently, which differs from the
				// XML path.
				if (metadataDefinition.Validations.TryGetValue(reader.GetInt32(vidOrdinal), out validationDef))
				{
					// name and value are read without null checks, so a null in either throws.
					var validationParameter = new CeafValidationParameter(reader.GetString(nameOrdinal), reader.GetString(valueOrdinal));
					// A null order leaves the parameter's Order at whatever the constructor set.
					if (!reader.IsDBNull(orderOrdinal))
					{
						validationParameter.Order = reader.GetInt32(orderOrdinal);
					}
					validationDef.AddParameter(validationParameter);
				}
			}
		}

		#endregion
	}
}
