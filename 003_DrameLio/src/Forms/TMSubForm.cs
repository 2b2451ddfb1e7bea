/*
 * Lists the translation memories of a language pair and edits the one selected. When the list
 * selection changes, the handler first writes the controls into the memory shown until then, then
 * loads the new one. Edits therefore carry over from memory to memory without a separate save.
 * Moving and removing change the collection and then rebuild the list.
 */
using System;
using System.Windows.Forms;

using DrameLio.Contracts;
using DrameLio.Resources;

namespace DrameLio.Forms
{
    /// <summary>
    /// Lists the translation memories of a language pair, in the order they are searched, and
    /// edits the one selected: what it is used for and its penalty.
    /// </summary>
    public class TMSubForm : BaseSubForm
    {
        private ISetupTranslationMemories   _TranslationMemories;
        /// <summary>
        /// This is the memory the controls show. It is null during rebuilds and loading, which
        /// keeps GetData from writing the controls into the wrong memory.
        /// </summary>
        private ISetupTranslationMemory     _CurrentTM;

        private ListBox         listBoxTMs                  = new ListBox();
        private Button          buttonMoveUp                = new Button();
        private Button          buttonMoveDown              = new Button();
        private Button          buttonRemove                = new Button();
        private CheckBox        checkBoxEnable              = NewCheckBox("Use this translation memory");
        private CheckBox        checkBoxPreTranslation      = NewCheckBox("Pre-translation");
        private CheckBox        checkBoxFuzzyTranslation    = NewCheckBox("Fuzzy match");
        private CheckBox        checkBoxConcordance         = NewCheckBox("Concordance");
        private CheckBox        checkBoxUpdate              = NewCheckBox("Store translations (update)");
        private NumericUpDown   numericPenalty              = NewNumber(100);

        public TMSubForm()
        {
            listBoxTMs.Width    = 400;
            listBoxTMs.Height   = 100;
            listBoxTMs.SelectedIndexChanged += listBoxTMs_SelectedIndexChanged;
            AddRow(null, listBoxTMs);

            buttonMoveUp.Text   = "Move up";
            buttonMoveDown.Text = "Move down";
            buttonRemove.Text   = "Remove";
            buttonMoveUp.Click      += delegate { MoveTranslationMemory(-1); };
            buttonMoveDown.Click    += delegate { MoveTranslationMemory(1); };
            buttonRemove.Click      += buttonRemove_Click;
            AddRow(null, buttonMoveUp);
            buttonMoveDown.Location = new System.Drawing.Point(buttonMoveUp.Right + 6, buttonMoveUp.Top);
            buttonRemove.Location   = new System.Drawing.Point(buttonMoveDown.Right + 6, buttonMoveUp.Top);
            Controls.Add(buttonMoveDown);
            Controls.Add(buttonRemove);

            AddRow(null, checkBoxEnable);
            AddRow(null, checkBoxPreTranslation);
            AddRow(null, checkBoxFuzzyTranslation);
            AddRow(null, checkBoxConcordance);
            AddRow(null, checkBoxUpdate);
            AddRow("Penalty:", numericPenalty);
        }

        public override bool SetData(object obj)
        {
            _TranslationMemories = obj as ISetupTranslationMemories;
            // Cleared before the type check, so after a failed SetData, GetData returns false
            // instead of writing into a memory of the previous pair.
            _CurrentTM           = null;
            if (_TranslationMemories == null)
                return false;

            FillList(0);
            return true;
        }

        /// <summary>
        /// Writes the controls into the selected translation memory.
        /// </summary>
        public override bool GetData()
        {
            if (_CurrentTM == null)
                return false;

            _CurrentTM.Enable = checkBoxEnable.Checked;
            _CurrentTM.SetPreTranslationFlag(checkBoxPreTranslation.Checked);
            _CurrentTM.SetFuzzyTranslationFlag(checkBoxFuzzyTranslation.Checked);
            _CurrentTM.SetConcordanceFlag(checkBoxConcordance.Checked);
            _CurrentTM.Update   = checkBoxUpdate.Checked;
            _CurrentTM.Penalty  = (int)numericPenalty.Value;
            return true;
        }

        private void FillList(int selectIndex)
        {
            // Cleared first so that the handler's GetData writes nothing during the rebuild.
            // MoveTranslationMemory saves pending edits before calling this.
            _CurrentTM = null;
            listBoxTMs.Items.Clear();
            for (int i = 0; i < _TranslationMemories.GetTranslationMemoryCount(); i++)
            {
                ISetupTranslationMemory translationMemory = _TranslationMemories.GetTranslationMemory(i);
                listBoxTMs.Items.Add(translationMemory.Name + "  (" + translationMemory.Uri + ")");
            }
            if (listBoxTMs.Items.Count > 0)
                listBoxTMs.SelectedIndex = Math.Max(0, Math.Min(selectIndex, listBoxTMs.Items.Count - 1));
        }

        private void listBoxTMs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the controls into the memory being left before they are overwritten. It does
            // nothing when no memory is current.
            GetData();
            _CurrentTM = null;
            if (listBoxTMs.SelectedIndex < 0)
                return;

            ISetupTranslationMemory translationMemory = _TranslationMemories.GetTranslationMemory(listBoxTMs.SelectedIndex);
            checkBoxEnable.Checked              = translationMemory.Enable;
            checkBoxPreTranslation.Checked      = translationMemory.IsForPreTranslation();
            checkBoxFuzzyTranslation.Checked    = translationMemory.IsForFuzzyTranslation();
            checkBoxConcordance.Checked         = translationMemory.IsForConcordance();
            checkBoxUpdate.Checked              = translationMemory.Update;
            numericPenalty.Value                = translationMemory.Penalty;
            // Set last, once the controls hold this memory's values, so GetData never writes
            // another memory's values into it.
            _CurrentTM = translationMemory;
        }

        private void MoveTranslationMemory(int step)
        {
            // The index is read before GetData and the move. On success, selecting index + step
            // keeps the selection on the moved memory; for example, moving index 2 up selects 1.
            int index = listBoxTMs.SelectedIndex;
            GetData();
            bool moved = (step < 0) ? _TranslationMemories.MoveUpTranslationMemory(index)
                                    : _TranslationMemories.MoveDownTranslationMemory(index);
            if (moved)
                FillList(index + step);
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            int index = listBoxTMs.SelectedIndex;
            if (index < 0)
            {
                MessageBox.Show(TSStringTable.MSG_SELECT_TM_IN_LIST, TSStringTable.STR_INFO_MSG_HEADER, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string message = string.Format(TSStringTable.MSG_REMOVE_TM_FROM_LIST, _TranslationMemories.GetTranslationMemory(index).Name);
            if (MessageBox.Show(message, TSStringTable.STR_DELETE_MSG_HEADER, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            _TranslationMemories.RemoveTranslationMemory(index);
            // Reselects the same position, which now holds the next memory, or the new last one.
            // Removing index 4 of 5 selects 3. Unsaved edits of the removed memory are dropped.
            FillList(index);
        }
    }
}
