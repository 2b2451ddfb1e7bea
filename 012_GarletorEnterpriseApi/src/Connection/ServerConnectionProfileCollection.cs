/*
 * Exposes a list of server connection profiles as a read-only collection that wraps, rather than
 * copies, the given list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Garletor.Enterprise.Api.Connection
{
    public class ServerConnectionProfileCollection : ReadOnlyCollection<IServerConnectionProfile>
    {
        public ServerConnectionProfileCollection(IList<IServerConnectionProfile> items) :
            base(items)
        {
            
        }
    }
}
