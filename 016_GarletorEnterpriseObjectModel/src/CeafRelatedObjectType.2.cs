using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
	/// <summary>
	/// Represents an object type that is related to an existing object type.
	/// </summary>
	internal class CeafRelatedObjectType : CeafObjectTypeBase, ICeafRelatedObjectType, IXmlSerializable
	{
		// --------------------------------------------------------------------
		// Object initialization
		// --------------------------------------------------------------------

		/// <summary>
		/// Initializes an empty <see cref="CeafRelatedObjectType"/> instance.
		/// </summary>
		public CeafRelatedObjectType()
		{}

		/// <summary>
		/// Initializes a new <see cref="CeafRelatedObjectType"/> instance and reads
		/// XML using the specified reader.
		/// </summary>
		/// <param name="reader">An <see cref="XmlReader"/> instance.</param>
		private CeafRelatedObjectType(XmlReader reader)
		{
			// The null check runs before ReadXml so a null reader fails here rather than inside
			// the read.
			if (reader == null) { throw new ArgumentNullException("reader"); }

			this.ReadXml(reader);
		}

		/// <summary>
		/// Returns an instance of the <see cref="CeafRelatedObjectType"/> class
		/// using the specified xml reader.
		/// </summary>
		/// <param name="reader">An <see cref="XmlReader"/> instance.</param>
		/// <returns>A <see cref="CeafRelatedObjectType"/> instance.</returns>
		public static CeafRelatedObjectType Create(XmlReader reader)
		{
			// Create is the only way to build an instance from XML, since the reader constructor
			// is private.
			return new CeafRelatedObjectType(reader);
		}

		// --------------------------------------------------------------------
		// Methods
		// --------------------------------------------------------------------

		#region IXmlSerializable

		/// <summary>
		/// Returns null for custom xml serialization.
		/// </summary>
		/// <returns>null.</returns>
		public XmlSchema GetSchema()
		{
			// Returning null is the usual IXmlSerializable convention; the shape of the XML is
			// fixed by ReadXml and WriteXml.
			return null;
		}

		/// <summary>
		/// Reads an object type from xml using the specified reader.
		/// </summary>
		/// <param name="reader">An <see cref="XmlReader"/> instance.</param>
		public void ReadXml(XmlReader reader)
		{
			if (reader == null) { throw new ArgumentNullException("reader"); }

			// If the reader is not on a relObjType start element in the query namespace, nothing
			// is read and the instance keeps its current values.
			if (reader.IsStartElement("relObjType", "http://schemas.vendor.example/2008/CeafQuery"))
			{
				// The subtree reader stops at the end of this relObjType element, so the loop
				// below cannot run past it into sibling elements.
				XmlReader subTreeReader = reader.ReadSubtree();

				if (subTreeReader.Read())
				{
					// The first Read positions on the relObjType element itself, so type and
					// options are taken from its attributes before any child is visited.
					ReadTypeAndOptions(subTreeReader);

					while (subTreeReader.Read())
					{
						// Definition Element
						if (reader.IsStartElement("def", "http://schemas.vendor.example/2008/CeafQuery"))
						{
							ReadDefinitionName(reader);
						}
						// Object Element
						else if (reader.IsStartElement("obj", "http://schemas.vendor.example/2008/CeafQuery"))
						{
							ReadObject(reader);
						}

						// Related Object Type Element
						if (reader.IsStartElement("relObjType", "http://schemas.vendor.example/2008/CeafQuery"))
						{
							// This chain is checked after the def/obj chain on every pass, so one
							// pass can handle a def or obj element and then a relObjType,
							// childObjType or limit element.
							ReadRelatedObjectType(reader);
						}
						// Child Object Type Element
						else if (reader.IsStartElement("childObjType", "http://schemas.vendor.example/2008/CeafQuery"))
						{
							ReadChildObjectType(reader);
						}
						else if (reader.IsStartElement("limit", "http://schemas.vendor.example/2008/CeafQuery")) 
						{
							this.Limit = CeafQueryLimit.Create(reader);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the current object type to the specified writer using xml.
		/// </summary>
		/// <param name="writer">An <see cref="XmlWriter"/> instance.</param>
		public void WriteXml(XmlWriter writer)
		{
			if (writer == null) { throw new ArgumentNullException("writer"); }

			// Element order on output is type and options, limit, definition names, object GUIDs,
			// then related and child types.
			writer.WriteStartElement("relObjType", "http://schemas.vendor.example/2008/CeafQuery");

			WriteTypeAndOptions(writer);
			WriteLimit(writer);
			WriteDefinitionNames(writer);
			WriteObjectGuids(writer);

			// Related and child types are written only when their collections are non-null, so a
			// null collection leaves no element at all.
			if (this.RelatedObjectTypes != null)
			{
				WriteRelatedObjects(writer);
			}

			if (this.ChildObjectTypes != null)
			{
				WriteChildObjects(writer);
			}

			writer.WriteEndElement();
		}

		#endregion
	}

}
