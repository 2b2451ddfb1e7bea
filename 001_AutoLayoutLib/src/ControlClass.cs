using System;
using System.Collections;

namespace AutoLayoutLib
{
	/// <summary>
	/// A group: a control that holds other controls (the dialog on the top level), with the
	/// controls it holds in rows, top to bottom, each row left to right.
	/// </summary>
	public class ControlClass
	{
		private int ID;
		// Index of the parent group within the level above, -1 for the dialog
		private int pID;
		public int Top;
		public int Left;
		public int Height;
		public int Width;
		// ArrayList of rows, each an ArrayList of aControl
		public ArrayList ControlList = new ArrayList();
		// Pairs (aControl[2]) that overlapped in the original layout
		private ArrayList OverlapList = new ArrayList();

		private int DefTop;
		private int DefLeft;
		private int DefHeight;
		private int DefWidth;

		public ControlClass(int _ID, int _pID, int _Top, int _Left, int _Height, int _Width)
		{
			ID = _ID;
			pID = _pID;
			Top = _Top;
			Left = _Left;
			Height = _Height;
			Width = _Width;
		}

		public int GetID()
		{
			return ID;
		}

		public int GetPID()
		{
			return pID;
		}

		// Puts the control into the row whose first control it shares a line with, or into a new row
		public void AddToList(aControl _control)
		{
			int i;
			for (i = 0; i < ControlList.Count; i++)
			{
				ArrayList row = (ArrayList)ControlList[i];
				aControl first = (aControl)row[0];
				if (_control.Top < first.Bottom && first.Top < _control.Bottom)
				{
					int j = 0;
					while (j < row.Count && ((aControl)row[j]).Left <= _control.Left)
						j++;
					row.Insert(j, _control);
					return;
				}
				if (first.Top > _control.Top)
					break;
			}
			ArrayList newRow = new ArrayList();
			newRow.Add(_control);
			ControlList.Insert(i, newRow);
		}

		private ArrayList AllControls()
		{
			ArrayList list = new ArrayList();
			foreach (ArrayList row in ControlList)
				list.AddRange(row);
			return list;
		}

		public aControl FindInControlList(int _ID)
		{
			foreach (aControl control in AllControls())
			{
				if (control.ID == _ID)
					return control;
			}
			return null;
		}

		private static bool Intersects(aControl a, aControl b)
		{
			return a.Left < b.Right && b.Left < a.Right && a.Top < b.Bottom && b.Top < a.Bottom;
		}

		private bool OverlappedBefore(aControl a, aControl b)
		{
			foreach (aControl[] pair in OverlapList)
			{
				if ((pair[0] == a && pair[1] == b) || (pair[0] == b && pair[1] == a))
					return true;
			}
			return false;
		}

		// Records the controls that overlap already, so that the relayout leaves them overlapping
		public void CheckOrigOverlap()
		{
			ArrayList list = AllControls();
			OverlapList.Clear();
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = i + 1; j < list.Count; j++)
				{
					if (Intersects((aControl)list[i], (aControl)list[j]))
						OverlapList.Add(new aControl[] { (aControl)list[i], (aControl)list[j] });
				}
			}
		}

		public void StoreDefaultValues()
		{
			DefTop = Top;
			DefLeft = Left;
			DefHeight = Height;
			DefWidth = Width;
			foreach (aControl control in AllControls())
				control.StoreDefaultValues();
		}

		public void RestoreDefaultValues()
		{
			Top = DefTop;
			Left = DefLeft;
			Height = DefHeight;
			Width = DefWidth;
			foreach (aControl control in AllControls())
				control.RestoreDefaultValues();
		}

		// Pixels of the group that no control covers
		public int UnusedPixels()
		{
			int used = 0;
			foreach (aControl control in AllControls())
			{
				if (!control.Ignore)
					used += control.Width * control.Height;
			}
			return Width * Height - used;
		}

		// Gives each control its optimal size; a smaller one only when AllowSmaller is set
		public void Resize()
		{
			foreach (aControl control in AllControls())
			{
				if (control.Ignore)
					continue;
				if (control.OptimalWidth > 0 && (AutoLayoutLib.AllowSmaller || control.OptimalWidth > control.Width))
					control.Width = control.OptimalWidth;
				if (control.OptimalHeight > 0 && (AutoLayoutLib.AllowSmaller || control.OptimalHeight > control.Height))
					control.Height = control.OptimalHeight;
			}
		}

		/// <summary>
		/// Moves controls right or down, away from the controls they now overlap (MinimalSpace
		/// apart), stretches the ones that overlapped or shared an edge before, and grows the group
		/// by as much as its controls reach further out than before.
		/// </summary>
		public void ReLay()
		{
			ArrayList list = new ArrayList();
			foreach (aControl control in AllControls())
			{
				if (!control.Ignore)
					list.Add(control);
			}

			// Every step only moves or grows a control; a hundred passes end a chain that never settles
			bool changed = true;
			for (int pass = 0; changed && pass < 100; pass++)
			{
				changed = false;
				foreach (aControl a in list)
				{
					foreach (aControl b in list)
					{
						if (a != b)
							changed |= Arrange(a, b);
					}
				}
			}

			int defMaxRight = 0, defMaxBottom = 0, maxRight = 0, maxBottom = 0;
			foreach (aControl control in list)
			{
				defMaxRight = Math.Max(defMaxRight, control.DefRight);
				defMaxBottom = Math.Max(defMaxBottom, control.DefBottom);
				maxRight = Math.Max(maxRight, control.Right);
				maxBottom = Math.Max(maxBottom, control.Bottom);
			}
			if (AutoLayoutLib.AllowSmaller || maxRight > defMaxRight)
				Width = DefWidth + maxRight - defMaxRight;
			if (AutoLayoutLib.AllowSmaller || maxBottom > defMaxBottom)
				Height = DefHeight + maxBottom - defMaxBottom;
			Width = Math.Max(Width, maxRight);
			Height = Math.Max(Height, maxBottom);
		}

		// Applies the rules that a places on b; true when b changed
		private bool Arrange(aControl a, aControl b)
		{
			int left = b.Left, top = b.Top, width = b.Width, height = b.Height;
			int space = AutoLayoutLib.MinimalSpace;

			if (OverlappedBefore(a, b))
			{
				// b keeps reaching as far beyond a's right and bottom edges as before
				if (AutoLayoutLib.StretchOverlapped && b.DefRight >= a.DefRight && b.Right < a.Right + b.DefRight - a.DefRight)
					b.Width = a.Right + b.DefRight - a.DefRight - b.Left;
				if (AutoLayoutLib.StretchOverlapped && b.DefBottom >= a.DefBottom && b.Bottom < a.Bottom + b.DefBottom - a.DefBottom)
					b.Height = a.Bottom + b.DefBottom - a.DefBottom - b.Top;
			}
			else if (a.DefRight <= b.DefLeft)
			{
				// b was right of a: it moves right when they share a line and come closer than before
				if (a.Top < b.Bottom && b.Top < a.Bottom && b.Left < a.Right + Math.Min(space, b.DefLeft - a.DefRight))
					b.Left = a.Right + space;
			}
			else if (a.DefBottom <= b.DefTop)
			{
				// b was below a: it moves down when they share a column and come closer than before
				if (a.Left < b.Right && b.Left < a.Right && b.Top < a.Bottom + Math.Min(space, b.DefTop - a.DefBottom))
					b.Top = a.Bottom + space;
			}

			if (AutoLayoutLib.StretchCommonEdges)
			{
				if (a.DefLeft == b.DefLeft && b.Left < a.Left)
					b.Left = a.Left;
				if (a.DefTop == b.DefTop && b.Top < a.Top)
					b.Top = a.Top;
				if (a.DefRight == b.DefRight && b.Right < a.Right)
					b.Width = a.Right - b.Left;
				if (a.DefBottom == b.DefBottom && b.Bottom < a.Bottom)
					b.Height = a.Bottom - b.Top;
			}
			return left != b.Left || top != b.Top || width != b.Width || height != b.Height;
		}

		// Moves the controls that lay outside the dialog out of it again, over the nearer edge
		public void PlaceIgnoredOut(int _Width, int _Height)
		{
			foreach (aControl control in AllControls())
			{
				if (control.Ignore && control.Left < _Width && control.Top < _Height)
				{
					if (_Width - control.Left < _Height - control.Top)
						control.Left = _Width;
					else
						control.Top = _Height;
				}
			}
		}
	}
}
