/*
 * Three host modes; Default is declared first, so it has the value zero.
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
	public enum HostMode
	{
		Default,
		Proxy,
		StandAlone
	}
}
