/*
 * A single public const that holds the XML namespace URI string for platform schemas.
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
	public static class PlatformXsd
	{
		public const string NamespaceURI = "http://schemas.vendor.example/2008/platform";
	}
}
