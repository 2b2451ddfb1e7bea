/*
 * Service control requests; None is declared first, so it is zero and the default.
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
	public enum ServiceControlAction
	{
		None,
		Start,
		Stop,
		Restart,
		CleanStop,
		CleanRestart
	}
}
