/*
 * Pairs a child control with its z-order; CompareTo subtracts the two z-orders, so sorting puts
 * lower z-orders first.
 */
using System;
using System.Runtime.CompilerServices;

internal class CChildData : IComparable
{
	public CChildData(int zorder, CControl child)
	{
		this.ZOrder = zorder;
		this.Child = child;
	}

	
	// Methods
	public virtual int CompareTo(object other)
	{
		return (int)(this.ZOrder - ((CChildData)other).ZOrder);
	}


	// Fields
	public int ZOrder;
	public CControl Child;
}
