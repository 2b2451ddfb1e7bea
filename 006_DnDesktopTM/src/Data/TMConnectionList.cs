/*
 * Keeps connection records in one list and answers lookups by file path or project id. Each member
 * except GetEnumerator locks the list, so callers on different threads see whole updates. Lookups,
 * state updates and removals walk the list in insertion order and act on the first match only.
 * AddConnection does not check for duplicates, so a later entry with the same path or id is never
 * reached. The loops cast each element to TMConnection, so only TMConnection objects may be added.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Pass.AddIn.Core;
using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
    public class TMConnectionList : IEnumerable, ITMConnectionList
    {
        public TMConnectionList ()
        {
            m_Connections = new List<ITMConnection> ();
        }

        #region IEnummerable interface

        /// <summary>
        /// Returns the list's own enumerator without taking the lock that the other members use.
        /// </summary>
        public IEnumerator GetEnumerator ()
        {
            return (IEnumerator)m_Connections.GetEnumerator ();
        }

        #endregion

        #region ITMConnectionList interface

        public int GetCount ()
        {
            int retVal = 0;
            lock (this.m_Connections)
            {
                retVal = this.m_Connections.Count;
            }
            return retVal;
        }

        /// <summary>
        /// Compares paths with ordinal, case-sensitive equality, so "a.tm" and "A.tm" are different
        /// entries; an empty name throws the same ArgumentNullException as null.
        /// </summary>
        public bool IsConnectionExists (String fileName)
        {
            if (String.IsNullOrEmpty (fileName))
                throw new ArgumentNullException ();

            bool retVal = false;

            lock (this.m_Connections)
            {
                foreach (TMConnection conn in m_Connections)
                {
                    if(conn.FilePath == fileName)
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            return retVal;
        }

        public bool IsConnectionExists (int projectId)
        {
            bool retVal = false;

            lock (this.m_Connections)
            {
                foreach (TMConnection conn in m_Connections)
                {
                    if(conn.ProjectId == projectId)
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            return retVal;
        }

        public void AddConnection (ITMConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException ();

            lock (this.m_Connections)
            {
                m_Connections.Add (connection);
            }
        }

        /// <summary>
        /// Returns null when no entry has this path.
        /// </summary>
        public ITMConnection GetConnection (String fileName)
        {
            if (String.IsNullOrEmpty (fileName))
                throw new ArgumentNullException ();

			TMConnection retVal = null;
			
			lock (this.m_Connections) {
				foreach (TMConnection conn in this.m_Connections) {
					if (conn.FilePath == fileName) {
						retVal = conn;
						break;
					}
				}
			}
            return retVal;
        }

        public ITMConnection GetConnection (int projectId)
        {
            TMConnection retVal = null;

            lock (this.m_Connections)
            {
                foreach (TMConnection conn in this.m_Connections)
                {
                    if (conn.ProjectId == projectId)
                    {
                        retVal = conn;
                        break;
                    }
                }
            }
            return (ITMConnection)retVal;
        }

        /// <summary>
        /// Changes only the State, not LastError, of the first entry with this path; an unknown
        /// path is ignored.
        /// </summary>
        public void SetIndexState (string filePath, TMState state)
        {
            lock (this.m_Connections)
            {
                foreach (TMConnection conn in this.m_Connections)
                {
                    if (conn.FilePath == filePath)
                    {
                        conn.State = state;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Matches the way each entry type is keyed: a TranslationMemory entry matches on file
        /// path, and a ProjectTM entry matches on project id alone, whatever its path. Entries of
        /// any other type never match. Both State and LastError are copied from the argument, which
        /// need not be the stored object.
        /// </summary>
        public void SetIndexState (ITMConnection connection)
        {
            lock (this.m_Connections)
            {
                foreach (TMConnection conn in this.m_Connections)
                {
                    if ((conn.Type == TMType.TranslationMemory && conn.FilePath == connection.FilePath) ||
                        (conn.Type == TMType.ProjectTM && conn.ProjectId == connection.ProjectId))
                    {
                        conn.State = connection.State;
                        conn.LastError = connection.LastError;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a connection state into the host's glossary state: Indexing becomes IN_PROGRESS,
        /// Indexed becomes READY, and Error becomes ERROR with LastError as the message. Any other
        /// state leaves the glossary as it was.
        /// </summary>
        private void MapIndexState (ITMConnection connection, CPAIGlossary glossary)
        {
            switch (connection.State)
            {
                case TMState.Indexing:
                    glossary.State = GlossaryState.IN_PROGRESS;
                    break;
                case TMState.Indexed:
                    glossary.State = GlossaryState.READY;
                    break;
                case TMState.Error:
                    glossary.State =GlossaryState.ERROR;
                    glossary.StateMessage = connection.LastError;
                    break;
            }
        }
        /// <summary>
        /// Looks the entry up by glossary.Path; if nothing matches, the glossary is left unchanged.
        /// </summary>
        public void GetIndexState (CPAIGlossary glossary)
        {
            lock (this.m_Connections)
            {
                foreach (TMConnection conn in this.m_Connections)
                {
                    if (conn.FilePath == glossary.Path)
                    {
                        MapIndexState (conn, glossary);
                        break;
                    }
                }
            }
        }

        public void GetIndexState (int projectId, CPAIGlossary glossary)
        {
            lock (this.m_Connections)
            {
                foreach (TMConnection conn in this.m_Connections)
                {
                    if (conn.ProjectId == projectId)
                    {
                        MapIndexState (conn, glossary);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Removes the first entry with this path. The break follows RemoveAt at once because the
        /// foreach enumerator would throw on its next step after the list changed; i tracks the
        /// current element's position for that call.
        /// </summary>
        public void RemoveConnection (String fileName)
        {
            if (String.IsNullOrEmpty (fileName))
                throw new ArgumentNullException ();

            lock (this.m_Connections)
            {
                int i = 0;
                foreach (TMConnection conn in m_Connections)
                {
                    if(conn.FilePath == fileName)
                    {
                        m_Connections.RemoveAt (i);
                        break;
                    }
                    i++;
                }
            }
        }

        public void RemoveConnection (int projectId)
        {
            lock (this.m_Connections)
            {
                int i = 0;
                foreach (TMConnection conn in m_Connections)
                {
                    if (conn.ProjectId == projectId)
                    {
                        m_Connections.RemoveAt (i);
                        break;
                    }
                    i++;
                }
            }
        }
        public void RemoveAllConnections ()
        {
            lock (this.m_Connections)
            {
                m_Connections.Clear ();
            }
        }

        #endregion

        /// <summary>
        /// Created in the constructor and never replaced, so it serves as a stable lock object for
        /// all members.
        /// </summary>
        private List<ITMConnection> m_Connections;
    }
}
