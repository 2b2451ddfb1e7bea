// Stand-in for the platform library BelroTec.Globalization: a language, identified by its culture.
using System.Globalization;

namespace BelroTec.Globalization
{
    public class Language
    {
        public Language(CultureInfo cultureInfo)
        {
            CultureInfo = cultureInfo;
        }

        public Language(string isoAbbreviation)
            : this(CultureInfo.GetCultureInfo(isoAbbreviation))
        {
        }

        public CultureInfo CultureInfo { get; private set; }

        /// <summary>The culture's name, e.g. "en-US".</summary>
        public string IsoAbbreviation
        {
            get { return CultureInfo.Name; }
        }
    }
}
