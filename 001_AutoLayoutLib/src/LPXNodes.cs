using System.Drawing;

namespace AutoLayoutLib
{
	// Which branch of a token a layout is read from: source, target or modified
	public enum SelectionType
	{
		Source,
		Target,
		Optimized
	}

	// A <file> element of the LPX document
	public class LPXFileNode
	{
		public int ID;
		public string Name;
		public string DataType;

		public LPXFileNode(int _ID, string _Name, string _DataType)
		{
			ID = _ID;
			Name = _Name;
			DataType = _DataType;
		}
	}

	// A <resource> element of the LPX document
	public class LPXResourceNode
	{
		public int ID;
		public string Type;
		public string Name;

		public LPXResourceNode(int _ID, string _Type, string _Name)
		{
			ID = _ID;
			Type = _Type;
			Name = _Name;
		}
	}

	// The layout of one token, with the layouts of the tokens whose parent it is
	public class LPXLayoutNode
	{
		public int ID;
		public int pID;
		public Size Size;
		public Size OptimalSize;
		public Point Position;
		public LPXLayoutNode[] Childs = new LPXLayoutNode[0];
	}

	// The bounds of one token in the list that BuildHierarchy sorts by area
	public class HierarchyItem
	{
		public int ID;
		public int X1;
		public int Y1;
		public int X2;
		public int Y2;
		public int area;

		public HierarchyItem(int _ID, int _X1, int _Y1, int _X2, int _Y2, int _area)
		{
			ID = _ID;
			X1 = _X1;
			Y1 = _Y1;
			X2 = _X2;
			Y2 = _Y2;
			area = _area;
		}
	}
}
