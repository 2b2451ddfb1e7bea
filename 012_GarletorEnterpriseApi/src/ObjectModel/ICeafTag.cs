/*
 * A tag with a value, a count and a CurrentUser flag, all settable.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
   public interface ICeafTag
    {
        int Count { get; set; }
        bool CurrentUser { get; set; }
        string Value { get;  set; }
    }
}
