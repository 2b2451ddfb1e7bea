/*
 * Log message kind, numbered from 1, so zero names no member.
 */
namespace DrameLio.Data
{
    public enum PEMsgLogType
    {
        LogInfo = 1,
        LogError,
        LogSuccess
    }
}
