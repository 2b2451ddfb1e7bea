using System;
using Microsoft.Win32;

using Pass.AddIn.Core;
using Pass.AddIn.Framework;

using DrameLio.Resources;

namespace DrameLio
{
    /// <summary>
    /// The add-in that the framework loads: it tells the host who it is, opens the log and loads
    /// the settings file from the add-in's data folder; at the end it stops the translator.
    /// </summary>
    public class AddInComponent : Pass.AddIn.Framework.AddIn
    {
        #region Static members

        /// <summary>
        /// The host objects of the add-in, through which the translator sends its results.
        /// </summary>
        internal static CPAIApplicationTools AppTools { get; private set; }

        internal static CPAIAddIn PAIAddInObject { get; private set; }

        /// <summary>
        /// The name of the user the host application runs for; stored translations carry it when
        /// the update user is the host application's user (PEUserType.PassoloUser).
        /// </summary>
        public static string AppUserName
        {
            get { return Environment.UserName; }
        }

        #endregion

        #region Add-in implementation

        public override int Initialize(CPAIInit init, CPAIApplicationTools apptools, CPAIAddIn addin)
        {
            init.Ident = "DrameLio";
            init.Name = TSStringTable.STR_ADDIN_NAME;
            init.InfoText = TSStringTable.STR_ADDIN_INFOTEXT;

            AppTools = apptools;
            PAIAddInObject = addin;

            AddinLogger.Singleton().InitFileLogger(addin.GetDataFolder());
            GlobalAddinSetup.Initialize(addin.GetDataFolder());
            return 0;
        }

        /// <summary>
        /// Shows the setup dialog on the settings file; the dialog saves the settings on OK.
        /// </summary>
        public override int Setup(RegistryKey datakey)
        {
            // The dialog works on a copy of the global settings, so they are read from the file
            // first.
            GlobalAddinSetup.Singleton.Load(GlobalAddinSetup.FilePath);
            using (TMSetupForm form = new TMSetupForm(GlobalAddinSetup.FilePath))
            {
                form.ShowDialog();
            }
            // The translator still holds the TMs of the settings before the dialog; the next
            // request starts a new one on the settings now in force.
            DrarovexStudioTranslator.Shutdown();
            return 0;
        }

        public override int Exit()
        {
            DrarovexStudioTranslator.Shutdown();
            AddinLogger.Singleton().Shutdown();
            return base.Exit();
        }

        #endregion
    }
}
