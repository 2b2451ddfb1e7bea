using System;
using log4net;


namespace Garletor.Enterprise.TaskApi
{
	/// <summary>
	/// An abstract base class for all runnable tasks.  Provides some initialisation and cleanup.
	/// </summary>
	public abstract class ExecutableTask : Garletor.Enterprise.Api.Platform.IExecutableTask
	{
        private readonly ILog _log = LogManager.GetLogger(typeof(ExecutableTask));


		/// <summary>
		/// Does nothing itself; derived tasks get their logger from the Log property below.
		/// </summary>
		protected ExecutableTask()
        {

        }

        protected ILog Log
        {
            get { return _log; }
        }


		/// <summary>
		/// Executes the task
		/// </summary>
		#region IExecutableTask Members

		public virtual void Execute()
		{
			// Every concrete task must override Execute, or running it throws.
			throw new NotImplementedException("The method or operation is not implemented.");
		}


		#endregion
	}
}
