/*
 * Holds two fixed result-count limits; the private constructor prevents instances.
 */
namespace DnDesktopTM.Data
{
	public class TMConstants
	{
		private TMConstants()
		{
		}

		public const int GlossarySearchMaxCount = 20;
		public const int ProjectSearchMaxCount = 100;
	}
}
