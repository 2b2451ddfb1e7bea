/*
 * Two thread models; SingleThreaded is declared first, so its value is zero.
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
	public enum TaskThreadModel
	{
		SingleThreaded,
		Multithreaded
	}
}
