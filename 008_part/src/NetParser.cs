/*
 * Reads and writes resource data in binary, ResX or plain-text form. ParseFile dispatches on
 * Action: 0 validates the source, 1 lists contents, and 2 through 4 update or generate output.
 * Non-zero results other than one specific code are reported through Module1.AddError using the
 * stored Error text. Readers live in fields and are released by CloseFile.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal partial class NetParser
{
	// Methods
	private int ProcessLine(string line, ref string resid, ref string resdata, ref string comment)
	{
		if (line.Trim().Length == 0)
		{
			return 0;
		}
		int num = line.IndexOf(';');
		int num2 = line.IndexOf('=');
		int num3 = line.IndexOf('#');
		if ((num3 >= 0) && (num3 < num || num < 0))
		{
			num = num3;
		}
		// A comment marker with no '=' before it makes the line a comment when nothing but blanks
		// lead up to it. For example, "  ; note" returns 1 with comment "note".
		if ((num >= 0) && (num2 < 0 || num2 > num))
		{
			if (((num == 0) || (line.Substring(0, num - 1).Trim().Length == 0)))
			{
				comment = line.Substring(num + 1).Trim();
				return 1;
			}
		}
		if (num2 < 0)
		{
			return -1;
		}
		// Splits at the first '='. The id is trimmed but the data keeps its spacing, so "A = b"
		// gives resid "A" and resdata " b". The method returns 1 for a non-empty id and -1 for an
		// empty one.
		resid = line.Substring(0, num2).Trim();
		resdata = line.Substring(num2 + 1);
		int num4 = -1;
		if ((resid.Length != 0))
		{
			num4 = -num4;
		}
		return num4;
	}

	private void CloseFile()
	{
		// Closes each open reader and nulls its field, so a second call does nothing. The assembly
		// reference is only dropped.
		if ((this.ResReader != null))
		{
			this.ResReader.Close();
			this.ResReader = null;
		}
		if ((this.ResXReader != null))
		{
			this.ResXReader.Close();
			this.ResXReader = null;
		}
		if ((this.TextReader != null))
		{
			this.TextReader.Close();
			this.TextReader = null;
		}
		if ((this.Ass != null))
		{
			this.Ass = null;
		}
	}

	public NetParser()
	{
		//
		// Field setup
		//
		this.ResReader = null;
		this.ResXReader = null;
		this.TextReader = null;
		this.Ass = null;
		this.ResWriter = null;
		this.ResXWriter = null;
		this.TextWriter = null;
	}

	public unsafe int ParseFile()
	{
		int num = 0;
		// FileName is read as UTF-16 characters up to its first null to derive the language id.
		this.ParseLang = (uint)Module1.GetLangID(new string((char*) this.FileName));
		if ((this.Action == 0))
		{
			num = this.CheckValidSourceFile();
		}
		if ((this.Action == 1))
		{
			num = this.ListContents();
		}
		if ((((this.Action == 2) || (this.Action == 3)) || (this.Action == 4)))
		{
			num = this.UpdateGenerate(this.Action);
		}
		if (((num != 0) && (num != -2147221334)))
		{
			num = Module1.AddError(this.GetError());
		}
		return num;
	}

	public int CheckValidSourceFile()
	{
		int num = this.OpenFile();
		// A recorded missing assembly turns the result into success, whether opening failed or
		// CheckFile ran. The file is closed on every path.
		if (((num == 0) || (this.MissingAssembly != null)))
		{
			if ((this.MissingAssembly != null))
			{
				num = 0;
			}
			else
			{
				num = this.CheckFile();
				if ((this.MissingAssembly != null))
				{
					num = 0;
				}
			}
		}
		this.CloseFile();
		return num;
	}

	public void AddResource(object key, object data)
	{
		// Only the first non-null writer gets the entry, checked as binary, then ResX, then the
		// interface writer. With none set, nothing is written.
		if ((this.ResWriter != null))
		{
			this.ResWriter.AddResource(key.ToString(), data);
		}
		else if ((this.ResXWriter != null))
		{
			this.ResXWriter.AddResource(key.ToString(), data);
		}
		else if ((this.IResWriter != null))
		{
			this.IResWriter.AddResource(key.ToString(), data);
		}
	}

	public void AddResource(object key, string data)
	{
		if ((this.ResWriter != null))
		{
			this.ResWriter.AddResource(key.ToString(), data);
		}
		else if ((this.ResXWriter != null))
		{
			this.ResXWriter.AddResource(key.ToString(), data);
		}
		else if ((this.IResWriter != null))
		{
			this.IResWriter.AddResource(key.ToString(), data);
		}
	}

	public string GetError()
	{
		return this.Error;
	}


	// Fields
	private unsafe ushort* FileName;
	private int Action;
	private unsafe IPAICustomFile* CustomFile;
	private unsafe IPAIAddIn* AddIn;
	private string Error;
	private string MissingAssembly;
	private string TargetFileName;
	private StringCollection AssemblyPathes;
	private Hashtable CustomAttributes;
	private int TargetLanguage;
	private int LangRTL;
	private uint ParseLang;
	private IResourceWriter IResWriter;
	private ResourceWriter ResWriter;
	private ResXResourceWriter ResXWriter;
	private StreamWriter TextWriter;
	private ResourceReader ResReader;
	private ResXResourceReader ResXReader;
	private StreamReader TextReader;
	private Assembly Ass;
	private AssemblyBuilder AssBuilder;
	private ModuleBuilder Module;
	public AppDomain appdomain2;
	public int DoHandleBitmap;
}
