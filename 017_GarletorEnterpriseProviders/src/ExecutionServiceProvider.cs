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
	/// Provider used to gain access to functionality available at the enterprise 
	/// execution - service level.
	/// </summary>
	public sealed class ExecutionServiceProvider : MessageProvider, Api.Providers.IExecutionServiceProvider
	{
		#region Constructors

		/// <summary>
		/// Constructs a new ExecutionServiceProvider instance
		/// </summary>
		public ExecutionServiceProvider()
		{
			
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Dispatches a task to the execution service pool.
		/// </summary>
		/// <param name="executionService"> The execution service to which to dispatch the task. </param>
		/// <param name="payload">The activity task overview that the execution service should run.</param>
		public void Dispatch(Uri executionService, IActivity payload)
		{
			// Responses go to the pool's response endpoint, used for both reply addresses, so the
			// caller receives no direct reply; a null payload fails on payload.DefaultHandler with
			// NullReferenceException.
			base.Queue(MessageFactory.CreateQueueMessage(payload.DefaultHandler,
				executionService, ServicePoolEntry.ResponseEndpointAddress,
				ServicePoolEntry.ResponseEndpointAddress, payload));
		}

		#endregion
	}
}
