/*
 * Lifecycle state of a TM connection; Unknown is the zero default.
 */
namespace DrameLio.Data
{
    public enum PETMState
    {
        Unknown,
        Init,
        Opened,
        Closed,
        Error
    }
}
