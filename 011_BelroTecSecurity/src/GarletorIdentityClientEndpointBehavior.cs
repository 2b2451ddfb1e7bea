using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using log4net;

namespace BelroTec.Security
{
    /// <summary>
    /// Custom client endpoint behavior for the clients that need to use the client side message inspector.
    /// </summary>
    public class GarletorIdentityClientEndpointBehavior : IEndpointBehavior
    {
        /// <summary>
        /// Logger instance.
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(GarletorIdentityClientEndpointBehavior));

        /// <summary>
        /// Constructor.
        /// </summary>
        public GarletorIdentityClientEndpointBehavior() { }

        /// <summary>
        /// Called to implement for client-side behavior.
        /// </summary>
        /// <param name="endpoint">The endpoint</param>
        /// <param name="clientRuntime">The client runtime</param>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // endpoint.Address must be set, because ToString is called on it.
            _logger.InfoFormat("Adding GarletorIdentityClientMessageInspector to client endpoint {0}.", endpoint.Address.ToString());
            // Each client runtime gets its own inspector. The inspector holds no state, and all
            // identity comes from GarletorPrincipal.
            clientRuntime.MessageInspectors.Add(new GarletorIdentityClientMessageInspector());
        }

        /// <summary>
        /// Called to implement for server-side behavior.
        /// </summary>
        /// <param name="endpoint">The endpoint</param>
        /// <param name="endpointDispatcher">The endpoint dispatcher</param>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // This behaviour is client-only. Attaching it to a service endpoint throws when the
            // host applies its behaviours.
            throw new InvalidOperationException("Cannot apply GarletorIdentityMessageInspector as dispatch endpoint behaviour.");
        }

        /// <summary>
        /// Add binding parameters to the endpoint.
        /// </summary>
        /// <param name="endpoint">The end point</param>
        /// <param name="bindingParameters">The binding parameters</param>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        /// <summary>
        /// Called to implement for client-side or server side behavior.
        /// </summary>
        /// <param name="endpoint">The end point</param>
        public void Validate(ServiceEndpoint endpoint) { }
    };
}
