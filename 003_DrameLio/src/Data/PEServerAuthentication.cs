/*
 * The two authentication kinds a server TM connection can use.
 */
namespace DrameLio.Data
{
    public enum PEServerAuthentication
    {
        Windows,
        GARLETOR,
    }
}
