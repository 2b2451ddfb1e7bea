using System.Linq;
using BelroTec.Utilities;
using Garletor.Enterprise.Api.DataContract.Instance;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Platform;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Messaging;

namespace Garletor.Enterprise.Providers
{
    /// <summary>
    /// Instance provider that also sends scheduling callbacks from business activities.
    /// </summary>
    public class BusinessServiceProvider : InstanceProvider, IBusinessMessageProvider
    {
        public BusinessServiceProvider() : base()
        {
        }

        public void SchedulingCallback(IActivity callbackPayload)
        {
            // Built explicitly rather than via the Callback overloads so the addresses come from
            // the pool entry instead of ToAddress.
            this.Callback(MessageFactory.CreateCallbackMessage
                (
                    // Callback handler name
                    callbackPayload.DefaultHandler,
                    // ClientEndpointAddress is target instance from caller perspective
                    this.ServicePoolEntry.ClientEndpointAddress,
                    // no reply address to handle the reply',
                    null,
                    // Fault adddress, always respond back to the target instance
                    this.ServicePoolEntry.ResponseEndpointAddress,
                    // Callback payload
                    callbackPayload                    
                ));
        }
    }
}
