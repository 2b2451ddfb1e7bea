// Stand-in for the language platform's core types (Garletor.LanguagePlatform.Core): a language
// direction.
using System.Globalization;
using System.Runtime.Serialization;

namespace Garletor.LanguagePlatform.Core
{
    [DataContract]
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

        /// <summary>The cultures, by their names, as a language pair travels in a message.</summary>
        [DataMember(Name = "Source")]
        private string SourceName
        {
            get { return SourceCultureName; }
            set { SourceCulture = value == null ? null : CultureInfo.GetCultureInfo(value); }
        }

        [DataMember(Name = "Target")]
        private string TargetName
        {
            get { return TargetCultureName; }
            set { TargetCulture = value == null ? null : CultureInfo.GetCultureInfo(value); }
        }

        public override string ToString()
        {
            return string.Format("{0}->{1}", SourceCulture == null ? "" : SourceCulture.Name, TargetCulture == null ? "" : TargetCulture.Name);
        }
    }
}
