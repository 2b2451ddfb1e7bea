/*
 * Reported service states; Unknown is declared first, so it has the value zero, the default.
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
	public enum ServiceControlStatus
	{
		Unknown,
		Running,
		Stopped,
		Stopping,
		Restarting
	}
}
