using System.Globalization;
using Garletor.LanguagePlatform.Core;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface defines methods used to handle of special characters,
    /// i.e. protect starttags, endtags and placeholder, which have regular expressions
    /// as subpatterns. In order to search for TUs with
    /// segment independance logic we need a semi special search algorithm
    /// </summary>
    public interface ISearchTagHandler
    {
        Segment SearchSegment
        {
            get;
        }

        /// <summary>
        /// Builds SearchSegment from a PTX string in the given culture. GetPTXFromSegment converts
        /// in the other direction.
        /// </summary>
        bool CreateSegmentFromPTX(string searchString, CultureInfo culture);

        string GetPTXFromSegment(Segment segment);
    }
}
