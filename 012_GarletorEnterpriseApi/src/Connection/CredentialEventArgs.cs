using System;

namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Event data of <see cref="ICredentialProvider.CredentialRequested"/>.
    /// </summary>
    public class CredentialEventArgs : EventArgs
    {
    }
}
