using System;
using System.IO;

using DnDesktopTM.Data;
using DnDesktopTM.Interfaces;

namespace DnDesktopTM.TMCreate
{
    /// <summary>
    /// Builds the index of a glossary into its connection's index folder and leaves the outcome in
    /// the connection's state.
    /// </summary>
    public class GlossaryTMCreateJob
    {
        private ITMConnection m_Connection;

        /// <summary>
        /// The index folder is made at once, so that from now on the glossary counts as being
        /// indexed rather than as new.
        /// </summary>
        public GlossaryTMCreateJob(ITMConnection connection)
        {
            m_Connection = connection;
            Directory.CreateDirectory(connection.TMPath);
        }

        public ITMConnection Connection
        {
            get { return m_Connection; }
        }

        public void Execute()
        {
            m_Connection.State = TMState.Indexing;
            try
            {
                TMFramework.TranslationMemory.Create(m_Connection.FilePath, m_Connection.TMPath, m_Connection.SourceLanguage.LCID);
                m_Connection.State = TMState.Indexed;
            }
            catch (Exception ex)
            {
                m_Connection.LastError = string.Format("The index of {0} could not be built: {1}", m_Connection.FilePath, ex.Message);
                m_Connection.State = TMState.Error;
                AddinLogger.Singleton().LogMessage("GlossaryTMCreateJob.Execute", ex, PExceptionLogger.eLogLevel.ERROR_LEVEL);
            }
        }
    }
}
