/*
 * Holds an optional task handle and process alongside a numeric state. Construction sets state 0,
 * and the exit handler drops the process and sets state 3.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;

internal class ProcessRunner : IDisposable
{
	private TaskHandle task;

	private Process process;

	private string commandLine;

	public uint state;

	public void OnProcessExited(object s, EventArgs c) { process = null; state = 3; }

	public ProcessRunner()
	{
		state = 0u;
		process = null;
		this.commandLine = null;
	}

	private void Cleanup()
	{
	}

	/// <summary>
	/// Each reference is nulled after use, so a repeated Stop does nothing further.
	/// </summary>
	public void Stop()
	{
		if (task != null)
		{
			task.e();
			task = null;
		}
		if (process != null)
		{
			process.Kill();
			process = null;
		}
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
