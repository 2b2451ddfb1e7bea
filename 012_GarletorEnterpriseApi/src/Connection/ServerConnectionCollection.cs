using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Garletor.Enterprise.Api.Connection
{
    /// <summary>
    /// Read-only view over the list of server connections it is given.
    /// </summary>
    public class ServerConnectionCollection : ReadOnlyCollection<IAbstractServerConnection>
    {
        public ServerConnectionCollection(IList<IAbstractServerConnection> items) :
            base(items)
        {
        }
    }
}
