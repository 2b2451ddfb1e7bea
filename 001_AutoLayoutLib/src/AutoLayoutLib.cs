/*
 * Exposes the layout optimizer as static calls. Each Optimize overload either keeps or replaces
 * the shared static ConfigObject, loads the LPX XML string into a new CLPXParser, runs the
 * optimized layout pass on every resource of every file element, and returns the rewritten XML.
 * The static properties read and write fields of that shared ConfigObject. The parser reads it
 * through AutoLayoutLib.ChildTolerance and AutoLayoutLib.UnusedAreaGrowth while the pass runs.
 */
using System.Windows.Forms;

namespace AutoLayoutLib
{
	public class AutoLayoutLib
	{
		public AutoLayoutLib()
		{
		}

		// Class data
		public static ConfigObj ConfigObject = new ConfigObj();

		/// <summary>
		/// Each Optimize call replaces this with a fresh parser, so no XML or layout state carries
		/// over from an earlier call.
		/// </summary>
		private static CLPXParser _lpxParser;
		/// <summary>
		/// Keeps the current ConfigObject, so values set beforehand through the static properties
		/// take effect here.
		/// </summary>
		public static string Optimize(string lpxstring)
		{
			_lpxParser = new CLPXParser();
			_lpxParser.LoadFromString(lpxstring);

			LPXFileNode[] files = _lpxParser.GetFiles();
			foreach (LPXFileNode file in files)
			{
				LPXResourceNode[] resources = _lpxParser.GetResources(file.ID);

				foreach (LPXResourceNode resource in resources)
				{
					// Called only for its side effect: with Optimized it rewrites the parser's XML
					// document in place. Resources whose type isn't dialog are skipped inside the
					// call.
					_lpxParser.GetResourceLayout(resource.ID, SelectionType.Optimized);
				}
			}

			return _lpxParser.WriteOutToString();
		}

		public static string Optimize(string lpxstring, bool _bConfigAllowSmaller, int _nConfigChildTolerance, int _nConfigMinimalSpace, int _nConfigUnusedAreaGrowth, bool _bConfigStretchOverlapped, bool _bConfigStretchCommonEdges)
		{
			// Replaces the whole shared configuration, so settings made earlier through the
			// properties are dropped for this call and for later ones.
			ConfigObject = new ConfigObj(_bConfigAllowSmaller, _nConfigChildTolerance, _nConfigMinimalSpace, _nConfigUnusedAreaGrowth, _bConfigStretchOverlapped, _bConfigStretchCommonEdges);

			_lpxParser = new CLPXParser();
			_lpxParser.LoadFromString(lpxstring);

			LPXFileNode[] files = _lpxParser.GetFiles();
			foreach (LPXFileNode file in files)
			{
				LPXResourceNode[] resources = _lpxParser.GetResources(file.ID);

				foreach (LPXResourceNode resource in resources)
				{
					_lpxParser.GetResourceLayout(resource.ID, SelectionType.Optimized);
				}
			}
			return _lpxParser.WriteOutToString();
		}

		// Optimize using a supplied config object
		public static string Optimize(string lpxstring, ConfigObj _ConfigObject)
		{
			// From here on, the supplied object is the configuration that the parser and the
			// static properties read and write.
			ConfigObject = _ConfigObject;

			_lpxParser = new CLPXParser();
			_lpxParser.LoadFromString(lpxstring);

			LPXFileNode[] files = _lpxParser.GetFiles();
			foreach (LPXFileNode file in files)
			{
				LPXResourceNode[] resources = _lpxParser.GetResources(file.ID);

				foreach (LPXResourceNode resource in resources)
				{
					_lpxParser.GetResourceLayout(resource.ID, SelectionType.Optimized);
				}
			}
			return _lpxParser.WriteOutToString();
		}
		public static bool AllowSmaller
		{
			get { return ConfigObject.bConfigAllowSmaller; }
			set { ConfigObject.bConfigAllowSmaller = value; }
		}
		public static int ChildTolerance
		{
			get { return ConfigObject.nConfigChildTolerance; }
			set { ConfigObject.nConfigChildTolerance = value; }
		}
		public static int MinimalSpace
		{
			get { return ConfigObject.nConfigMinimalSpace; }
			set { ConfigObject.nConfigMinimalSpace = value; }
		}
		public static int UnusedAreaGrowth
		{
			get { return ConfigObject.nConfigUnusedAreaGrowth; }
			set { ConfigObject.nConfigUnusedAreaGrowth = value; }
		}
		public static bool StretchOverlapped
		{
			get { return ConfigObject.bConfigStretchOverlapped; }
			set { ConfigObject.bConfigStretchOverlapped = value; }
		}
		public static bool StretchCommonEdges
		{
			get { return ConfigObject.bConfigStretchCommonEdges; }
			set { ConfigObject.bConfigStretchCommonEdges = value; }
		}

		// These are no longer needed -- unless someone still uses them
		public static bool AllowTouch
		{
			// Fixed at false, and assignments are discarded. GroupTolerance (always 0) and
			// WatchSize (always false) below work the same way, so setting them changes nothing.
			get { return false; }
			set { }
		}
		public static int GroupTolerance
		{
			get { return 0; }
			set { }
		}
		public static bool WatchSize
		{
			get { return false; }
			set { }
		}
	}
}
