/*
 * Shows five penalty values of a language pair in number controls and writes them back. SetData
 * keeps the ISetupPenalties object it is given and copies its values into the controls. GetData
 * later writes the control values into that same object, so edits reach the caller's settings only
 * when GetData runs after a successful SetData.
 */
using System.Windows.Forms;

using DrameLio.Contracts;

namespace DrameLio.Forms
{
    /// <summary>
    /// Edits the penalties of a language pair, taken off the match rate of the hits they apply to.
    /// </summary>
    public class PenaltiesSubForm : BaseSubForm
    {
        /// <summary>
        /// Set by SetData. It is null when nothing, or something other than an ISetupPenalties, was
        /// given, and then GetData changes nothing and returns false.
        /// </summary>
        private ISetupPenalties _Penalties;
        private NumericUpDown   numericMissingFormatting    = NewNumber(100);
        private NumericUpDown   numericDifferentFormatting  = NewNumber(100);
        private NumericUpDown   numericMultipleTranslation  = NewNumber(100);
        private NumericUpDown   numericAutoLocalization     = NewNumber(100);
        private NumericUpDown   numericTextReplacement      = NewNumber(100);

        public PenaltiesSubForm()
        {
            AddRow("Missing formatting:", numericMissingFormatting);
            AddRow("Different formatting:", numericDifferentFormatting);
            AddRow("Multiple translations:", numericMultipleTranslation);
            AddRow("Automatic localization:", numericAutoLocalization);
            AddRow("Text replacement:", numericTextReplacement);
        }

        public override bool SetData(object obj)
        {
            _Penalties = obj as ISetupPenalties;
            if (_Penalties == null)
                return false;

            // A stored value outside a control's Minimum to Maximum range makes the NumericUpDown
            // throw here.
            numericMissingFormatting.Value      = _Penalties.MissingFormatting;
            numericDifferentFormatting.Value    = _Penalties.DifferentFormatting;
            numericMultipleTranslation.Value    = _Penalties.MultipleTranslation;
            numericAutoLocalization.Value       = _Penalties.AutoLocalization;
            numericTextReplacement.Value        = _Penalties.TextReplacement;
            return true;
        }

        public override bool GetData()
        {
            if (_Penalties == null)
                return false;

            // The (int) cast drops any fractional part of the decimal control value.
            _Penalties.MissingFormatting    = (int)numericMissingFormatting.Value;
            _Penalties.DifferentFormatting  = (int)numericDifferentFormatting.Value;
            _Penalties.MultipleTranslation  = (int)numericMultipleTranslation.Value;
            _Penalties.AutoLocalization     = (int)numericAutoLocalization.Value;
            _Penalties.TextReplacement      = (int)numericTextReplacement.Value;
            return true;
        }
    }
}
