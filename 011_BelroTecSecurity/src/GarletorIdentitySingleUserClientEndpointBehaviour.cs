using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using log4net;

namespace BelroTec.Security
{
    /// <summary>
    /// Client endpoint behavior for service identity mode: the endpoint sends the identity of the
    /// principal bound to its own address (see <see cref="GarletorIdentitySingleUserClientMessageInspector"/>),
    /// not the thread's.
    /// </summary>
    public class GarletorIdentitySingleUserClientEndpointBehaviour : IEndpointBehavior
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(GarletorIdentitySingleUserClientEndpointBehaviour));

        /// <summary>
        /// Called to implement for client-side behavior.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            _logger.InfoFormat("Adding GarletorIdentitySingleUserClientMessageInspector to client endpoint {0}.", endpoint.Address.ToString());
            clientRuntime.MessageInspectors.Add(new GarletorIdentitySingleUserClientMessageInspector(endpoint.Address.Uri));
        }

        /// <summary>
        /// Called to implement for server-side behavior.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            throw new InvalidOperationException("Cannot apply GarletorIdentitySingleUserClientMessageInspector as dispatch endpoint behaviour.");
        }

        /// <summary>
        /// Add binding parameters to the endpoint.
        /// </summary>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        /// <summary>
        /// Called to implement for client-side or server side behavior.
        /// </summary>
        public void Validate(ServiceEndpoint endpoint) { }
    };
}
