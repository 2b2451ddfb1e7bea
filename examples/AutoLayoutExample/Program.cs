/*
 * Prints what AutoLayoutLib.Optimize returns for the whole text of the file named first.
 */
using System;
using System.IO;

namespace AutoLayoutExample
{
	// Usage: AutoLayoutExample <file.lpx>
	class Program
	{
		static void Main(string[] args)
		{
			string lpx = File.ReadAllText(args[0]);
			Console.WriteLine(AutoLayoutLib.AutoLayoutLib.Optimize(lpx));
		}
	}
}
