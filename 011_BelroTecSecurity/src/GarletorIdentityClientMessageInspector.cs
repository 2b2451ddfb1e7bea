using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using BelroTec.Api.Security;
using log4net;

namespace BelroTec.Security
{
    /// <summary>
    /// Implements IClientMessageInspector to inspect and modify outgoing client messages.
    /// </summary>
    public class GarletorIdentityClientMessageInspector : IClientMessageInspector
    {
        /// <summary>
        /// Identity token header.
        /// </summary>
        internal const string HEADER_SID = "sid";

        /// <summary>
        /// Constructor.
        /// </summary>
        public GarletorIdentityClientMessageInspector() { }

        /// <summary>
        /// Called after the reply of the call has been received.
        /// </summary>
        /// <param name="reply">The reply</param>
        /// <param name="correlationState">Correlation state</param>
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            if (reply != null)
            {
                // The header is "sid" with an empty namespace, and it must match the header the
                // service sends.
                int index = reply.Headers.FindHeader(GarletorIdentityClientMessageInspector.HEADER_SID, "");

                if (index != -1)
                {
                    // A sid in the reply replaces the current principal's identity, so a ticket
                    // reissued by the service carries into later calls. If there is no current
                    // principal, the new identity is dropped.
                    IGarletorIdentity identity = GarletorIdentity.Create(reply.Headers.GetHeader<string>(index), false);
                    if (GarletorPrincipal.CurrentPrincipal != null)
                    {
                        GarletorPrincipal.CurrentPrincipal.SetNewIdentity(identity);
                    }
                }
            }
        }

        /// <summary>
        /// Called before the request of the call is sent.
        /// </summary>
        /// <param name="request">The call request</param>
        /// <param name="channel">The client channel</param>
        /// <returns></returns>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            if (request != null && GarletorPrincipal.CurrentIdentity != null)
            {
                // CurrentIdentity must be a GarletorIdentity. Any other type makes the cast yield
                // null, and reading Ticket then throws.
                request.Headers.Add(MessageHeader.CreateHeader(GarletorIdentityClientMessageInspector.HEADER_SID, "",
                                                               (GarletorPrincipal.CurrentIdentity as GarletorIdentity).Ticket));
            }
            // No correlation state is needed, because AfterReceiveReply does not use it.
            return null;
        }
    };
}
