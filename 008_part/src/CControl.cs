/*
 * Holds the parsed description of one control: identity, caption, font, geometry, parent link,
 * children, custom attributes and indexed initialization strings. Both constructors go through
 * Init, which sets defaults such as ParentID -2, Padding (-1,-1) and RightLeft 2. Custom
 * attributes are stored as text with a flag, and GetRTL turns two integer settings into a
 * RightToLeft value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal class CControl
{
	// Methods
	public CControl(string name, int menutype)
	{
		this.Init(name, menutype);
	}

	public CControl(string name)
	{
		this.Init(name, 0);
	}

	public void Init(string name, int menutype)
	{
		this.Id = name;
		this.Parent = null;
		this.Caption = null;
		this.Type = null;
		this.ControlFont = null;
		this.ShortcutCode = 0;
		this.MenuType = menutype;
		this.RightLeft = 2;
		this.RightLeftToggle = 0;
		this.ParentID = -2;
		this.Padding = new Point(-1, -1);
		this.Children = new ArrayList();
		this.CustomAttributes = new SortedList();
		this.InitData = null;
	}

	public void AddCustomAttribute(string attribute, object value)
	{
		string convertedText = TypeDescriptor.GetConverter(value).ConvertToString(value);
		// The converter returns a string, so the flag is 1 only when the original value was a
		// string; SortedList.Add throws if the attribute name is already present.
		int isString = ((value.GetType() == convertedText.GetType()) ? 1 : 0);
		this.CustomAttributes.Add(attribute, new CControlPropertyValue(convertedText, isString));
	}

	public int IsCustomAttribute(string attribute)
	{
		bool found = this.CustomAttributes.ContainsKey(attribute);
		return (int)((found ? 1 : 0));
	}

	public string GetCustomAttribute(string attribute)
	{
		return ((CControlPropertyValue)this.CustomAttributes[attribute]).TextData;
	}

	public RightToLeft GetRTL()
	{
		// With no toggle, the stored number is cast straight to RightToLeft. With a toggle, equal
		// values give No, different values give Yes, and RightLeft 2 gives Inherit.
		if ((this.RightLeftToggle == 0))
		{
			return (RightToLeft)this.RightLeft;
		}
		if ((this.RightLeft != 2))
		{
			RightToLeft direction;
			if ((this.RightLeft == this.RightLeftToggle))
			{
				direction = RightToLeft.No;
			}
			else
			{
				direction = RightToLeft.Yes;
			}
			return direction;
		}
		return RightToLeft.Inherit;
	}

	public void AddInitItem(string data, int index)
	{
		if ((this.InitData == null))
		{
			this.InitData = new ArrayList();
		}
		// Pads the list with copies of data until index is in range. For example, an empty list
		// and index 2 give three entries, all holding data.
		if ((index >= this.InitData.Count))
		{
			do
			{
				this.InitData.Add(data);
			}
			while ((index >= this.InitData.Count));
		}
		this.InitData[index] = data;
	}


	// Fields
	public string Id;
	public string Caption;
	public string Type;
	public Font ControlFont;
	public Point Location;
	public Point Padding;
	public Size ControlSize;
	public CControl Parent;
	public ArrayList Children;
	public ArrayList InitData;
	public SortedList CustomAttributes;
	public int ListIndex;
	public int ZOrder;
	public int ParentID;
	public int MenuType;
	public int ShortcutCode;
	public int RightLeft;
	public int RightLeftToggle;
}
