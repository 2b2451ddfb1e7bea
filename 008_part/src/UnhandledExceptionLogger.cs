/*
 * Each instance subscribes its handler to the current AppDomain's unhandled-exception event when
 * constructed.
 */
using System;

internal class UnhandledExceptionLogger
{
	public UnhandledExceptionLogger()
	{
		AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.OnUnhandledException);
	}

	public void OnUnhandledException(object d, UnhandledExceptionEventArgs e) { }
}
