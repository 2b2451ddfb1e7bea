/*
 * Registers the add-in with the host as a glossary provider and ties the file logger's lifetime to
 * it. Initialize fills the init record and starts the logger in the add-in's data folder. Exit
 * shuts the logger down before the base Exit runs.
 */
using System;

using Pass.AddIn.Framework;
using Pass.AddIn.Core;

namespace DnDesktopTM
{
	public class AddInComponent : Pass.AddIn.Framework.AddIn
	{
		#region Static members

		private static Data.TMConnectionList m_GlobalGlossaries;
		public static Data.TMConnectionList GlobalGlossaries
		{
			get { return m_GlobalGlossaries; }
		}

		#endregion
		
		#region Add-in implementation
			private void InitializeFileLogger(CPAIAddIn addin)
			{
				AddinLogger.Singleton().InitFileLogger(addin.GetDataFolder());
			}
			public override int Initialize(CPAIInit init, CPAIApplicationTools apptools, CPAIAddIn addin)
			{
				init.Ident = "GARLETOR Passolo Translation";
				init.InfoText = "Enhances project and glossary translation with QuickIndex.";
				init.Name = "GARLETOR Passolo QuickIndex";
				init.Type = AddinType.GLOSSARYPROVIDER;
				init.Style = 0;
				// Asks for both event kinds at once by combining the two flags into one value.
				init.Events = PassoloEvent.OBJECTUNLOCKED | PassoloEvent.OBJECTCLOSED;

				this.InitializeFileLogger(addin);

				return 0;
			}

			public override int LoadAddIn()
			{
				return base.LoadAddIn();
			}

			/// <summary>
			/// Returns 0 without reading or writing the registry key.
			/// </summary>
			public override int Setup(Microsoft.Win32.RegistryKey datakey)
			{
				return 0;
			}

			public override int GetErrorText(long err, ref string text)
			{
				return base.GetErrorText(err, ref text);
			}

			public override int Exit()
			{
				AddinLogger.Singleton().Shutdown(); 
				return base.Exit();
			}

		#endregion
	}
}
