/*
 * Typed property contract for struct values, offering both nullable and plain access.
 */
namespace Garletor.Enterprise.ObjectModel.Types
{
	internal interface ICeafValueProperty<T> :
		ICeafPropertyBase
		where T : struct
	{
		T? NullableValue { get; set; }

		T Value { get; set; }
	}
}
