// Stand-in for the language platform's culture helpers (Garletor.LanguagePlatform.Core).
using System;
using System.Globalization;

namespace Garletor.LanguagePlatform.Core
{
    public static class CultureInfoExtensions
    {
        /// <summary>
        /// The culture of a name; with returnNullForUnknown, null for a name the runtime does not
        /// know instead of an exception.
        /// </summary>
        public static CultureInfo GetCultureInfo(string name, bool returnNullForUnknown)
        {
            try
            {
                return CultureInfo.GetCultureInfo(name);
            }
            catch (ArgumentException)
            {
                if (returnNullForUnknown)
                {
                    return null;
                }
                throw;
            }
        }

        /// <summary>
        /// Two cultures are compatible when they are of one language, whatever their regions.
        /// </summary>
        public static bool AreCompatible(this CultureInfo culture, CultureInfo other)
        {
            if (culture == null || other == null)
            {
                return false;
            }
            return string.Equals(GetRegionNeutralCulture(culture).Name, GetRegionNeutralCulture(other).Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The culture without its region, e.g. de for de-AT.</summary>
        public static CultureInfo GetRegionNeutralCulture(this CultureInfo culture)
        {
            while (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture)
            {
                culture = culture.Parent;
            }
            return culture;
        }
    }
}
