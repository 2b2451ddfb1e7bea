// Stand-in for the language platform's core types (Garletor.LanguagePlatform.Core): a language
// direction.
using System.Globalization;

namespace Garletor.LanguagePlatform.Core
{
    public class LanguagePair
    {
        public LanguagePair(CultureInfo sourceCulture, CultureInfo targetCulture)
        {
            SourceCulture = sourceCulture;
            TargetCulture = targetCulture;
        }

        public CultureInfo SourceCulture { get; set; }

        public CultureInfo TargetCulture { get; set; }

        public string SourceCultureName
        {
            get { return SourceCulture == null ? null : SourceCulture.Name; }
        }

        public string TargetCultureName
        {
            get { return TargetCulture == null ? null : TargetCulture.Name; }
        }

        public override string ToString()
        {
            return string.Format("{0}->{1}", SourceCulture == null ? "" : SourceCulture.Name, TargetCulture == null ? "" : TargetCulture.Name);
        }
    }
}
