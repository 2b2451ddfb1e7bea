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
	internal partial class CeafRelatedObjectType : CeafObjectTypeBase, ICeafRelatedObjectType, IXmlSerializable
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

		#endregion
	}

}
