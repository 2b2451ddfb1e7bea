/*
 * Shows a control's Tag text as a titled tooltip through the owner's ToolTip and HideTimer.
 * TrackHover finds the deepest control under the point and restarts the timer when the control
 * changes or the pointer moves more than 3 pixels. ShowTooltip displays the text for the stored
 * control and point, and HideTooltip clears them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal class TooltipHoverTracker : IDisposable
{
	public TooltipHoverTracker(BalloonNotifier owner)
	{
		this.Owner = owner;
	}

	private void Release()
	{
		this.HideTooltip();
		this.Owner.HideTimer.Stop();
	}

	public void TrackHover(Point location)
	{
		Control child;
		Control target = this.Owner.GetHostControl();
		// The location starts in the host's coordinates; each step subtracts the child's Location
		// so the point stays relative to the current control.
		child = target.GetChildAtPoint(location);
		if (child != null)
		{
			do
			{
				target = child;
				location.X -= child.Location.X;
				location.Y -= child.Location.Y;
				child = child.GetChildAtPoint(location);
			}
			while (child != null);
		}
		// Only controls with a Tag take part; hovering over anything else hides the tip.
		if (target != null && target.Tag != null)
		{
			if (target != this.HoveredControl)
			{
				this.HideTooltip();
				this.Owner.HideTimer.Stop();
				this.Owner.HideTimer.Start();
				this.HoveredControl = target;
				this.HoverPoint = location;
			}
			else if (Math.Abs(location.X - this.HoverPoint.X) > 3 || Math.Abs(location.Y - this.HoverPoint.Y) > 3)
			{
				// On the same control, moving more than 3 pixels on either axis, e.g. from (10,10)
				// to (14,10), restarts the timer and moves the anchor; smaller moves leave the
				// timer running.
				this.Owner.HideTimer.Stop();
				this.Owner.HideTimer.Start();
				this.HoverPoint = location;
			}
		}
		else
		{
			this.HideTooltip();
			this.Owner.HideTimer.Stop();
		}
	}

	public void ShowTooltip()
	{
		string text;
		int newlineIndex;
		Control control = this.HoveredControl;
		if (control != null)
		{
			// The Tag is cast to string, so a Tag of any other type throws InvalidCastException.
			text = (string) control.Tag;
			newlineIndex = text.IndexOf('\n');
			// "Save\nWrites the file" shows title Save with body "Writes the file"; text with no
			// newline, or with one at index 0, is not shown, though the timer is still stopped.
			if (newlineIndex > 0)
			{
				string title = text.Substring(0, newlineIndex);
				text = text.Substring(newlineIndex + 1);
				this.Owner.Tip.ToolTipTitle = title;
				this.Owner.Tip.Show(text, this.HoveredControl, this.HoverPoint);
			}
			this.Owner.HideTimer.Stop();
		}
	}

	public void HideTooltip()
	{
		Control control = this.HoveredControl;
		if (control != null)
		{
			this.Owner.Tip.Hide(control);
		}
		// Resets to no control and point (0,0), so the next TrackHover treats any tagged control
		// as new.
		this.HoveredControl = null;
		Point point = new Point(0, 0);
		this.HoverPoint = point;
		this.Owner.HideTimer.Stop();
	}

	protected virtual void ReleaseHandles(bool disposing)
	{
		if (disposing)
		{
			this.Release();
		}
	}

	public void Dispose()
	{
		this.ReleaseHandles(true);
		GC.SuppressFinalize(this);
	}

	public Control HoveredControl;

	public Point HoverPoint;

	public BalloonNotifier Owner;
}
