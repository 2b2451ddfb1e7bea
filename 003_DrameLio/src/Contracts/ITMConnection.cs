/*
 * A connection to a translation memory of any type: an active flag, name, connection string, last
 * error text, a PETMState state, and source and target cultures.
 */
using System.Globalization;
using DrameLio.Data;
using Garletor.LanguagePlatform.TranslationMemory;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for all TM connections independent of TM type
    /// </summary>
    public interface ITMConnection
    {
        bool Active
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        string ConnString
        {
            get;
            set;
        }

        string LastError
        {
            get;
            set;
        }

        /// <summary>
        /// Takes one of Unknown, Init, Opened, Closed or Error.
        /// </summary>
        PETMState State
        {
            get;
            set;
        }

        CultureInfo SourceLanguage
        {
            get;
            set;
        }

        CultureInfo TargetLanguage
        {
            get;
            set;
        }
    }
}
