/*
 * Holds a name, a deduplicated string list, a binary blob and a stream, plus component entries,
 * name mappings and designer state. The parameterless constructor builds the empty tables that
 * AddString, AddComponent and AddNameMapping write to. The other constructors restore the four
 * persisted members through Deserialize and leave those tables null. Mappings collected with
 * AddNameMapping are applied later, by ResolveStringNames to the strings and by
 * RemapComponentNames to the component table.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Resources;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class ResourceBundle : IDisposable
{
	private int hasDuplicateComponent;
	
	private int hasMenus;
	
	private int hasMenuStrips;
	
	private Hashtable components;
	
	private Hashtable nameMappings;
	
	private Hashtable stringIndex;
	
	private StringCollection strings;
	
	private Byte[] binaryData;
	
	private Stream stream;
	
	private ContainerControl designForm;
	
	private Hashtable componentProperties;
	
	private ArrayList componentList;
	
	private string lastPropertyName;
	
	private Hashtable propertyNames;

	private CrashRecoveryManager context;

	private DesignerHost designerHost;

	public string Name;

	/// <summary>
	/// Copies length bytes from native memory into a managed array before deserializing; unlike the
	/// byte-array constructor, it creates no design form.
	/// </summary>
	public unsafe ResourceBundle(byte* data, int length)
	{
		var bs = new byte[length];
		Marshal.Copy((IntPtr)data, bs, 0, length);
		components = null;
		nameMappings = null;
		stringIndex = null;
		this.Deserialize(bs);
		designForm = null;
		componentProperties = null;
		componentList = null;
		lastPropertyName = "";
		propertyNames = null;
	}

	public ResourceBundle(Byte[] s)
	{
		components = null;
		nameMappings = null;
		stringIndex = null;
		this.Deserialize(s);
		designerHost = null;
		designForm = new Form();
		componentProperties = new Hashtable();
		componentList = new ArrayList();
		lastPropertyName = "";
		propertyNames = null;
	}

	public ResourceBundle()
	{
		components = new Hashtable();
		nameMappings = new Hashtable();
		stringIndex = new Hashtable();
		strings = new StringCollection();
		binaryData = null;
		designerHost = null;
		designForm = null;
		componentProperties = null;
		componentList = null;
		lastPropertyName = "";
		propertyNames = null;
		hasMenus = 0;
		hasMenuStrips = 0;
		hasDuplicateComponent = 0;
	}

	private void Cleanup()
	{
	}

	/// <summary>
	/// Keeps the text before the first dot, so 'okButton.Text' maps to 'okButton'; a repeated key
	/// replaces the earlier mapping.
	/// </summary>
	public void AddNameMapping(string s, string t)
	{
		int num = t.IndexOf('.');
		if (num >= 0)
		{
			t = t.Substring(0, num);
		}
		nameMappings[s] = t;
	}

	/// <summary>
	/// Records only once Initialize has supplied the table, and only when the name differs from the
	/// last one recorded for any object. Calls naming Text, Text, then Size record the first and
	/// the third.
	/// </summary>
	public void RecordPropertyName(object s, string u)
	{
		if (s != null && u != null && this.propertyNames != null && this.lastPropertyName != null && !this.lastPropertyName.Equals(u))
		{
			this.propertyNames[s] = u;
			this.lastPropertyName = u;
		}
	}

	/// <summary>
	/// Returns the existing index for a repeated string and otherwise appends it, so adding 'a',
	/// 'b', 'a' returns 0, 1, 0. A null string makes the Hashtable lookup throw.
	/// </summary>
	public uint AddString(String u)
	{
		uint num;
		if (stringIndex[u] == null)
		{
			num = (uint)strings.Count;
			strings.Add(u);
			stringIndex.Add(u, num);
		}
		else
		{
			num = (uint)stringIndex[u];
		}
		return num;
	}

	public string GetString(int s)
	{
		return strings[s];
	}

	public int GetStringCount()
	{
		return strings.Count;
	}

	/// <summary>
	/// Strings starting with '!' keep their first five characters, the marker's length, and have
	/// the rest remapped. With button1 mapped to okButton, '!PG--button1' becomes '!PG--okButton'.
	/// Other strings are replaced whole when mapped, and unmapped ones stay as they are.
	/// </summary>
	public void ResolveStringNames()
	{
		if (strings != null && nameMappings != null)
		{
			int num;
			string text = "!PG--";
			num = text.Length;
			for (int i=0; i < strings.Count; i++)
			{
				text = strings[i];
				if (text.StartsWith("!"))
				{
					string key = text.Substring(num);
					string text2 = (string)nameMappings[key];
					if (text2 != null)
					{
						strings[i] = text.Substring(0, num) + text2;
					}
				}
				else
				{
					string text3 = (string)nameMappings[text];
					if (text3 != null)
					{
						strings[i] = text3;
					}
				}
			}

		}
	}

	/// <summary>
	/// Menu types get codes 1 to 3 and set hasMenus, strip types get 4 to 6 and set hasMenuStrips,
	/// and anything else gets 0. A repeated name keeps the first entry and sets
	/// hasDuplicateComponent, yet the menu flags are still raised.
	/// </summary>
	public void AddComponent(String s, String t)
	{
		MenuEntry gp;
		if (t.Equals("System.Windows.Forms.MenuItem"))
		{
			gp = new MenuEntry(s, 1);
			hasMenus = 1;
		}
		else if (t.Equals("System.Windows.Forms.MainMenu"))
		{
			gp = new MenuEntry(s, 2);
			hasMenus = 1;
		}
		else if (t.Equals("System.Windows.Forms.ContextMenu"))
		{
			gp = new MenuEntry(s, 3);
			hasMenus = 1;
		}
		else if (t.Equals("System.Windows.Forms.MenuStrip"))
		{
			gp = new MenuEntry(s, 5);
			hasMenuStrips = 1;
		}
		else if (t.Equals("System.Windows.Forms.ToolStripMenuItem"))
		{
			gp = new MenuEntry(s, 4);
			hasMenuStrips = 1;
		}
		else if (t.Equals("System.Windows.Forms.ContextMenuStrip"))
		{
			gp = new MenuEntry(s, 6);
			hasMenuStrips = 1;
		}
		else
		{
			gp = new MenuEntry(s, 0);
		}
		if (components[s] == null)
		{
			components.Add(s, gp);
		}
		else
		{
			hasDuplicateComponent = 1;
		}
	}

	public IDictionaryEnumerator GetComponentEnumerator()
	{
		return components.GetEnumerator();
	}

	public MenuEntry GetComponent(String s)
	{
		return (MenuEntry)components[s];
	}

	/// <summary>
	/// Rebuilds the table keyed by mapped names and also writes each new name into the entry's a
	/// field. Components without a mapping are dropped, and when two map to one name the one
	/// enumerated last wins.
	/// </summary>
	public void RemapComponentNames()
	{
		if (components != null && nameMappings != null)
		{
			IDictionaryEnumerator dictionaryEnumerator;
			Hashtable hashtable = new Hashtable();
			dictionaryEnumerator = components.GetEnumerator();
			while (dictionaryEnumerator.MoveNext())
			{
				string text = (string)nameMappings[dictionaryEnumerator.Key];
				if (text != null)
				{
					((MenuEntry)dictionaryEnumerator.Value).a = text;
					hashtable[text] = dictionaryEnumerator.Value;
				}
			}
			components = hashtable;
		}
	}

	public void SetStream(Stream s)
	{
		this.stream = s;
	}

	public Stream GetStream()
	{
		return stream;
	}

	public void SetDesignerHost(DesignerHost s)
	{
		this.designerHost = s;
	}

	/// <summary>
	/// Writes Name, strings, binaryData and stream in that order, and Deserialize reads them back
	/// in the same order, so the two must change together. Components and mappings are not
	/// persisted.
	/// </summary>
	public byte[] Serialize()
	{
		var methodWrap = new MethodWrap();
		methodWrap.a(this.Name);
		methodWrap.a(this.strings);
		methodWrap.b(this.binaryData);
		methodWrap.a(this.stream);
		return methodWrap.d();
	}

	public void Deserialize(Byte[] s)
	{
		var methodWrap = new MethodWrap();
		methodWrap.a(s);
		this.Name = methodWrap.b();
		this.strings = methodWrap.e();
		this.binaryData = methodWrap.a();
		this.stream = methodWrap.c();
	}


	public unsafe void SetBinaryData(byte* data, int length)
	{
		this.binaryData = new byte[length];
		Marshal.Copy((IntPtr)data, this.binaryData, 0, length);
	}
	
	/// <summary>
	/// Returns null without data; otherwise it copies the bytes into the block Module1.c returns
	/// for that length.
	/// </summary>
	public unsafe byte* GetBinaryDataPointer()
	{
		Byte[] array = this.binaryData;
		if (array == null)
		{
			return null;
		}
		byte* pointer = (byte*)Module1.c((uint)array.Length);
		array = this.binaryData;
		Marshal.Copy(array, 0, (IntPtr)pointer, array.Length);
		return pointer;
	}

	public int GetBinaryDataLength()
	{
		Byte[] bs = this.binaryData;
		int num;
		if (bs != null)
		{
			num = bs.Length;
		}
		else
		{
			num = 0;
		}
		return num;
	}

	public ContainerControl GetDesignForm()
	{
		return this.designForm;
	}

	public void SetDesignForm(ContainerControl s)
	{
		this.designForm = s;
	}

	public Hashtable GetComponentProperties()
	{
		return this.componentProperties;
	}

	public ArrayList GetComponentList()
	{
		return this.componentList;
	}

	public void Initialize(Hashtable s, ArrayList t, Hashtable u, CrashRecoveryManager w)
	{
		this.componentProperties = s;
		this.componentList = t;
		this.propertyNames = u;
		this.context = w;
	}

	public DesignerHost GetDesignerHost()
	{
		return this.designerHost;
	}

	public CrashRecoveryManager GetContext()
	{
		return this.context;
	}

	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool s)
	{
		if (s)
		{
			this.Cleanup();
		}
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
