using System.Xml;
using System.Xml.Serialization;

using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.ObjectModel.Types;

namespace Garletor.Enterprise.ObjectModel.Serialization
{
	/// <summary>
	/// Serializes and deserializes Ceaf objects using the XmlSerializer
	/// interface and the Ceaf attributes placed on the class implementing
	/// the <see cref="ICeafObject"/> interface.
	/// </summary>
    public class CeafObjectSerializer<T> where T : ICeafObject, new()
	{
		/// <summary>
		/// Both methods do nothing yet: ReadObject returns default(T) and WriteObject writes
		/// nothing.
		/// </summary>
		public CeafObjectSerializer()
		{}

		public T ReadObject(XmlReader reader)
		{			
			// For a reference type T this is null, so callers must not assume an instance is
			// returned.
			return default(T);
		}

		public void WriteObject(XmlWriter writer, T instance)
		{
		}	
	}
}
