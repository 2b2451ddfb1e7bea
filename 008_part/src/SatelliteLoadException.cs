/*
 * Exception type that adds no data or behavior of its own.
 */
using System;

internal class SatelliteLoadException : Exception
{
	public SatelliteLoadException()
	{
	}
}
