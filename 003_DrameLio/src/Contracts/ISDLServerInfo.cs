/*
 * Connection settings for a server-based translation memory: address, port, SSL flag,
 * authentication kind, credentials and a prompt-again flag, with XML load and save inherited from
 * IBaseSetup.
 */
using DrameLio.Data;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface to server specific informations for a server-based TM
    /// </summary>
    public interface ISDLServerInfo : IBaseSetup
    {
        string Address
        {
            get;
            set;
        }

        int Port
        {
            get;
            set;
        }

        bool RequiredSSL
        {
            get;
            set;
        }

        /// <summary>
        /// One of the two PEServerAuthentication values.
        /// </summary>
        PEServerAuthentication Authentication
        {
            get;
            set;
        }

        string User
        {
            get;
            set;
        }

        string Password
        {
            get;
            set;
        }

        bool PromptAgain
        {
            get;
            set;
        }
    }
}
