using System;

using Garletor.Enterprise.Api.Platform;
using Garletor.Enterprise.Messaging;
using log4net;

namespace Garletor.Enterprise.Providers
{
	using Api;
    using Garletor.Enterprise.Api.Services;
    using System.Xml.Serialization;

	/// <summary>
	/// Provider used to gain access to functionality available at the management
	/// service level.
	/// </summary>
	public sealed class ManagementServiceProvider : MessageProvider, Api.Providers.IManagementServiceProvider
	{
		#region Constructors

		/// <summary>
		/// Constructs a new ManagementServiceProvider instance
		/// </summary>
		public ManagementServiceProvider()
		{
			
		}

		#endregion

        #region Public methods

		/// <summary>
		/// Callback for scheduling purposes.
		/// </summary>
		/// <param name="callbackPayload">The activity to send back.</param>
		public void SchedulingCallback(IActivity callbackPayload)
		{
			// The message goes to the client endpoint with no second address and responses to the
			// response endpoint; a null payload throws NullReferenceException, not
			// ArgumentNullException.
			this.Callback(MessageFactory.CreateCallbackMessage(callbackPayload.DefaultHandler,
				ServicePoolEntry.ClientEndpointAddress,	null, ServicePoolEntry.ResponseEndpointAddress, callbackPayload));
		}

		/// <summary>
		/// Handles executing service control events.
		/// </summary>
		/// <param name="mApp">The machine application the control event applies to.</param>
		public void ServiceControl(Api.DataContract.Platform.MachineApplication mApp)
		{
			if (null == mApp)
			{
				throw new ArgumentNullException("mApp");
			}
			// The reply to servicecontrol is ignored.
			this.Query("servicecontrol", null, null, (Object)mApp);			
		}

       /// <summary>
		/// Gets installed services on some machine.
		/// </summary>
		/// <param name="machineName">Computer to query for services.</param>
		/// <returns>List of installed services.</returns>
		public string InstalledVersions(string machineName)
		{
            // Only null is rejected; an empty machine name is passed on to the service.
            if (machineName == null)
			{
				throw new ArgumentNullException("machineName");
			}

			System.ServiceModel.Channels.Message returnMessage =
				this.Query("getinstalledversions", null, null, (Object)machineName);
			// The reply body must be a single serialized string, or GetBody throws.
			return returnMessage.GetBody<string>();
		}


		#endregion
	}
}
