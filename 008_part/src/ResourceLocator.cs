/*
 * Finds a named .resources manifest stream by searching, in order, a per-name cache, the
 * assemblies already found and the .exe and .dll files in each search directory. Each hit is
 * reported to the ResourceLoader through NotifyLoading. Assemblies found in the directories join
 * the known list, so later lookups try them first.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;

internal class ResourceLocator
{
	private ArrayList extraAssemblies;
	
	private ArrayList assemblies;
	
	private Hashtable streamCache;
	
	private StringCollection searchPaths;

	public ResourceLocator(StringCollection e)
	{
		this.searchPaths = e;
		this.extraAssemblies = new ArrayList();
		this.assemblies = new ArrayList();
		this.streamCache = new Hashtable();
	}

	/// <summary>
	/// Each stream found is cached under its resource name, so later calls return that same stream
	/// object, rewound, while it can still be read.
	/// </summary>
	public Stream FindResourceStream(String e, ResourceLoader h)
	{
		Stream stream;

		// For example, 'Form1' is sought as 'Form1.resources', which is also the cache key.
		string text = e + ".resources";
		stream = (Stream)this.streamCache[text];
		if (stream != null)
		{
			// A cached stream that can no longer be read or sought is dropped, and the search runs
			// again.
			if (stream.CanRead && stream.CanSeek)
			{
				stream.Position = 0;
				return stream;
			}
			this.streamCache.Remove(text);
			stream = null;
		}
		for (int j = 0; j < this.assemblies.Count; j++)
		{
			stream = ((Assembly)this.assemblies[j]).GetManifestResourceStream(text);
			if (stream != null)
			{
				h.NotifyLoading(((Assembly)this.assemblies[j]).Location, e);
				this.streamCache.Add(text, stream);
				
				return stream;
			}
		}
		// When Module1.a accepts a known assembly's location, the executing assembly's fixed
		// resource stream is returned instead, uncached and null if that resource is missing.
		for (int k = 0; k < this.assemblies.Count; k++)
		{
			if (Module1.a(((Assembly)this.assemblies[k]).Location, e) != 0)
			{
				h.NotifyLoading(((Assembly)this.assemblies[k]).Location, e);
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				if (executingAssembly == null)
				{
					stream = null;
				}
				else
				{
					stream = executingAssembly.GetManifestResourceStream("PAIDotNet.Empty.resources");
				}
				if (stream != null)
				{
					this.streamCache.Add(text, stream);
				}
				
				return stream;
			}
		}

		int l = 0;
		while (l < this.searchPaths.Count)
		{
			if (Directory.Exists(this.searchPaths[l]))
			{
				string[] files = Directory.GetFiles(this.searchPaths[l]);
				int n = 0;
				while (n < files.Length)
				{
					Assembly assembly = null;
					bool candidate = false;
					try
					{
						// Extensions are compared after lowercasing, so '.DLL' qualifies too; any
						// exception from the check or from loading just skips the file.
						string text2 = files[n].ToLower();
						if (text2.EndsWith(".exe") || text2.EndsWith(".dll"))
						{
							if (Module1.b(text2, text) != 0)
							{
								assembly = Assembly.LoadFrom(files[n]);
								candidate = true;
							}
						}
					}
					catch (Exception)
					{
						candidate = false;
					}
					if (candidate)
					{
						stream = assembly.GetManifestResourceStream(text);
						if (stream != null)
						{
							this.assemblies.Add(assembly);
							h.NotifyLoading(assembly.Location, e);
							this.streamCache.Add(text, stream);
							
							return stream;
						}
					}
					n++;
				}
				// The second pass asks Module1.a about each path. The first accepted file ends the
				// search with Module1.av's stream, even a null one, and NotifyLoading gets the
				// lowercased path.
				for (int i = 0; i < files.Length; i++)
				{
					try
					{
						string text3 = files[i].ToLower();
						if ((text3.EndsWith(".exe") || text3.EndsWith(".dll")) && Module1.a(text3, e) != 0)
						{
							h.NotifyLoading(text3, e);
							stream = Module1.av();
							if (stream != null)
							{
								this.streamCache.Add(text, stream);
							}
							
							return stream;
						}
					}
					catch (Exception)
					{
					}
				}
			}	
			l++;
		}
		return stream;
	}

	public void ClearCaches()
	{
		ArrayList arrayList = this.extraAssemblies;
		if (arrayList != null)
		{
			arrayList.Clear();
		}
		this.extraAssemblies = null;
		ArrayList arrayList2 = this.assemblies;
		if (arrayList2 != null)
		{
			arrayList2.Clear();
		}
		this.assemblies = null;
		Hashtable hashtable = this.streamCache;
		if (hashtable != null)
		{
			hashtable.Clear();
		}
		this.streamCache = null;
		// This is the collection passed to the constructor, so clearing it also empties the
		// caller's collection. The locator cannot search afterwards.
		StringCollection stringCollection = this.searchPaths;
		if (stringCollection != null)
		{
			stringCollection.Clear();
		}
		this.streamCache = null;
	}
}
