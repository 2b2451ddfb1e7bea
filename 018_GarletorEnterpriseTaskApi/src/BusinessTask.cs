/*
 * Extends ExecutableTask with an EncryptedTicket string that is stored and returned unchanged, and
 * marks the class with GarletorTaskInstanceInfo(true).
 */
using Garletor.Enterprise.Api.Platform;
using Garletor.Enterprise.Api.DataContract.Platform;


namespace Garletor.Enterprise.TaskApi
{
	[GarletorTaskInstanceInfo(true)]
	public abstract class BusinessTask : ExecutableTask, IBusinessTask
	{
		private string _encryptedTicket;

		protected BusinessTask() : base()
        {

        }

		public string EncryptedTicket
		{
			get { return this._encryptedTicket; }
			set { this._encryptedTicket = value; }
		}
	}
}
