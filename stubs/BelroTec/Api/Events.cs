// Stand-in for the platform library BelroTec.Api (namespace BelroTec.Api.Events): the cancellable
// event handler.
using System.ComponentModel;

namespace BelroTec.Api.Events
{
    /// <summary>Handles an event whose arguments let the handler cancel the operation.</summary>
    public delegate void CancelEventHandler<T>(object sender, T e) where T : CancelEventArgs;
}
