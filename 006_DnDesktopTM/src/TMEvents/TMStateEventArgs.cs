/*
 * Event arguments carrying one memory state, fixed at construction and exposed read-only.
 */
using System;

namespace DnDesktopTM.TMEvents
{
    public class TMStateEventArgs : EventArgs
    {
        private Data.TMState m_State;
        public Data.TMState State { get { return m_State; } }

        public TMStateEventArgs(Data.TMState state)
        {
            m_State = state;
        }
    }
}
