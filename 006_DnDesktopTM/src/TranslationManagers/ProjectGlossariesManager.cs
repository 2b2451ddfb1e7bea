/*
 * Keeps two sets of glossary connections for an open project, one for glossaries in the Project
 * context and one for Embedded ones, and serves each set with its own GlossaryThreadQueueItem
 * built with the same translations callback. Opening a project first builds connections from the
 * project's glossaries, then starts each thread whose list is not empty and which is not already
 * running. Later calls are routed by glossary context to the matching list and thread: adding or
 * removing single glossaries, setting and reading index states, starting a background index build,
 * and forwarding search, auto-translation and terminology requests. RemoveProjectGlossaries stops
 * both threads before it empties both lists.
 */
using System;
using System.IO;
using Pass.AddIn.Core;
using TMFramework;

using DnDesktopTM.TMCreate;
using DnDesktopTM.Tools;
using DnDesktopTM.Data;
using DnDesktopTM.Threading;
using DnDesktopTM.Interfaces;


namespace DnDesktopTM.TranslationManagers
{
    /// <summary>
    /// The per-glossary methods branch only on the Project and Embedded contexts, so a glossary
    /// with any other context is held in neither list, and its calls fall through without reaching
    /// a thread.
    /// </summary>
    public class ProjectGlossariesManager
    {
        /// <summary>
        /// Passed to both threads at construction and used here only to log a connection's
        /// LastError when its state is set to Error.
        /// </summary>
        private ITranslationsCallback m_TransCallback;

        /// <summary>
        /// Connections for Project-context glossaries, keyed by glossary path; its count decides
        /// whether calls are forwarded to m_PrjGloThread, and the whole list is handed to that
        /// thread whenever the thread is (re)started.
        /// </summary>
        private TMConnectionList m_PrjGloConnList;
        /// <summary>
        /// Same role as m_PrjGloConnList, for Embedded-context glossaries and m_EmbGloThread.
        /// </summary>
        private TMConnectionList m_EmbGloConnList;

        /// <summary>
        /// Created once in the constructor and reused: it is started, stopped and started again
        /// with the current list, never replaced.
        /// </summary>
        private GlossaryThreadQueueItem m_PrjGloThread;
        private GlossaryThreadQueueItem m_EmbGloThread;

        public ProjectGlossariesManager(ITranslationsCallback callback)
        {
            m_PrjGloConnList = new TMConnectionList();
            m_EmbGloConnList = new TMConnectionList();

            m_TransCallback = callback;

            m_PrjGloThread = new GlossaryThreadQueueItem(callback);
            m_EmbGloThread = new GlossaryThreadQueueItem(callback);
        }

        /// <summary>
        /// Returns null when the glossary's language cannot be parsed, and callers then skip the
        /// glossary. Otherwise the index path is built from the project dir and name, and the
        /// connection is marked Indexed only if that folder already exists; if not, its state is
        /// left as TMConnection set it.
        /// </summary>
        private ITMConnection InitGlossaryConnection(CPAIGlossary glossary, string prjPath, string prjName)
        {
            ITMConnection glossaryConnection = new TMConnection(glossary);
            if (glossaryConnection.ParseLanguage() == false)
            {
                return null;
            }

            glossaryConnection.CreateGlossaryIndexPath(prjPath, prjName);

            if (Directory.Exists(glossaryConnection.TMPath))
            {
                glossaryConnection.State = TMState.Indexed;
            }

            return glossaryConnection;
        }

        /// <summary>
        /// Returns without adding anything when the project id is 0 or the name or dir is null or
        /// empty. Glossaries are then requested by index until GetGlossary returns null: with three
        /// glossaries, indices 0, 1 and 2 are read and index 3 ends the loop. A path already in the
        /// matching list is skipped, so opening the same project again adds no duplicates.
        /// </summary>
        private void InitGlossaryConnections(CPAIProject project)
        {
            int projectId = (int)project.GetProperty(ProjectProperties.PropertyID_ProjectID);
            string projectName = project.GetProperty(ProjectProperties.PropertyID_ProjectName) as string;
            string projectPath = project.GetProperty(ProjectProperties.PropertyID_ProjectDir) as string;

            if (projectId == 0 || string.IsNullOrEmpty(projectName) == true || string.IsNullOrEmpty(projectPath) == true)
            {
                return;
            }

            int glossaryIndex = 0;
            while (true)
            {
                CPAIGlossary glossary = project.GetGlossary(glossaryIndex++);
                if (glossary == null)
                {
                    break;
                }

                ITMConnection glossaryConnection = InitGlossaryConnection(glossary, projectPath, projectName);

                if (glossaryConnection != null)
                {
                    glossaryConnection.ProjectId = projectId;

                    if (glossary.Context == GlossaryContext.Project)
                    {
                        if (m_PrjGloConnList.IsConnectionExists(glossary.Path) == false)
                        {
                            m_PrjGloConnList.AddConnection(glossaryConnection);
                        }
                    }
                    else if (glossary.Context == GlossaryContext.Embedded)
                    {
                        if (m_EmbGloConnList.IsConnectionExists(glossary.Path) == false)
                        {
                            m_EmbGloConnList.AddConnection(glossaryConnection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each thread is given its whole list before Start. A context whose list is empty leaves
        /// its thread untouched, so it is never started.
        /// </summary>
        private void StartGlossaryThreads()
        {
            if (m_PrjGloConnList.GetCount() > 0)
            {
                // A thread is started when it is not running: at first, or again after it was
                // stopped.
                if (m_PrjGloThread.Status != ThreadStatus.Running)
                {
                    m_PrjGloThread.InitTranslationMemoryList(m_PrjGloConnList);
                    m_PrjGloThread.Start();
                }
            }

            if (m_EmbGloConnList.GetCount() > 0)
            {
                if (m_EmbGloThread.Status != ThreadStatus.Running)
                {
                    m_EmbGloThread.InitTranslationMemoryList(m_EmbGloConnList);
                    m_EmbGloThread.Start();
                }
            }
        }

        /// <summary>
        /// Connections must be built first, because StartGlossaryThreads checks the list counts and
        /// hands the lists to the threads.
        /// </summary>
        public void OpenProjectGlossaryTM(CPAIProject project)
        {
            InitGlossaryConnections(project);
            StartGlossaryThreads();
        }

        /// <summary>
        /// Stop is called only on a running thread, since either thread may never have been
        /// started.
        /// </summary>
        private void StopGlossaryThreads()
        {
            if (m_PrjGloThread.Status == ThreadStatus.Running)
            {
                m_PrjGloThread.Stop();
            }

            if (m_EmbGloThread.Status == ThreadStatus.Running)
            {
                m_EmbGloThread.Stop();
            }
        }

        /// <summary>
        /// The threads are stopped first, so neither is still running when its list is emptied.
        /// </summary>
        public void RemoveProjectGlossaries()
        {
			StopGlossaryThreads();

            m_PrjGloConnList.RemoveAllConnections();
            m_EmbGloConnList.RemoveAllConnections();
        }

        /// <summary>
        /// Only the thread is told to close the index; the connection stays in its list, so state
        /// queries and later calls still find it.
        /// </summary>
        public void CloseGlossaryIndex(CPAIGlossary glossary)
        {
            if (glossary.Context == GlossaryContext.Project)
            {
                m_PrjGloThread.CloseTranslationMemory(glossary.Path);
            }
            else if (glossary.Context == GlossaryContext.Embedded)
            {
                m_EmbGloThread.CloseTranslationMemory(glossary.Path);
            }
        }

        /// <summary>
        /// Uses the same project checks as the bulk load, so a glossary is dropped without notice
        /// when the project lacks an id, name or dir, or the language cannot be parsed. The
        /// connection is added to its list before the thread check, so a thread that has to be
        /// started sees it.
        /// </summary>
        public void AddGlossary(CPAIGlossary glossary, CPAIProject project)
        {
            int projectId = (int)project.GetProperty(ProjectProperties.PropertyID_ProjectID);
            string projectName = project.GetProperty(ProjectProperties.PropertyID_ProjectName) as string;
            string projectPath = project.GetProperty(ProjectProperties.PropertyID_ProjectDir) as string;

            if (projectId == 0 || string.IsNullOrEmpty(projectName) == true || string.IsNullOrEmpty(projectPath) == true)
            {
                return;
            }

            ITMConnection glossaryConnection = InitGlossaryConnection(glossary, projectPath, projectName);
            if (glossaryConnection == null)
            {
                return;
            }

            glossaryConnection.ProjectId = projectId;

            if (glossary.Context == GlossaryContext.Project)
            {
                m_PrjGloConnList.AddConnection(glossaryConnection);

                // If the thread is not running (not started yet, or stopped when the last glossary
                // was removed), it is initialised from the whole list, which already holds the new
                // connection.
                if (m_PrjGloThread.Status != ThreadStatus.Running)
                {
                    m_PrjGloThread.InitTranslationMemoryList(m_PrjGloConnList);
                    m_PrjGloThread.Start();

                }

                // This check runs after the possible start, so whenever the status reads Running
                // here the connection is also handed to the thread directly.
                if (m_PrjGloThread.Status == ThreadStatus.Running)
                {
                    m_PrjGloThread.AddTranslationMemory(glossaryConnection);
                }
            }
            else if (glossary.Context == GlossaryContext.Embedded)
            {
                m_EmbGloConnList.AddConnection(glossaryConnection);

                if (m_EmbGloThread.Status != ThreadStatus.Running)
                {
                    m_EmbGloThread.InitTranslationMemoryList(m_EmbGloConnList);
                    m_EmbGloThread.Start();
                }

                if (m_EmbGloThread.Status == ThreadStatus.Running)
                {
                    m_EmbGloThread.AddTranslationMemory(glossaryConnection);
                }
            }
        }

        /// <summary>
        /// Only a path already in the matching list is handled. After the thread removes the
        /// memory, the thread is stopped if the list count reads zero at that point, which leaves
        /// AddGlossary to start it again from the whole list.
        /// </summary>
        public void RemoveGlossary(CPAIGlossary glossary)
        {
            if (glossary.Context == GlossaryContext.Project)
            {
                if (m_PrjGloConnList.IsConnectionExists(glossary.Path) == true)
                {
                    m_PrjGloThread.RemoveTranslationMemory(glossary.Path);

					if (m_PrjGloConnList.GetCount() == 0)
					{
						if (m_PrjGloThread.Status == ThreadStatus.Running)
						{
							m_PrjGloThread.Stop();
						}
					}
                }
            }
            else if (glossary.Context == GlossaryContext.Embedded)
            {
                if (m_EmbGloConnList.IsConnectionExists(glossary.Path) == true)
                {
                    m_EmbGloThread.RemoveTranslationMemory(glossary.Path);

					if (m_EmbGloConnList.GetCount() == 0)
					{
						if (m_EmbGloThread.Status == ThreadStatus.Running)
						{
							m_EmbGloThread.Stop();
						}
					}
                }
            }
        }

        /// <summary>
        /// Copies the state carried by a connection (such as one reported back after a build) into
        /// the list entry with the same file path.
        /// </summary>
        public void SetGlossaryIndexState(ITMConnection connection)
        {
			if (connection.GlossaryContext == GlossaryContext.Project)
			{
				m_PrjGloConnList.SetIndexState(connection.FilePath, connection.State);
			}
			else if (connection.GlossaryContext == GlossaryContext.Embedded)
			{
				m_EmbGloConnList.SetIndexState(connection.FilePath, connection.State);
			}

			// The error is logged whatever the context, even when no list entry was updated.
			if (connection.State == TMState.Error)
			{
				m_TransCallback.WriteLog(connection.LastError, ATLogType.Error);
			}
        }

        /// <summary>
        /// Returns Unknown when the glossary has no connection in its context list. For an Error
        /// state it also copies LastError into glossary.StateMessage, so the caller can show the
        /// reason along with the state.
        /// </summary>
        public TMState GetGlossaryIndexState(CPAIGlossary glossary)
        {
            TMState state = TMState.Unknown;

            if (glossary.Context == GlossaryContext.Project)
            {
                if (m_PrjGloConnList.IsConnectionExists(glossary.Path) == true)
                {
                    ITMConnection glossaryConnection = m_PrjGloConnList.GetConnection(glossary.Path);
                    if (glossaryConnection.State == TMState.Error)
                    {
                        glossary.StateMessage = glossaryConnection.LastError;
                    }
					state = glossaryConnection.State;
                }
            }
            else if (glossary.Context == GlossaryContext.Embedded)
            {
                if (m_EmbGloConnList.IsConnectionExists(glossary.Path) == true)
                {
                    ITMConnection glossaryConnection = m_EmbGloConnList.GetConnection(glossary.Path);
                    if (glossaryConnection.State == TMState.Error)
                    {
                        glossary.StateMessage = glossaryConnection.LastError;
                    }
                    state = glossaryConnection.State;
                }
            }

            return state;
        }

		/// <summary>
		/// Unlike the connection overload, this checks that the path is listed first and never
		/// logs.
		/// </summary>
		public void SetGlossaryIndexState(CPAIGlossary glossary, TMState state)
		{
			if (glossary.Context == GlossaryContext.Project)
			{
				if (m_PrjGloConnList.IsConnectionExists(glossary.Path) == true)
				{
					m_PrjGloConnList.SetIndexState(glossary.Path, state);
				}
			}
			else if (glossary.Context == GlossaryContext.Embedded)
			{
				if (m_EmbGloConnList.IsConnectionExists(glossary.Path) == true)
				{
					m_EmbGloConnList.SetIndexState(glossary.Path, state);
				}
			}
		}

        private void LogErrorMessage(string source, Exception ex)
        {
            AddinLogger.Singleton().LogMessage(source, ex, PExceptionLogger.eLogLevel.ERROR_LEVEL);
        }

        /// <summary>
        /// Sets glossary.State instead of returning a value, and needs only the project name and
        /// dir. The index folder is ProjectDir / (ProjectName + IndexFilePathExt) / (glossary file
        /// name + GloIndexFolderName); for a glossary at D:\g\terms.tbx the last part starts with
        /// "terms.tbx". A missing folder means NewGlossary; otherwise the state is checked before
        /// any file is read.
        /// </summary>
        public void GetIndexValidity(CPAIGlossary glossary, CPAIProject project)
        {
            string projectName = project.GetProperty(ProjectProperties.PropertyID_ProjectName) as string;
            string projectPath = project.GetProperty(ProjectProperties.PropertyID_ProjectDir) as string;
            if (string.IsNullOrEmpty(projectName) || string.IsNullOrEmpty(projectPath))
            {
                return;
            }

            string projectIndexPath = Path.Combine(projectPath, projectName + GlobalVariables.IndexFilePathExt);
            string projectGlossaryIndexName = Path.GetFileName(glossary.Path) + GlobalVariables.GloIndexFolderName;
            string gloIndexPath = Path.Combine(projectIndexPath, projectGlossaryIndexName);

            if (Directory.Exists(gloIndexPath) == false)
            {
                glossary.State = GlossaryState.NewGlossary;
                return;
            }

            // A build in progress on a folder that already exists reports Indexing, so the
            // properties of a half-built index are not loaded.
            TMState state = GetGlossaryIndexState(glossary);
            if (state == TMState.Indexing)
            {
                glossary.State = GlossaryState.Indexing;
                return;
            }

            try
            {
                TMPropertyInfos tmProperties = new TMPropertyInfos();
                tmProperties.Load(gloIndexPath);

                if (tmProperties.CheckSourceIndexValidity(glossary.Path))
                {
                    glossary.State = GlossaryState.ValidIndex;
                }
                else
                {
                    glossary.State = GlossaryState.IndexNeedRebuild;
                }
            }
            catch (FileNotFoundException)
            {
                // A properties file missing from an existing folder counts as an index to rebuild,
                // not as an error; any other exception sets Error and is logged.
                glossary.State = GlossaryState.IndexNeedRebuild;
            }
            catch (Exception ex)
            {
                glossary.State = GlossaryState.Error;
                LogErrorMessage("ProjectGlossaries.GetIndexValidity", ex);
            }
        }

        /// <summary>
        /// Looks up the connection by path in the list of the glossary's context; the two contexts
        /// are exclusive, so at most one lookup runs. If tmConn stays null, no build is started.
        /// </summary>
        public void CreateGlossaryIndex(CPAIGlossary glossary)
        {
            ITMConnection tmConn = null;

            if (glossary.Context == GlossaryContext.Project)
            {
                tmConn = m_PrjGloConnList.GetConnection(glossary.Path);
            }

            if (glossary.Context == GlossaryContext.Embedded)
            {
                tmConn = m_EmbGloConnList.GetConnection(glossary.Path);
            }

            if (tmConn != null)
            {
                ITMConnection tmConnClone = tmConn.Clone() as ITMConnection;
                GlossaryTMCreateJob createJob = new GlossaryTMCreateJob(tmConnClone);
                TMBackgroundWorker bkgWorker = new TMBackgroundWorker(createJob);

				// The build job runs on a clone, so the worker does not share this connection
				// object. The live connection is marked Indexing before the worker is started, so
				// that the state the finished worker reports is not overwritten, and
				// GetIndexValidity reads this state to report Indexing instead of loading
				// properties from a half-built index.
				tmConn.State = TMState.Indexing;
                bkgWorker.Execute();
            }
        }

        /// <summary>
        /// The same job goes to every thread whose list is not empty; the list count is checked,
        /// not the thread status.
        /// </summary>
        public void SetGlossaryTMJob(ITMSearchJob tmJob)
        {
            if (m_PrjGloConnList.GetCount() > 0)
            {
                m_PrjGloThread.SetTMSearchJob(tmJob);
            }

            if (m_EmbGloConnList.GetCount() > 0)
            {
                m_EmbGloThread.SetTMSearchJob(tmJob);
            }
        }

        /// <summary>
        /// Only the thread of the glossary's context receives the job, and only when the glossary's
        /// path is in that list; the job itself is not tied to the path in this call.
        /// </summary>
        public void SetGlossaryStoreJob(CPAIGlossary glossary, ITMSearchJob tmJob)
        {
            if (glossary.Context == GlossaryContext.Project)
            {
                if (m_PrjGloConnList.IsConnectionExists(glossary.Path) == true)
                {
                    m_PrjGloThread.SetTMSearchJob(tmJob);
                }
            }
            else if (glossary.Context == GlossaryContext.Embedded)
            {
                if (m_EmbGloConnList.IsConnectionExists(glossary.Path) == true)
                {
                    m_EmbGloThread.SetTMSearchJob(tmJob);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the glossary has no connection in its context list; otherwise it returns
        /// the id that the thread gives for the request.
        /// </summary>
        public int RequestAutoTranslation(CPAIGlossary glossary, ITranslationReqData reqData, CPAITranslations trans)
        {
			int requestId = 0;

            if (glossary.Context == GlossaryContext.Project)
            {
                if (m_PrjGloConnList.IsConnectionExists(glossary.Path) == true)
                {
                    requestId = m_PrjGloThread.RequestAutoTranslation(glossary.Path, reqData, trans);
                }
            }
            else if (glossary.Context == GlossaryContext.Embedded)
            {
                if (m_EmbGloConnList.IsConnectionExists(glossary.Path) == true)
                {
                    requestId = m_EmbGloThread.RequestAutoTranslation(glossary.Path, reqData, trans);
                }
            }

			return requestId;
        }

        /// <summary>
        /// The same check data goes to both threads, the project thread first, each only when its
        /// list is not empty.
        /// </summary>
        public void CheckToken(ITerminologyCheckData checkData)
        {
            if (m_PrjGloConnList.GetCount() > 0)
            {
                m_PrjGloThread.CheckToken(checkData);
            }

            if (m_EmbGloConnList.GetCount() > 0)
            {
                m_EmbGloThread.CheckToken(checkData);
            }
        }

        /// <summary>
        /// Both threads may fill the same trans object, the project thread being called before the
        /// embedded one.
        /// </summary>
        public void GetSyncTerminology(ITMSearchJob tmJob, CPAITranslations trans)
        {
            if (m_PrjGloConnList.GetCount() > 0)
            {
                m_PrjGloThread.GetSyncTerminology(tmJob, trans);
            }

            if (m_EmbGloConnList.GetCount() > 0)
            {
                m_EmbGloThread.GetSyncTerminology(tmJob, trans);
            }
        }
    }
}
