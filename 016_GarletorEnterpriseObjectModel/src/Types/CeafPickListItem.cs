using System;
using System.Linq;
using System.Xml;

using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel.Types
{
	/// <summary>
	/// Represents a Ceaf object that contains a unique identifier that references
	/// a unique character string.
	/// </summary>
	internal class CeafPickListItem : CeafReferenceProperty<String>
	{
		#region Constructors

		/// <summary>
		/// Overloaded.  Initializes a new CeafPickListItem object.
		/// </summary>
		public CeafPickListItem() : base(MetadataDefinitionType.PickListItem)
		{
		}

		/// <summary>
		/// Overloaded.  Initializes a new CeafPickListItem object.
		/// </summary>
		public CeafPickListItem(String definitionName, String value) : base(MetadataDefinitionType.PickListItem, definitionName, value)
		{
		}
		#endregion

		#region CeafProperty Overridden Properties

		/// <summary>
		/// Gets the xml element name for this property object.
		/// </summary>
		public override String ElementName
		{
			// Written as a PickList element, not PickListItem, so the reader side must expect that
			// name.
			get { return "PickList"; }
		}

		#endregion

		#region CeafPropertyBase Overridden Methods

		/// <summary>
		/// Loads values from the xml reader for this object property.
		/// </summary>
		public override void ReadPropertyValueXml(XmlReader reader)
		{
			// A missing value attribute yields null, which is stored as the value without any
			// error.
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

			// A null value is written as the empty-marker attribute instead of the value
			// attribute.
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
		/// Provides a quick means of generating an array of CeafPickListItem object instances for 
		///  the passed in values using a single function.
		/// </summary>
		public static CeafPickListItem[] ToArray(String definitionName, String[] values)
		{
			// An empty definition name is rejected the same way as null.
			if (String.IsNullOrEmpty(definitionName))
			{
				throw new ArgumentNullException("definitionName");
			}

			// Define the convert expression
			System.Linq.Expressions.Expression<Func<String, CeafPickListItem>> function =
				n => new CeafPickListItem(definitionName, n);

			return ToArray(function, values);
		}

		#endregion
    }
}
