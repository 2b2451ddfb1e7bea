/*
 * Whether a TM is file-based (the zero default) or server-based.
 */
namespace DrameLio.Data
{
    public enum PETMType
    {
        FileBased,
        ServerBased,
    }
}
