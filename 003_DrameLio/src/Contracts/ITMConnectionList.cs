namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for access of a TM connection list
    /// </summary>
    public interface ITMConnectionList
    {
        int GetCount();

        void AddConnection(ITMConnection connection);

        ITMConnection GetConnection(int index);

        /// <summary>
        /// Connections can be looked up and removed either by index or by name.
        /// </summary>
        ITMConnection GetConnection(string name);

        void RemoveConnection(int index);

        void RemoveConnection(string name);

        void RemoveAllConnections();
    }
}
