/*
 * Mutable record of one translation memory connection: its enabled flag, display name, connection
 * string, state, last error text and language pair. TMConnectionList looks entries up by
 * ConnString, not by Name.
 */
using System;

using Garletor.LanguagePlatform.Core;

using DrameLio.Contracts;

namespace DrameLio.Data
{
    public class TMConnection : ITMConnection
    {
        public bool       Active        { get; set; }

        public String      Name          { get; set; }

        public String      ConnString    { get; set; }

        public PETMState    State         { get; set; }

        public String       LastError     { get; set; }

        public System.Globalization.CultureInfo SourceLanguage  { get; set; }

        public System.Globalization.CultureInfo TargetLanguage  { get; set; }
    }

}
