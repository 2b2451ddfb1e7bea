using System;
using System.Xml;

using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel.Types
{
	/// <summary>
	/// Represents a Ceaf object that contains an unique identifier that references
	/// a related object.
	/// </summary>
	internal class CeafRelatedObject : CeafValueProperty<Guid>
	{
		#region Constructors

		/// <summary>
		/// Overloaded.  Initializes a new CeafRelatedObject object.
		/// </summary>
		public CeafRelatedObject() : base(MetadataDefinitionType.RelatedObject)
		{
		}

		/// <summary>
		/// Overloaded.  Initializes a new CeafRelatedObject object.
		/// </summary>
		public CeafRelatedObject(String definitionName, Guid value) : base(MetadataDefinitionType.RelatedObject, definitionName, value)
		{
		}

		/// <summary>
		/// Overloaded.  Initializes a new CeafRelatedObject object.
		/// </summary>
		public CeafRelatedObject(String definitionName, Guid value, Int32 order) : base(MetadataDefinitionType.RelatedObject, order, definitionName, value)
		{
		}

		/// <summary>
		/// Overloaded.  Initializes a new CeafRelatedObject object.
		/// </summary>
		public CeafRelatedObject(String definitionName, Guid? value) : base(MetadataDefinitionType.RelatedObject, definitionName, value)
		{
		}

		/// <summary>
		/// Overloaded.  Initializes a new CeafRelatedObject object.
		/// </summary>
		public CeafRelatedObject(String definitionName, Guid? value, Int32 order) : base(MetadataDefinitionType.RelatedObject, order, definitionName, value)
		{
		}
		#endregion

		#region CeafProperty Overridden Properties

		/// <summary>
		/// Gets the xml element name for this property object.
		/// </summary>
		public override String ElementName
		{
			// Written as a RelatedObject element with the value in the rGuid attribute.
			get { return "RelatedObject"; }
		}

		/// <summary>
		/// Gets the name of the xml attribute that holds the value for this property.
		/// </summary>
		public override String ValueAttributeName
		{
			get { return "rGuid"; }
		}

		#endregion

		#region CeafPropertyBase Overridden Methods

		/// <summary>
		/// Loads values from the xml reader for this object property.
		/// </summary>
		public override void ReadPropertyValueXml(XmlReader reader)
		{
			// A missing rGuid attribute gives a null string and the Guid constructor throws;
			// malformed text throws FormatException.
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			// Set the value attribute text as the property value (silent)
			SetValue(new Guid(reader.GetAttribute(ValueAttributeName)), false);
		}

		/// <summary>
		/// Writes values to the xml writer for this object property.
		/// </summary>
		public override void WritePropertyValueXml(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// The Guid is written in upper case with the invariant culture, e.g. "1a2b..." becomes
			// "1A2B...", so the output does not vary by culture.
			if (!IsNull)
			{
				// Write the value text as an attribute
				writer.WriteAttributeString(ValueAttributeName, Value.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture));
			}
			else
			{
				// Write the no-value attribute
				CeafPropertyBase.WriteIsEmptyAttribute(writer);
			}
		}

		#endregion

		#region Static Factory Methods

		/// <summary>
		/// Provides a quick means of generating an array of CeafRelatedObject object instances for 
		///  the passed in values using a single function.
		/// </summary>
		public static CeafRelatedObject[] ToArray(String definitionName, Guid[] values)
		{
			// A null or empty definition name is rejected with ArgumentNullException even when it
			// is only empty.
			if (String.IsNullOrEmpty(definitionName))
			{
				throw new ArgumentNullException("definitionName");
			}

			// Define the convert expression
			System.Linq.Expressions.Expression<Func<Guid, CeafRelatedObject>> function =
				n => new CeafRelatedObject(definitionName, n);

			// Each value in the array is turned into an item sharing the same definition name
			// through the base ToArray.
			return ToArray(function, values);
		}

		#endregion
	}
}
