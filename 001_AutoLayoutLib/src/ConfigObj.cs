namespace AutoLayoutLib
{
	/// <summary>
	/// The settings of the layout optimizer, read and written through the static properties of
	/// AutoLayoutLib.
	/// </summary>
	public class ConfigObj
	{
		// Controls may become smaller than their current size when their optimal size is smaller
		public bool bConfigAllowSmaller = false;
		// Pixels by which a control may stick out of a rectangle and still be its child
		public int nConfigChildTolerance = 2;
		// Pixels kept between two controls that are moved apart
		public int nConfigMinimalSpace = 4;
		// Percentage points by which the unused area may grow before the old layout is kept
		public int nConfigUnusedAreaGrowth = 10;
		// Controls that overlapped before are stretched along with each other
		public bool bConfigStretchOverlapped = true;
		// Controls that shared an edge before are stretched or moved to share it again
		public bool bConfigStretchCommonEdges = true;

		public ConfigObj()
		{
		}

		public ConfigObj(bool _bConfigAllowSmaller, int _nConfigChildTolerance, int _nConfigMinimalSpace, int _nConfigUnusedAreaGrowth, bool _bConfigStretchOverlapped, bool _bConfigStretchCommonEdges)
		{
			bConfigAllowSmaller = _bConfigAllowSmaller;
			nConfigChildTolerance = _nConfigChildTolerance;
			nConfigMinimalSpace = _nConfigMinimalSpace;
			nConfigUnusedAreaGrowth = _nConfigUnusedAreaGrowth;
			bConfigStretchOverlapped = _bConfigStretchOverlapped;
			bConfigStretchCommonEdges = _bConfigStretchCommonEdges;
		}
	}
}
