/*
 * Event arguments carrying one connection, set in the constructor and read-only afterwards; null
 * is not rejected.
 */
using System;

using DnDesktopTM.Interfaces;

namespace DnDesktopTM.TMEvents
{
    public class OpenProjectEventArgs : EventArgs
    {
        private ITMConnection m_Connection;
        public ITMConnection Connection { get { return m_Connection; } }

        public OpenProjectEventArgs(ITMConnection connection)
        {
            m_Connection = connection;
        }
    }
}
