/*
 * Shows the search settings of a language pair in number controls, a check box and a search-mode
 * list, and writes them back. SetData keeps the ISetupSearch it is given and fills the controls.
 * GetData copies the controls into that same object, or returns false and changes nothing when no
 * valid object was set.
 */
using System.Windows.Forms;

using DrameLio.Contracts;
using DrameLio.Data;

namespace DrameLio.Forms
{
    /// <summary>
    /// Edits the search settings of a language pair.
    /// </summary>
    public class SearchSubForm : BaseSubForm
    {
        private ISetupSearch    _Search;
        private NumericUpDown   numericTranslationMinimumMatch  = NewNumber(100);
        private NumericUpDown   numericTranslationMaximumHits   = NewNumber(1000);
        /// <summary>
        /// The fuzzy match flag sits on its own row without a label, since AddRow gets null for it.
        /// </summary>
        private CheckBox        checkBoxSearchFuzzyMatches      = NewCheckBox("Search fuzzy matches");
        private NumericUpDown   numericConcordanceMinimumMatch  = NewNumber(100);
        private NumericUpDown   numericConcordanceMaximumHits   = NewNumber(1000);
        private ComboBox        comboBoxSearchMode              = new ComboBox();

        public SearchSubForm()
        {
            comboBoxSearchMode.DropDownStyle    = ComboBoxStyle.DropDownList;
            comboBoxSearchMode.Width            = 220;
            // In the order of PESearchMode.
            comboBoxSearchMode.Items.AddRange(new object[] { "Best matches from all TMs", "Matches from the first TM that has any" });

            AddRow("Translation minimum match (%):", numericTranslationMinimumMatch);
            AddRow("Translation maximum hits:", numericTranslationMaximumHits);
            AddRow(null, checkBoxSearchFuzzyMatches);
            AddRow("Concordance minimum match (%):", numericConcordanceMinimumMatch);
            AddRow("Concordance maximum hits:", numericConcordanceMaximumHits);
            AddRow("Search mode:", comboBoxSearchMode);
        }

        public override bool SetData(object obj)
        {
            _Search = obj as ISetupSearch;
            if (_Search == null)
                return false;

            // A stored value outside a control's Minimum to Maximum range makes the NumericUpDown
            // throw.
            numericTranslationMinimumMatch.Value    = _Search.TranslationMinimumMatch;
            numericTranslationMaximumHits.Value     = _Search.TranslationMaximumHits;
            checkBoxSearchFuzzyMatches.Checked      = _Search.SearchFuzzyMatches;
            numericConcordanceMinimumMatch.Value    = _Search.ConcordanceMinimumMatch;
            numericConcordanceMaximumHits.Value     = _Search.ConcordanceMaximumHits;
            // The enum value is used directly as the list index, so it must be 0 or 1; any other
            // value makes the ComboBox throw.
            comboBoxSearchMode.SelectedIndex        = (int)_Search.SearchMode;
            return true;
        }

        public override bool GetData()
        {
            if (_Search == null)
                return false;

            // The (int) casts drop any fraction of the decimal control values.
            _Search.TranslationMinimumMatch = (int)numericTranslationMinimumMatch.Value;
            _Search.TranslationMaximumHits  = (int)numericTranslationMaximumHits.Value;
            _Search.SearchFuzzyMatches      = checkBoxSearchFuzzyMatches.Checked;
            _Search.ConcordanceMinimumMatch = (int)numericConcordanceMinimumMatch.Value;
            _Search.ConcordanceMaximumHits  = (int)numericConcordanceMaximumHits.Value;
            // This is the reverse mapping: the selected index becomes the enum value, which relies
            // on the items matching the enum order.
            _Search.SearchMode              = (PESearchMode)comboBoxSearchMode.SelectedIndex;
            return true;
        }
    }
}
