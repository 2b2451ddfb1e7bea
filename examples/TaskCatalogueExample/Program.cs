/*
 * Defines a word-count BusinessTask and prints, as indented XML on the console, what TaskReflector
 * writes for this assembly.
 */
using System;
using System.Xml;
using Garletor.Enterprise.Api.DataContract.Platform;
using Garletor.Enterprise.TaskApi;

namespace TaskCatalogueExample
{
	/// <summary>A small task: counts the words of a text.</summary>
	[GarletorEnterpriseTask]
	[GarletorTaskDescription("Word count", "Counts the words of a text")]
	[GarletorTaskConcurrency(true, 4)]
	public class WordCountTask : BusinessTask
	{
		private string _text;

		[Mandatory]
		public string Text { set { _text = value; } }

		[ExecutionResult]
		public int Count { get; set; }

		public override void Execute()
		{
			// A null separator array splits on any white space and RemoveEmptyEntries drops the
			// gaps, so "  a  b " counts 2; an unset Text leaves _text null and Split throws.
			Count = _text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
		}
	}

	// Usage: TaskCatalogueExample (prints the task catalogue of this assembly)
	class Program
	{
		static void Main()
		{
			using (XmlWriter writer = XmlWriter.Create(Console.Out, new XmlWriterSettings { Indent = true }))
			{
				new TaskReflector().Reflect(typeof(Program).Assembly, writer);
			}
			Console.WriteLine();
		}
	}
}
