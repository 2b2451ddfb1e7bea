/*
 * Keeps an ordered list of resource sets read from an assembly's manifest resources and drives
 * them in bulk. It resets, flushes, closes or rematches every non-null entry, probes image, icon
 * and markup resource types, and finds a set by name or loads it, reporting sets by their index in
 * the list. Assemblies the runtime cannot find are searched for as .dll files and then .exe files
 * under the search paths, and the directory that worked is recorded per file name. Include and
 * exclude tables answer key lookups by qualified key or a "*." wildcard, and recorded changes pass
 * the old value to the logger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

internal partial class ResourceLoader : IDisposable
{
	/// <summary>
	/// Calls b() on each non-null resource set, skipping null slots; the count check before the
	/// do-while makes an empty list do nothing.
	/// </summary>
	private void CloseResourceSets()
	{
		int index = 0;
		if (0 < this.resourceSets.Count)
		{
			do
			{
				if (this.resourceSets[index] != null)
				{
					((ResourceSet) this.resourceSets[index]).b();
				}
				index = index + 1;
			}
			while (index < this.resourceSets.Count);
		}
	}

	/// <summary>
	/// Each group (images, icons, markup) tries its types in order and stops at the first nonzero
	/// result; a nonzero result also skips the later groups, so the first nonzero result is
	/// returned.
	/// </summary>
	private int ProbeResourceTypes(bool reload)
	{
		int result = 0;
		if (this.ProbeBitmaps != 0)
		{
			result = this.ProbeResourceType("Bmp", reload, false);
			if (result == 0)
			{
				result = this.ProbeResourceType("Png", reload, false);
				if (result == 0)
				{
					result = this.ProbeResourceType("Jpg", reload, false);
					if (result == 0)
					{
						result = this.ProbeResourceType("Gif", reload, false);
					}
				}
			}
		}
		else if (this.DisableFallbacks == 0)
		{
			// Reached only when ProbeBitmaps is zero and DisableFallbacks is zero; the same image
			// types are then tried with the last argument true.
			result = this.ProbeResourceType("Bmp", reload, true);
			if (result == 0)
			{
				result = this.ProbeResourceType("Png", reload, true);
				if (result == 0)
				{
					result = this.ProbeResourceType("Jpg", reload, true);
					if (result == 0)
					{
						result = this.ProbeResourceType("Gif", reload, true);
					}
				}
			}
		}
		if (result == 0 && this.ProbeIcons != 0)
		{
			result = this.ProbeResourceType("Ico", reload, false);
			if (result == 0)
			{
				result = this.ProbeResourceType("Cur", reload, false);
			}
		}
		else if (result == 0 && this.DisableFallbacks == 0)
		{
			// Runs only when no earlier group matched, ProbeIcons is zero and DisableFallbacks is
			// zero. Example: ProbeBitmaps nonzero and Png returning 5 skips Jpg, Gif and both
			// later groups, so 5 is returned.
			result = this.ProbeResourceType("Ico", reload, true);
			if (result == 0)
			{
				result = this.ProbeResourceType("Cur", reload, true);
			}
		}
		if (result == 0 && this.ProbeMarkup != 0)
		{
			result = this.ProbeResourceType("Htm", reload, false);
			if (result == 0)
			{
				result = this.ProbeResourceType("Xml", reload, false);
			}
		}
		else if (result == 0 && this.DisableFallbacks == 0)
		{
			result = this.ProbeResourceType("Htm", reload, true);
			if (result == 0)
			{
				result = this.ProbeResourceType("Xml", reload, true);
			}
		}
		return result;
	}

	/// <summary>
	/// Calls d() on every non-null set; the result is the constant 0.
	/// </summary>
	private int ResetResourceSets()
	{
		int index = 0;
		if (0 < this.resourceSets.Count)
		{
			do
			{
				if (this.resourceSets[index] != null)
				{
					((ResourceSet) this.resourceSets[index]).d();
				}
				index = index + 1;
			}
			while (index < this.resourceSets.Count);
		}
		return 0;
	}

	/// <summary>
	/// Works in two passes and returns the first nonzero b(mode) result, or 0 if every eligible set
	/// returned 0 or the list is empty.
	/// </summary>
	private int MatchResources(int mode)
	{
		ResourceSet resourceSet;
		// Fetched once so every set is matched against the same name array.
		string[] manifestNames = this.assembly.GetManifestResourceNames();
		int result = 0;
		int index = 0;
		if (0 < this.resourceSets.Count)
		{
			do
			{
				if (this.resourceSets[index] != null)
				{
					resourceSet = (ResourceSet) this.resourceSets[index];
					resourceSet.r = 0;
					// First pass: clears r and stores in s the match of the set's o against the
					// manifest names for this mode.
					resourceSet.s = Module1.a(resourceSet.o, manifestNames, mode);
				}
				index = index + 1;
			}
			while (index < this.resourceSets.Count);
		}
		// The second pass starts only after every set has its s filled in, and calls b(mode) only
		// on non-null sets whose r is still 0.
		index = 0;
		if (0 < this.resourceSets.Count)
		{
			do
			{
				resourceSet = (ResourceSet) this.resourceSets[index];
				if (resourceSet != null && resourceSet.r == 0)
				{
					result = resourceSet.b(mode);
					if (result != 0)
					{
						break;
					}
				}
				index = index + 1;
			}
			while (index < this.resourceSets.Count);
		}
		return result;
	}

	/// <summary>
	/// Calls c() on every non-null set; the result is the constant 0.
	/// </summary>
	private int FlushResourceSets()
	{
		int index = 0;
		if (0 < this.resourceSets.Count)
		{
			do
			{
				if (this.resourceSets[index] != null)
				{
					((ResourceSet) this.resourceSets[index]).c();
				}
				index = index + 1;
			}
			while (index < this.resourceSets.Count);
		}
		return 0;
	}

	/// <summary>
	/// Wraps the stream in a ResourceEntryReader and returns the enumerator from its c() call.
	/// </summary>
	private IDictionaryEnumerator GetEntries(Stream stream)
	{
		ResourceEntryReader reader = new ResourceEntryReader(stream);
		return reader.c();
	}

	/// <summary>
	/// Puts the Name of the culture built from cultureId before the last extension. If that Name is
	/// fr-FR, "Strings" gives "Strings.fr-FR" and "Form1.resx" gives "Form1.fr-FR.resx". When
	/// replaceCulture and HasCultureSuffix are both nonzero, the part between the two last dots is
	/// replaced, so "Form1.de-DE.resx" gives "Form1.fr-FR.resx".
	/// </summary>
	private string GetCultureResourceName(string name)
	{
		int lastDot;
		CultureInfo culture = new CultureInfo(this.cultureId);
		lastDot = name.LastIndexOf('.');
		if (lastDot < 0)
		{
			return name + "." + culture.Name;
		}
		if (this.replaceCulture != 0 && this.HasCultureSuffix(name) != 0)
		{
			int previousDot = name.Substring(0, lastDot).LastIndexOf('.');
			// With no earlier dot, nothing is removed and the culture is inserted as in the
			// default case.
			if (previousDot < 0)
			{
				return name.Substring(0, lastDot + 1) + culture.Name + name.Substring(lastDot);
			}
			return name.Substring(0, previousDot + 1) + culture.Name + name.Substring(lastDot);
		}
		return name.Substring(0, lastDot + 1) + culture.Name + name.Substring(lastDot);
	}

	/// <summary>
	/// Calls b() on the logger before dropping it; a second call does nothing because both fields
	/// are then null.
	/// </summary>
	private void ReleaseLogger()
	{
		if (this.logger != null)
		{
			this.logger.b();
			this.logger = null;
		}
		if (this.assembly != null)
		{
			this.assembly = null;
		}
	}

	/// <summary>
	/// Handles AssemblyResolve by trying each search path in order, first as .dll and then as .exe,
	/// and loading the first file that exists. When loadErrors exists, a load exception is added to
	/// it and null is returned at once; otherwise the next path is tried.
	/// </summary>
	private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
	{
		Thread.GetDomain();
		AssemblyName assemblyName = new AssemblyName();
		string fileName = args.Name;
		int commaIndex = args.Name.IndexOf(',');
		if (commaIndex >= 0)
		{
			fileName = args.Name.Substring(0, commaIndex) + ".dll";
		}
		for (int index = 0; index < this.searchPaths.Count; index++)
		{
			// Joined with a literal backslash, so search path lib and Foo.dll give lib\Foo.dll.
			assemblyName.CodeBase = this.searchPaths[index] + "\\" + fileName;
			try
			{
				if (File.Exists(assemblyName.CodeBase))
				{
					Assembly loaded = Thread.GetDomain().Load(assemblyName);
					// Records the directory that worked under the file name, e.g. Foo.dll mapped
					// to lib.
					this.resolvedPaths[fileName] = this.searchPaths[index];
					return loaded;
				}
			}
			catch (Exception ex)
			{
				if (this.loadErrors != null)
				{
					this.loadErrors.Add(new NameValuePair(fileName, ex.Message));
					return null;
				}
			}
		}
		// The .exe pass runs only for comma-qualified names, and if it fails, null is returned
		// without setting missingAssembly.
		if (commaIndex >= 0)
		{
			fileName = args.Name.Substring(0, commaIndex) + ".exe";
			for (int index = 0; index < this.searchPaths.Count; index++)
			{
				assemblyName.CodeBase = this.searchPaths[index] + "\\" + fileName;
				try
				{
					if (File.Exists(assemblyName.CodeBase))
					{
						Assembly loaded = Thread.GetDomain().Load(assemblyName);
						this.resolvedPaths[fileName] = this.searchPaths[index];
						return loaded;
					}
				}
				catch (Exception ex)
				{
					if (this.loadErrors != null)
					{
						this.loadErrors.Add(new NameValuePair(fileName, ex.Message));
						return null;
					}
				}
			}
			return null;
		}
		// A name without a comma that was not found is kept in missingAssembly, unless it starts
		// with System. or mscorlib.; LoadResourceSet reads it afterwards.
		if (!fileName.StartsWith("System.") && !fileName.StartsWith("mscorlib."))
		{
			this.missingAssembly = fileName;
		}
		return null;
	}

	/// <summary>
	/// Passes each dialog's a to Module1.a along with the native context pointer, "Dialog.WPF" and
	/// mode, ignores what those calls return, and returns 0.
	/// </summary>
	private unsafe int RegisterDialogs(List<DialogEntry> dialogs, int mode)
	{
		foreach (DialogEntry dialog in dialogs)
		{
			Module1.a(this.NativeContextPointer, "Dialog.WPF", dialog.a, mode);
		}
		return 0;
	}

	/// <summary>
	/// Runs from ReleaseHandles(true), that is from Dispose.
	/// </summary>
	private void Cleanup()
	{
		AppDomain domain = Thread.GetDomain();
		domain.AssemblyResolve += new ResolveEventHandler(this.OnAssemblyResolve);
		domain.UnhandledException += new UnhandledExceptionEventHandler(this.OnUnhandledException);
		this.ShutdownResources();
	}

	/// <summary>
	/// Every step is null-guarded except resourceLocator, which must be set before this runs.
	/// </summary>
	public void ShutdownResources()
	{
		ProcessRunner runner;
		CrashRecoveryManager recovery;
		if (this.Tooltips != null)
		{
			this.Tooltips.CloseEncoder();
		}
		this.resourceLocator.ClearCaches();
		recovery = this.crashRecovery;
		if (recovery != null)
		{
			recovery.ResetCrashState();
		}
		runner = this.processRunner;
		if (runner != null)
		{
			runner.Stop();
		}
		// Delegates compare equal by target and method, so this new delegate removes the
		// OnAssemblyResolve handler added earlier.
		Thread.GetDomain().AssemblyResolve -= new ResolveEventHandler(this.OnAssemblyResolve);
	}

	public void SetEnglishCulture()
	{
		// Changes the formatting culture only for the calling thread; CurrentUICulture stays as it
		// was.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
	}

	/// <summary>
	/// Falls back to LoadFallbackResources when the first load returns 0 or an assembly went
	/// missing. The result is forced to 0 if a missing assembly other than mscorlib.resources.dll
	/// is found before or after the fallback. Example: the first load returns 0 with nothing
	/// missing, and the fallback result is returned unless the fallback leaves Foo.dll in
	/// missingAssembly.
	/// </summary>
	public int LoadResourceSet()
	{
		int result = this.LoadResources(this.rootName, null);
		if (result == 0 || !(this.missingAssembly == null))
		{
			if (this.missingAssembly != null && !this.missingAssembly.Equals("mscorlib.resources.dll"))
			{
				result = 0;
			}
			else
			{
				result = this.LoadFallbackResources();
				if (this.missingAssembly != null && !this.missingAssembly.Equals("mscorlib.resources.dll"))
				{
					result = 0;
				}
			}
		}
		// The same release steps as ReleaseLogger, applied to whatever result was reached.
		if (this.logger != null)
		{
			this.logger.b();
			this.logger = null;
		}
		if (this.assembly != null)
		{
			this.assembly = null;
		}
		return result;
	}

	/// <summary>
	/// With DisableFallbacks zero, every call reaches the logger. Otherwise only an actual change
	/// does: old 1 and new 2 is logged, while old and new both null is not. The logger receives
	/// only the key's string and the old value.
	/// </summary>
	public void RecordValueChange(object key, object oldValue, object newValue)
	{
		if (this.DisableFallbacks == 0 || !object.Equals(oldValue, newValue) && (oldValue != null || newValue != null))
		{
			if (this.logger != null)
			{
				this.logger.a(key.ToString(), oldValue);
			}
		}
	}

	/// <summary>
	/// Same rule as RecordValueChange, using ordinal string equality.
	/// </summary>
	public void RecordStringChange(object key, string oldValue, string newValue)
	{
		if (this.DisableFallbacks == 0 || !string.Equals(oldValue, newValue) && (!(oldValue == null) || !(newValue == null)))
		{
			if (this.logger != null)
			{
				this.logger.a(key.ToString(), oldValue);
			}
		}
	}

	/// <summary>
	/// Returns 1 when IncludedKeys holds Module1.j(name) + "." + key or "*." + key, so an entry
	/// "*.Text" matches key Text for any name. Returns 0 when name or the table is null.
	/// </summary>
	public int ContainsIncludedKey(string name, string key)
	{
		bool expected = true;
		if (!(name == null) && this.IncludedKeys != null)
		{
			string wildcardKey;
			string fullKey = Module1.j(name) + "." + key;
			if (this.IncludedKeys.Contains(fullKey) == expected)
			{
				return 1;
			}
			wildcardKey = "*." + key;
			return this.IncludedKeys.Contains(wildcardKey) ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// The same lookup as ContainsIncludedKey, made against ExcludedKeys.
	/// </summary>
	public int ContainsExcludedKey(string name, string key)
	{
		bool expected = true;
		if (!(name == null) && this.ExcludedKeys != null)
		{
			string wildcardKey;
			string fullKey = Module1.j(name) + "." + key;
			if (this.ExcludedKeys.Contains(fullKey) == expected)
			{
				return 1;
			}
			wildcardKey = "*." + key;
			return this.ExcludedKeys.Contains(wildcardKey) ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// An exact match on n wins at once; otherwise exactly one match of the short name against tf
	/// is used. If nothing matches, the set is loaded, and null is returned when the load gives a
	/// negative index.
	/// </summary>
	public ResourceSet FindResourceByName(string name)
	{
		this.assembly.GetManifestResourceNames();
		string fullName = name;
		int found = -1;
		int commaIndex = name.IndexOf(",");
		// Drops the assembly part, so "App.Form1, App" becomes "App.Form1" with short name
		// "Form1"; a comma at index 0 is not treated as a separator.
		if (commaIndex > 0)
		{
			fullName = name.Substring(0, commaIndex);
		}
		// -1 means no short match yet; a second short match sets -2 so an ambiguous short name
		// is not used.
		int shortMatch = -1;
		string shortName = fullName;
		int dotIndex = fullName.LastIndexOf('.');
		if (dotIndex >= 0)
		{
			shortName = fullName.Substring(dotIndex + 1);
		}
		for (int index = 0; index < this.resourceSets.Count; index++)
		{
			if (this.resourceSets[index] != null)
			{
				ResourceSet resourceSet = (ResourceSet) this.resourceSets[index];
				if (fullName.Equals(resourceSet.n))
				{
					found = index;
					break;
				}
				if (shortName.Equals(resourceSet.tf))
				{
					if (shortMatch == -1)
					{
						shortMatch = index;
					}
					else if (shortMatch >= 0)
					{
						shortMatch = -2;
					}
				}
			}
		}
		if (found < 0 && shortMatch >= 0)
		{
			found = shortMatch;
		}
		// An empty name or one under System.Windows.Forms. is never loaded; otherwise
		// Module1.a(rootName, fullName) chooses between the culture path and the stream path.
		if (found < 0 && fullName.Length > 0 && !fullName.StartsWith("System.Windows.Forms."))
		{
			if (Module1.a(this.rootName, fullName) != 0)
			{
				found = this.LoadCultureResource(this.rootName, fullName);
			}
			else
			{
				found = this.LoadStreamResource(fullName);
			}
		}
		if (found < 0)
		{
			return null;
		}
		return (ResourceSet) this.resourceSets[found];
	}

	/// <summary>
	/// Notifies first, then reads from the stream that Module1.av() returns. Returns Count - 1 once
	/// AddResourceSet gives 0, or -1 when there is no stream or AddResourceSet fails.
	/// </summary>
	public int LoadCultureResource(string rootName, string name)
	{
		this.NotifyLoading(rootName, name);
		Stream stream = Module1.av();
		if (stream == null)
		{
			return -1;
		}
		string resourceName = name + ".resources";
		if (this.AddResourceSet(stream, resourceName, 0, this.loadMode) != 0)
		{
			return -1;
		}
		return this.resourceSets.Count - 1;
	}

	/// <summary>
	/// Asks the locator for a stream and, on success, adds it as name + ".resources" and returns
	/// Count - 1.
	/// </summary>
	public int LoadStreamResource(string name)
	{
		Stream stream = this.resourceLocator.FindResourceStream(name, this);
		name = name + ".resources";
		if (stream != null)
		{
			if (this.AddResourceSet(stream, name, 0, this.loadMode) != 0)
			{
				return -1;
			}
			return this.resourceSets.Count - 1;
		}
		// Marks the name as not found. The key is the base name of the suffixed name, so
		// "App.Form1" is stored as "App.Form1" when HasCultureSuffix finds no culture part.
		this.resourceCache[this.GetBaseName(name)] = null;
		return -1;
	}

	public Hashtable GetIncludedKeys()
	{
		return this.IncludedKeys;
	}

	/// <summary>
	/// Returns 0 when there is no runner or its state is 0. In an unchecked context, a state above
	/// int.MaxValue comes out negative.
	/// </summary>
	public int GetNativeVersion()
	{
		ProcessRunner runner = this.processRunner;
		if (runner != null && runner.state != 0u)
		{
			return (int) runner.state;
		}
		return 0;
	}

	public void NotifyLoading(string rootName, string name)
	{
		Module1.a(rootName, name, this.Tooltips);
	}

	/// <summary>
	/// Strips folders, the last extension and, when HasCultureSuffix reports one, a culture part.
	/// "res\Form1.resx" gives "Form1", and so does "Form1.de.resx" with a culture part. A name with
	/// no dot comes back unchanged, and a culture-suffixed name with a single dot throws
	/// ResourceException.
	/// </summary>
	public string GetBaseName(string name)
	{
		int dotIndex = name.LastIndexOf('.');
		if (dotIndex < 0)
		{
			return name;
		}
		if (this.HasCultureSuffix(name) != 0)
		{
			dotIndex = name.LastIndexOf('.', dotIndex - 1);
			if (dotIndex < 0)
			{
				throw new ResourceException();
			}
		}
		int separatorIndex;
		int searchStart = dotIndex - 1;
		// A backslash is searched for first; a forward slash counts only when no backslash comes
		// before the dot.
		separatorIndex = name.LastIndexOf('\\', searchStart);
		if (separatorIndex < 0)
		{
			separatorIndex = name.LastIndexOf('/', searchStart);
		}
		return name.Substring(separatorIndex + 1, dotIndex - separatorIndex - 1);
	}

	public string GetRootName()
	{
		return this.rootName;
	}

	public CrashRecoveryManager GetHost()
	{
		return this.crashRecovery;
	}

	public unsafe NativeStructure* GetNativeHandle()
	{
		return this.nativeHandle;
	}

	/// <summary>
	/// Only the disposing path does any work; passing false releases nothing.
	/// </summary>
	protected virtual void ReleaseHandles(bool disposing)
	{
		if (disposing)
		{
			this.Cleanup();
		}
	}

	public void Dispose()
	{
		this.ReleaseHandles(true);
		GC.SuppressFinalize(this);
	}

	private string rootName;

	private unsafe NativeStructure* nativeHandle;

	private ManifestReader manifestReader;

	private string sourcePath;

	/// <summary>
	/// Set by OnAssemblyResolve to a file name it could not find; LoadResourceSet uses it to force
	/// its result to 0.
	/// </summary>
	private string missingAssembly;

	private string targetPath;

	private string projectName;

	private string outputName;

	private string tempPath;

	/// <summary>
	/// Directories that OnAssemblyResolve tries, in order.
	/// </summary>
	private StringCollection searchPaths;

	private Hashtable resourceCache;

	private Hashtable typeCache;

	private Hashtable assemblyCache;

	private Hashtable controlCache;

	private Hashtable resolvedPaths;

	/// <summary>
	/// When non-null, collects a file name and message for each failed load, and the first failure
	/// ends that resolve.
	/// </summary>
	private List<NameValuePair> loadErrors;

	private CrashRecoveryManager crashRecovery;

	private ProcessRunner processRunner;

	private ResourceLocator resourceLocator;

	private int cultureId;

	private int loadMode;

	/// <summary>
	/// Nonzero makes GetCultureResourceName replace an existing culture part instead of inserting
	/// another.
	/// </summary>
	private int replaceCulture;

	private ResourceLogger logger;

	private Assembly assembly;

	private AssemblyBuilder assemblyBuilder;

	private ModuleBuilder moduleBuilder;

	/// <summary>
	/// Holds ResourceSet objects or null slots; the indexes returned by the load methods point into
	/// this list.
	/// </summary>
	private ArrayList resourceSets;

	public int Options;

	public unsafe NativeContext* NativeContextPointer;

	public ResourceBuilder Tooltips;

	public Hashtable IncludedKeys;

	public Hashtable ExcludedKeys;

	public uint ResourceVersion;

	public AppDomain CurrentDomain;

	/// <summary>
	/// Nonzero turns on the bitmap group in ProbeResourceTypes; ProbeIcons and ProbeMarkup do the
	/// same for their groups.
	/// </summary>
	public int ProbeBitmaps;

	public int ProbeIcons;

	public int ProbeMarkup;

	/// <summary>
	/// Nonzero turns off the fallback probes and restricts change recording to actual changes.
	/// </summary>
	public int DisableFallbacks;

	public int FallbackDepth;

	public int LoadAttempts;

	public int MaxSearchDepth;

	public int ErrorCount;

	public int Generation;

	public string DefaultCulture;

	public int Revision;

	public int BuildNumber;

	public ManifestInfo ManifestInfoSource;
}
