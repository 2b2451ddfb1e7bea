/*
 * Tag kinds, including isolated and dangling tags; Placehoder is zero.
 */
namespace DrameLio.Tagging
{
    public enum TagType
    {
        Placehoder,
        StartTag,
        EndTag,
        IsolatedStartTag,
        IsolatedEndTag,
        DanglingTag
    }
}
