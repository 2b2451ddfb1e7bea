using System;
using System.Xml;

using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel.Types
{
	/// <summary>
	/// Represents a Ceaf object that contains a unique identifier that references
	/// a unique character string.
	/// </summary>
	internal class CeafString : CeafReferenceProperty<String>
	{
		#region Constructors

		/// <summary>
		/// Overloaded.  Initializes a new CeafString object.
		/// </summary>
		public CeafString() : base(MetadataDefinitionType.String)
		{
		}

		/// <summary>
		/// Overloaded.  Initializes a new CeafString object.
		/// </summary>
		public CeafString(String definitionName, String value) : base(MetadataDefinitionType.String, definitionName, value)
		{
		}
		#endregion

		#region CeafProperty Overridden Properties

		/// <summary>
		/// Gets the xml element name for this property object.
		/// </summary>
		public override String ElementName
		{
			get { return "String"; }
		}

		#endregion

		#region CeafPropertyBase Overridden Methods

		/// <summary>
		/// Loads values from the xml reader for this object property.
		/// </summary>
		public override void ReadPropertyValueXml(XmlReader reader)
		{
			// ValueAttributeName is not overridden here, so the attribute name comes from the base
			// class.
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			// Set the value attribute text as the property value (silent)
			SetValue(reader.GetAttribute(ValueAttributeName), false);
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

			// A null value is written as the empty-marker attribute instead of a value attribute,
			// so null and an empty string stay distinct.
			if (!IsNull)
			{
				// Write the value text as an attribute
				writer.WriteAttributeString(ValueAttributeName, Value);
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
		/// Provides a quick means of generating an array of CeafString object instances for 
		///  the passed in values using a single function.
		/// </summary>
		public static CeafString[] ToArray(String definitionName, String[] values)
		{
			// An empty definition name is rejected the same way as null.
			if (String.IsNullOrEmpty(definitionName))
			{
				throw new ArgumentNullException("definitionName");
			}

			// Define the convert expression
			System.Linq.Expressions.Expression<Func<String, CeafString>> function =
				n => new CeafString(definitionName, n);

			// Each string becomes a CeafString with the same definition name; null entries reach
			// the constructor unchanged.
			return ToArray(function, values);
		}

		#endregion
	}
}
