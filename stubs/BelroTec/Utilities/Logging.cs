// Stand-in for the platform's logging helpers (BelroTec.Utilities.Logging).
using System;

namespace BelroTec.Utilities.Logging
{
    /// <summary>
    /// An exception whose message is meant for the user as it is; the inner exception keeps the
    /// details.
    /// </summary>
    [Serializable]
    public class FilteredExceptionMessage : Exception
    {
        public FilteredExceptionMessage(string message)
            : base(message)
        {
        }

        public FilteredExceptionMessage(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
