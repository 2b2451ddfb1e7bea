namespace AutoLayoutLib
{
	/// <summary>
	/// One control of a group, placed relative to the group (relative to the dialog on the top
	/// level).
	/// </summary>
	public class aControl
	{
		public int ID;
		public int pID;
		public int Left;
		public int Top;
		public int Width;
		public int Height;
		public int OptimalWidth;
		public int OptimalHeight;
		// Placed outside the dialog: left where it is and kept outside
		public bool Ignore = false;

		// The values before the relayout
		public int DefLeft;
		public int DefTop;
		public int DefWidth;
		public int DefHeight;

		public aControl(int _ID, int _pID, int _Left, int _Top, int _Width, int _Height, int _OptimalWidth, int _OptimalHeight)
		{
			ID = _ID;
			pID = _pID;
			Left = _Left;
			Top = _Top;
			Width = _Width;
			Height = _Height;
			OptimalWidth = _OptimalWidth;
			OptimalHeight = _OptimalHeight;
		}

		public int Right
		{
			get { return Left + Width; }
		}
		public int Bottom
		{
			get { return Top + Height; }
		}
		public int DefRight
		{
			get { return DefLeft + DefWidth; }
		}
		public int DefBottom
		{
			get { return DefTop + DefHeight; }
		}

		// A group takes the size it got from its own relayout, and needs at least that much
		public void Modify(int _Width, int _Height)
		{
			Width = _Width;
			Height = _Height;
			if (OptimalWidth < _Width)
				OptimalWidth = _Width;
			if (OptimalHeight < _Height)
				OptimalHeight = _Height;
		}

		public void StoreDefaultValues()
		{
			DefLeft = Left;
			DefTop = Top;
			DefWidth = Width;
			DefHeight = Height;
		}

		public void RestoreDefaultValues()
		{
			Left = DefLeft;
			Top = DefTop;
			Width = DefWidth;
			Height = DefHeight;
		}
	}
}
