using System;

namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Event data of <see cref="ICredentialProvider.CredentialRequested"/>: the connection that needs
    /// a credential and the modes it supports; the handler answers by setting <see cref="Credential"/>.
    /// </summary>
    public class CredentialEventArgs : EventArgs
    {
        public CredentialEventArgs(IAbstractServerConnection server)
        {
            Server = server;
        }

        public IAbstractServerConnection Server { get; private set; }

        public AuthenticationMode SupportedAuthenticationModes { get; set; }

        public Credential Credential { get; set; }
    }
}
