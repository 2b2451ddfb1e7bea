/*
 * Serializable holder of four unsigned values and an action code.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
internal class DomainWorker
{
	// Fields
	public uint CustomFile;
	public uint AddIn;
	public uint SourceFile;
	public uint SuccessPtr;
	public int Action;
}
