/*
 * Adds a typed Value to the shared property base, limited to reference types.
 */
namespace Garletor.Enterprise.ObjectModel.Types
{
	internal interface ICeafReferenceProperty<T> : ICeafPropertyBase
		where T : class
	{
		T Value { get; set; }
		
	}
}
