using DrameLio.Contracts;

namespace DrameLio.Forms
{
    /// <summary>
    /// Edits the hard filter of a language pair: only its conditions, as a filter without name
    /// and penalty. With no condition the hard filter lets every unit through.
    /// </summary>
    public class HardFilterForm : FilterAddForm
    {
        public HardFilterForm(ISetupFilterPenalty hardFilter, ISetupTranslationMemories translationMemories)
            : base(null, hardFilter, translationMemories)
        {
            Text = "Hard filter";
        }
    }
}
