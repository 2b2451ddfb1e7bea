using System.Runtime.Serialization;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// An iterator sent with the context of the TM it walks.
	/// </summary>
	[DataContract]
	public class TMIterator<T> : TMToken
	{
		public TMIterator()
		{
		}

		public TMIterator(T iterator)
		{
			Iterator = iterator;
		}

		[DataMember(IsRequired = false)]
		public T Iterator { get; set; }
	}

	/// <summary>
	/// Objects sent with the context of the TM they belong to.
	/// </summary>
	[DataContract]
	public class TMBoundObjectCollection<T> : TMToken
	{
		public TMBoundObjectCollection()
		{
		}

		public TMBoundObjectCollection(T[] items)
		{
			Items = items;
		}

		[DataMember(IsRequired = false)]
		public T[] Items { get; set; }
	}
}
