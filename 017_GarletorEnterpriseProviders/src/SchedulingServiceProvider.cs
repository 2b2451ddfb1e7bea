using System;
using Garletor.Enterprise.Api.Platform;
using Garletor.Enterprise.Messaging;
using Garletor.Enterprise.Api.DataContract.Platform;
using log4net;

namespace Garletor.Enterprise.Providers
{
	using Api;
    using Garletor.Enterprise.Api.Providers;
    using Garletor.Enterprise.Api.Services;
    using System.Xml.Serialization;

	/// <summary>
	/// Provider used to gain access to functionality available at the integration service level.
	/// </summary>
	public sealed class SchedulingServiceProvider : MessageProvider, ISchedulingServiceProvider
	{
		#region Constructors

		/// <summary>
		/// Constructs a new SchedulingServiceProvider instance
		/// </summary>
		public SchedulingServiceProvider()
		{
			
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Schedules a task for execution using the specified <c>ITaskActivator</c>, 
		/// providing a unique event identifier for the scheduled task and
		/// no callback uri.
		/// </summary>
		/// <param name="instanceActivityName">The unique name used to identify the task,
		/// derived from the task activators 'InstanceActivityName' property if not specified.</param>
		/// <param name="activator">The task activator to use when scheduling the task.</param>
		public void Schedule(string instanceActivityName, ITaskActivator activator)
		{
			this.Schedule(instanceActivityName, activator, null);
		}

		/// <summary>
		/// Schedules a task for execution using the specified <c>ITaskActivator</c>s, 
		/// providing a unique event identifier for the scheduled task and
		/// no callback uri.
		/// </summary>
		/// <param name="instanceActivityName">The unique name used to identify the task,
		/// derived from the task activators 'InstanceActivityName' property if not specified.</param>
		/// <param name="activators">The task activators to use when scheduling the task.</param>
		public void Schedule(string instanceActivityName, ITaskActivator[] activators)
		{
			this.Schedule(instanceActivityName, activators, null);
		}

		/// <summary>
		/// Schedules a task for execution using the specified <c>ITaskActivator</c>s, 
		/// providing a unique event identifier for the scheduled task and an optional callback uri.
		/// </summary>
		/// <param name="instanceActivityName">The unique name used to identify the task,
		/// derived from the task activators 'InstanceActivityName' property if not specified.</param>
		/// <param name="activators">The task activators to use when schedualing the task.</param>
		/// <param name="callbackUri">The callback uri.</param>
		public void Schedule(string instanceActivityName, ITaskActivator[] activators, Uri callbackUri)
		{
			// A null name is rejected, yet the name is never set on the activity that gets built.
			if (instanceActivityName == null) throw new ArgumentNullException("instanceActivityName");
			if ((null == activators) || (0 == activators.Length))
				throw new ArgumentNullException("activators");

			// Every activity built here uses the schedule handler and guarantees a callback.
			Activity activity = new Activity("schedule");

			activity.CallbackGuarantee = true;

			// The cast throws InvalidCastException for any ITaskActivator that is not a
			// TaskActivator; a null element is added as null.
			for (int i = 0; i < activators.Length; i++)
				activity.AddTaskActivator((TaskActivator)activators[i]);

			this.Schedule(activity, callbackUri);
		}

		/// <summary>
		/// Schedules a task for execution using the specified <c>ITaskActivator</c>s, 
		/// providing a unique event identifier for the scheduled task and an optional callback uri.
		/// </summary>
		/// <param name="activity">The activity to schedule.
		/// </param>
		/// <param name="callbackUri">The callback uri.
		/// </param>
		public void Schedule(IActivity activity, Uri callbackUri)
		{
			if (null == activity) throw new ArgumentNullException("activity");

			// The callback uri may be null; the message then goes to the client endpoint with no
			// callback address.
			this.Queue(MessageFactory.CreateQueueMessage(activity.DefaultHandler,
				ServicePoolEntry.ClientEndpointAddress, callbackUri,
				ServicePoolEntry.ResponseEndpointAddress, activity));
		}

		/// <summary>
		/// Schedules a task for execution using the specified <c>ITaskActivator</c>,
		/// providing a unique event identifier for the scheduled task and an optional callback uri.
		/// </summary>
		/// <param name="instanceActivityName">The unique name used to identify the task,
		/// derived from the task activators 'InstanceActivityName' property if not specified.</param>
		/// <param name="activator">The task activator to use when schedualing the task.</param>
		/// <param name="callbackUri">The callback uri.</param>
		public void Schedule(string instanceActivityName, ITaskActivator activator, Uri callbackUri)
		{
			if (instanceActivityName == null) throw new ArgumentNullException("instanceActivityName");
			if (null == activator) throw new ArgumentNullException("activator");

			// The cast is checked before delegating, so a wrong activator type fails here with
			// InvalidCastException.
			this.Schedule(instanceActivityName, new TaskActivator[] { (TaskActivator)activator }, callbackUri);
		}

		/// <summary>
		/// Schedules a task for execution using the specified <c>ITaskActivator</c>, 
		/// providing a unique event identifier for the scheduled task and an optional callback uri.
		/// </summary>
		/// <param name="eventName">The name used to identify the task, derived from the task activator 'Name' property if not specified.</param>
		/// <param name="eventUniqueId">A unique identifier for the scheduled event.</param>
		/// <param name="callbackUri">The callback uri.</param>
		/// <param name="activatorXml">The xml for the TaskActivator to use when scheduling the task.</param>
		public void Schedule(
			string eventName,
			Guid eventUniqueId,
			Uri callbackUri,
			string activatorXml)
		{
			// This overload checks no arguments, the event name is never used, and the callback is
			// sent to the integration service's scheduledeventcallback handler.
			Activity activity = new Activity("schedule");
			activity.UniqueId = eventUniqueId;
			// The activators come from the XML string as given; null or malformed XML fails inside
			// TaskActivators.Create.
			activity.SetActivators(Garletor.Enterprise.Api.DataContract.Platform.TaskActivators.Create(activatorXml));
			activity.CallbackServiceType = Api.Providers.GARLETORServiceType.Integration;
			activity.CallbackHandler = "scheduledeventcallback";
			// Here the callback uri is the second argument, where the other overloads pass the
			// client endpoint address.
			this.Queue(activity.DefaultHandler, callbackUri, null, activity);
		}

		/// <summary>
		/// Runs a task with the integration service pool.
		/// </summary>
		/// <param name="activity">The activity to be run on the integration service pool.</param>
		public void TaskCallback(IActivity activity)
		{
			if (activity == null) throw new ArgumentNullException("activity");
			// The response endpoint is used for both addresses, so the result is sent back to the
			// pool and not to the caller.
			this.Execute(activity.DefaultHandler, ServicePoolEntry.ResponseEndpointAddress,
				ServicePoolEntry.ResponseEndpointAddress, activity);
		}
		#endregion
	}
}
