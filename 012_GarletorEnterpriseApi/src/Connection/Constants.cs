/*
 * XML element names for connections and profiles, and a port limit.
 */
namespace Garletor.Enterprise.Api.Connection
{
    public static class Constants
    {
        public const string ServerConnection_Element = "ServerConnection";
        public const string ServerConnectionProfile_Element = "ServerConnectionProfile";

        /// <summary>
        /// This is the largest value an unsigned 16-bit TCP or UDP port number can hold.
        /// </summary>
        public const int MaxServerConnectionPortNumber = 65535; // 0x0000FFFF
    }
}
