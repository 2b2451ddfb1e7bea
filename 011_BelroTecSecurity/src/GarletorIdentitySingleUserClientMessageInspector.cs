using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using BelroTec.Api.Security;

namespace BelroTec.Security
{
    /// <summary>
    /// Message inspector for service identity mode: requests to a service address carry the ticket
    /// of the principal bound to that address, and a renewed ticket in a reply goes back to it.
    /// </summary>
    public class GarletorIdentitySingleUserClientMessageInspector : IClientMessageInspector
    {
        private static readonly Dictionary<Uri, IGarletorPrincipal> _principals = new Dictionary<Uri, IGarletorPrincipal>();

        private readonly Uri _address;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="address">The service address of the endpoint.</param>
        public GarletorIdentitySingleUserClientMessageInspector(Uri address)
        {
            _address = address;
        }

        /// <summary>
        /// Binds a principal to a service address.
        /// </summary>
        public static void AddServicePrincipalBinding(Uri address, IGarletorPrincipal principal)
        {
            lock (_principals)
            {
                _principals[address] = principal;
            }
        }

        /// <summary>
        /// Removes the principal bound to a service address.
        /// </summary>
        public static void RemoveServicePrincipalBinding(Uri address)
        {
            lock (_principals)
            {
                _principals.Remove(address);
            }
        }

        /// <summary>
        /// The principal bound to a service address, or null.
        /// </summary>
        public static IGarletorPrincipal GetPrincipalForService(Uri address)
        {
            lock (_principals)
            {
                IGarletorPrincipal principal;
                return address != null && _principals.TryGetValue(address, out principal) ? principal : null;
            }
        }

        /// <summary>
        /// Called after the reply of the call has been received.
        /// </summary>
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            IGarletorPrincipal principal = GetPrincipalForService(_address);
            if (reply != null && principal != null)
            {
                int index = reply.Headers.FindHeader(GarletorIdentityClientMessageInspector.HEADER_SID, "");
                if (index != -1)
                {
                    principal.SetNewIdentity(GarletorIdentity.Create(reply.Headers.GetHeader<string>(index), false));
                }
            }
        }

        /// <summary>
        /// Called before the request of the call is sent.
        /// </summary>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            IGarletorPrincipal principal = GetPrincipalForService(_address);
            if (request != null && principal != null && principal.Identity is GarletorIdentity)
            {
                request.Headers.Add(MessageHeader.CreateHeader(GarletorIdentityClientMessageInspector.HEADER_SID, "",
                                                               ((GarletorIdentity)principal.Identity).Ticket));
            }
            return null;
        }
    };
}
