using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel.Types
{
	/// <summary>
	/// Base class for all property data types (implements IXmlSerializable so the properties can be serialized as xml).
	/// </summary>
	internal abstract class CeafPropertyBase : IXmlSerializable, ICeafPropertyBase
	{
		private CeafPropertyBase()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CeafPropertyBase"/> class.
		/// Creates a new instance with the given type.
		/// </summary>
		/// <param name="propertyType">Type of the property.</param>
		public CeafPropertyBase(Type propertyType)
		{
			PropertyType = propertyType;
		}

		public CeafPropertyBase(Type propertyType, MetadataDefinitionType metadataDefinitionType)
			: this(propertyType)
		{
			MetadataDefinitionType = metadataDefinitionType;
		}

		public CeafPropertyBase(Type propertyType, MetadataDefinitionType metadataDefinitionType, int order)
			: this(propertyType, metadataDefinitionType)
		{
			Order = order;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the type of the metadata definition.
		/// </summary>
		/// <value>The type of the metadata definition.</value>
		public MetadataDefinitionType MetadataDefinitionType { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is new.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is new; otherwise, <c>false</c>.
		/// </value>
		public bool IsNew { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance is modified.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is modified; otherwise, <c>false</c>.
		/// </value>
		public bool IsModified { get; private set; }

		/// <summary>
		/// Gets or sets the timestamp.
		/// </summary>
		/// <value>The timestamp.</value>
		public long Timestamp { get; set; }

		/// <summary>
		/// Gets or sets the type of the property.
		/// </summary>
		/// <value>The type of the property.</value>
		protected Type PropertyType { get; set; }

		/// <summary>
		/// Gets a value indicating whether the type of this instrance is value type.
		/// </summary>
		/// <value><c>true</c> if this instance is value type; otherwise, <c>false</c>.</value>
		public bool IsValueType
		{
			// Throws if PropertyType is null, which only the private parameterless constructor
			// leaves it as.
			get { return PropertyType.IsValueType; }
		}

		/// <summary>
		/// Gets or sets the order in which this property should occur among other CEAF properties.
		/// </summary>
		/// <value>The order.</value>
		public int? Order { get; set; }

		/// <summary>
		/// Gets a value indicating whether the value of this property is null(empty).
		/// </summary>
		/// <value><c>true</c> if this instance is value null(empty); otherwise, <c>false</c>.</value>
		public virtual bool IsNull
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Gets the value of the object representation.
		/// </summary>
		/// <value>The object value.</value>
		public virtual object ObjectValue
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Gets the name of the element for the xml serialization.
		/// </summary>
		/// <value>The name of the element.</value>
		public virtual string ElementName
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Gets the name of the xml value attribute for the xml serialization.
		/// </summary>
		/// <value>The name of the value attribute.</value>
		public virtual string ValueAttributeName
		{
			get { return "value"; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Reads the xml property representation from the specified reader.
		/// </summary>
		/// <param name="reader">The xml reader.</param>
		public virtual void ReadPropertyValueXml(XmlReader reader)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Writes the xml property representation to the specified writer.
		/// </summary>
		/// <param name="writer">The xml writer.</param>
		public virtual void WritePropertyValueXml(XmlWriter writer)
		{
			throw new NotImplementedException();
		}

		#endregion Methods

		#region IXmlSerializable Members

		/// <summary>
		/// Gets the XML schema.
		/// </summary>
		/// <returns>An <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/> method.</returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public virtual void ReadXml(XmlReader reader)
		{
			// ReadXml reads only attributes of the current element and never advances the reader,
			// so the derived ReadPropertyValueXml is responsible for consuming the element.
			if (reader == null)
				throw new ArgumentNullException("reader");

			Name = reader.GetAttribute("defName");

			// A missing or empty timestamp attribute leaves Timestamp unchanged, which matches
			// WriteXml omitting the attribute when it is zero.
			if (!string.IsNullOrEmpty(reader.GetAttribute("timestamp")))
				Timestamp = long.Parse(reader.GetAttribute("timestamp"), CultureInfo.InvariantCulture);

			// A missing order attribute leaves Order null, and WriteOrderAtrtribute then writes
			// nothing, so an absent order survives a round trip.
			if (!string.IsNullOrEmpty(reader.GetAttribute("order")))
				Order = int.Parse(reader.GetAttribute("order"), CultureInfo.InvariantCulture);

			ReadPropertyValueXml(reader);
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public virtual void WriteXml(XmlWriter writer)
		{
			// The defaults write original timestamps, item ordering and read-only metadata; this
			// base implementation ignores options, but overrides such as CeafAudit test them.
			WriteXml(writer, CeafSerializationOptions.WriteOriginalTimestamp | CeafSerializationOptions.WriteItemOrdering | CeafSerializationOptions.WriteReadOnlyMetadata);
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="writer">The xml writer.</param>
		/// <param name="options">The serialization options.</param>
		public virtual void WriteXml(XmlWriter writer, CeafSerializationOptions options)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			writer.WriteStartElement(ElementName, "http://schemas.garletor.com/2008/CeafData");
			writer.WriteAttributeString("defName", Name);

			// Zero means no timestamp, so it is never written and a reader sees the attribute as
			// absent rather than "0".
			if (Timestamp != 0)
				writer.WriteAttributeString("timestamp", Timestamp.ToString(CultureInfo.InvariantCulture));

			// The value is written before order, so any attributes the derived class writes come
			// before "order" on the element.
			WritePropertyValueXml(writer);

			WriteOrderAtrtribute(writer);

			writer.WriteEndElement();
		}
		#endregion IXmlSerializable Members

		#region ICeafPropertyBase Members

		/// <summary>
		/// Occurs when the object is modified.
		/// </summary>
		public event EventHandler<EventArgs> Modified;

		/// <summary>
		/// Called when [modified].
		/// </summary>
		protected void OnModified()
		{
			// IsModified only goes from false to true here and has no public setter, so nothing in
			// this class clears it.
			if (!IsModified)
				IsModified = true;

			// The event is copied into no local, so a handler detaching on another thread between
			// the check and the call can cause a NullReferenceException.
			if (Modified == null)
				return;

			Modified(this, EventArgs.Empty);
		}

		#endregion ICeafPropertyBase Members

		/// <summary>
		/// Writes the IsEmpty attribute to the specified writer.
		/// </summary>
		/// <param name="writer">The writer.</param>
		protected static void WriteIsEmptyAttribute(XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			writer.WriteAttributeString("empty", "1");
		}

		/// <summary>
		/// Writes the order attribute to the specified writer.
		/// </summary>
		/// <param name="writer">The writer.</param>
		protected void WriteOrderAtrtribute(XmlWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");

			// Order is nullable so that "no order" can be told apart from order zero; zero is
			// still written.
			if (Order != null)
				writer.WriteAttributeString("order", Order.Value.ToString(CultureInfo.InvariantCulture));
		}
	}
}
