using System;
using System.Xml;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel.Types
{
	internal interface ICeafPropertyBase
	{
		// Properties

		string Name { get; set; }

		MetadataDefinitionType MetadataDefinitionType { get; set; }

		long Timestamp { get; set; }

		string ElementName { get; }

		string ValueAttributeName { get; }

		/// <summary>
		/// IsModified is read-only; the Modified event is the way to learn of a change.
		/// </summary>
		bool IsModified { get; }

		bool IsNew { get; set; }

		/// <summary>
		/// Gets whether the property is set to null.
		/// <note>
		/// For null value types, this property will return true
		/// if the underlying value is null, as opposed to simply
		/// evaluating HasValue.
		/// </note>
		/// </summary>
		bool IsNull { get; }

		bool IsValueType { get; }

		event EventHandler<EventArgs> Modified;
		
		/// <summary>
		/// ObjectValue gives untyped access for code that does not know the generic type argument.
		/// </summary>
		object ObjectValue { get; }

		int? Order { get; set; }

		// Methods
		void ReadPropertyValueXml(XmlReader reader);

		void WritePropertyValueXml(XmlWriter writer);

		void WriteXml(XmlWriter writer, CeafSerializationOptions options);
	}
}
