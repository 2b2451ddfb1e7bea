/*
 * Dialog that edits a filter penalty on a clone, so the caller's filter stays unchanged unless OK
 * passes its checks. The field combo lists the system fields and then the user-defined fields
 * found in the given memories; the operator and join combos list their enum values. Each added
 * condition is built from the combo positions and appended to the clone, and the conditions list
 * box is rebuilt from the clone after every change. OK copies the name, penalty, parentheses flag
 * and conditions back into the original filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DrameLio.Contracts;
using DrameLio.Data;
using DrameLio.Resources;
using Garletor.LanguagePlatform.TranslationMemory;

namespace DrameLio.Forms
{
    /// <summary>
    /// Edits a filter: its name, its penalty and its conditions on the system fields and on the
    /// user-defined fields of the pair's translation memories. The filter passed in changes only
    /// when OK is chosen.
    /// </summary>
    public class FilterAddForm : Form
    {
        /// <summary>
        /// The caller's filter; it is written only in the OK handler.
        /// </summary>
        private ISetupFilterPenalty _FilterPenalty;
        /// <summary>
        /// Working copy that receives all edits.
        /// </summary>
        private ISetupFilterPenalty _ModifiedPenalty;
        /// <summary>
        /// Kept in the same order as the field combo items, so the combo's SelectedIndex picks the
        /// field.
        /// </summary>
        private List<PField>        _Fields = new List<PField>();
        /// <summary>
        /// False for the hard filter, which hides the name and penalty and skips the OK checks.
        /// </summary>
        private bool                _Named;

        private TextBox         textBoxName             = new TextBox();
        private NumericUpDown   numericPenalty          = new NumericUpDown();
        private CheckBox        checkBoxParentheses     = new CheckBox();
        private ListBox         listBoxConditions       = new ListBox();
        private CheckBox        checkBoxNot             = new CheckBox();
        private ComboBox        comboBoxField           = new ComboBox();
        private ComboBox        comboBoxOperator        = new ComboBox();
        private TextBox         textBoxValue            = new TextBox();
        private ComboBox        comboBoxAndOr           = new ComboBox();
        private Button          buttonAddCondition      = new Button();
        private Button          buttonRemoveCondition   = new Button();
        private Button          buttonOK                = new Button();
        private Button          buttonCancel            = new Button();

        public FilterAddForm(string header, ISetupFilterPenalty filterPenalty, ISetupTranslationMemories translationMemories)
        {
            _FilterPenalty      = filterPenalty;
            _ModifiedPenalty    = (ISetupFilterPenalty)filterPenalty.Clone();
            // The hard filter has no name and no penalty; it comes without a header.
            _Named              = header != null;

            // Runs after _Named is set, because it uses the flag to show or hide the name and
            // penalty controls.
            InitializeComponent();
            Text = header;
            FillFields(translationMemories);

            textBoxName.Text            = _ModifiedPenalty.Name;
            numericPenalty.Value        = _ModifiedPenalty.Penalty;
            checkBoxParentheses.Checked = _ModifiedPenalty.UseParentheses;
            FillConditions();
        }

        /// <summary>
        /// The system fields first, then each user-defined field of the memories once.
        /// </summary>
        private void FillFields(ISetupTranslationMemories translationMemories)
        {
            // Adds one single-string system field for each PEFilterField value, named after that
            // value.
            foreach (PEFilterField systemField in Enum.GetValues(typeof(PEFilterField)))
                _Fields.Add(new PField(systemField.ToString(), PEFieldType.System, FieldValueType.SingleString));

            // A null memory list gives only the system fields.
            for (int i = 0; translationMemories != null && i < translationMemories.GetTranslationMemoryCount(); i++)
            {
                foreach (PField field in translationMemories.GetTranslationMemory(i).Fields)
                {
                    // Fields are matched by name and the first one wins, so a user field named
                    // like a system field or like an earlier field is left out.
                    if (_Fields.Find(delegate(PField known) { return known.Name == field.Name; }) == null)
                        _Fields.Add(field.Duplicate());
                }
            }

            // One scratch condition is used only to format the display text of each field and
            // operator.
            SetupFilterCondition condition = new SetupFilterCondition();
            foreach (PField field in _Fields)
            {
                condition.Field = field;
                comboBoxField.Items.Add(condition.PrepareFilterFieldText());
            }
            foreach (PEOperator op in Enum.GetValues(typeof(PEOperator)))
            {
                condition.Operator = op;
                comboBoxOperator.Items.Add(condition.PrepareFilterOperatorText());
            }
            comboBoxField.SelectedIndex     = 0;
            comboBoxOperator.SelectedIndex  = 0;
        }

        private void FillConditions()
        {
            listBoxConditions.Items.Clear();
            SetupFilterConditions conditions = _ModifiedPenalty.Conditions;
            // Each condition's join is shown after it, except on the last condition, which has
            // nothing to join: conditions A, B, C show as A with its join, B with its join, then
            // C.
            for (int i = 0; i < conditions.Count; i++)
            {
                string text = (conditions[i].NotValue ? "NOT " : string.Empty) + conditions[i].PrepareFilterCondition();
                if (i < conditions.Count - 1)
                    text += " " + conditions[i].AndOr;
                listBoxConditions.Items.Add(text);
            }
        }

        private void buttonAddCondition_Click(object sender, EventArgs e)
        {
            // A condition without a value is refused with a message.
            if (textBoxValue.Text.Length == 0)
            {
                MessageBox.Show(TSStringTable.MSG_FILTER_VALUE, TSStringTable.STR_INFO_MSG_HEADER, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ISetupFilterCondition condition = new SetupFilterCondition();
            condition.NotValue  = checkBoxNot.Checked;
            // Duplicated so that the condition does not share the PField kept for the combo.
            condition.Field     = _Fields[comboBoxField.SelectedIndex].Duplicate();
            // Combo position 0 maps to operator value 1, so the second item gives (PEOperator)2;
            // this matches the items only while PEOperator values run 1, 2 and so on.
            condition.Operator  = (PEOperator)(comboBoxOperator.SelectedIndex + 1);
            condition.Value     = textBoxValue.Text;
            condition.AndOr     = (PELOperator)comboBoxAndOr.SelectedIndex;
            // Inserted, not added: Add would turn the join of the condition before into AND.
            _ModifiedPenalty.Conditions.Insert(_ModifiedPenalty.Conditions.Count, condition);
            FillConditions();
            // Cleared so the next condition starts with an empty value; the other choices stay as
            // they were.
            textBoxValue.Text = string.Empty;
        }

        private void buttonRemoveCondition_Click(object sender, EventArgs e)
        {
            // The list box has one line per condition, in order, so its index is the condition's
            // index.
            int index = listBoxConditions.SelectedIndex;
            if (index < 0)
                return;

            _ModifiedPenalty.Conditions.RemoveAt(index);
            FillConditions();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string message = null;
            // A named filter needs a name without spaces and at least one condition; the hard
            // filter passes with none.
            if (_Named && textBoxName.Text.Length == 0)
                message = TSStringTable.MSG_FILTER_NAME;
            else if (_Named && textBoxName.Text.IndexOf(' ') >= 0)
                message = TSStringTable.MSG_FILTER_NAME_SPACE;
            else if (_Named && _ModifiedPenalty.Conditions.Count == 0)
                message = TSStringTable.MSG_FILTER_CONDITION;
            if (message != null)
            {
                MessageBox.Show(message, TSStringTable.STR_INFO_MSG_HEADER, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            _FilterPenalty.Name             = textBoxName.Text;
            _FilterPenalty.Penalty          = (int)numericPenalty.Value;
            _FilterPenalty.UseParentheses   = checkBoxParentheses.Checked;
            // The original's conditions are cleared and then refilled from the working copy, in
            // the same order.
            _FilterPenalty.Conditions.Clear();
            _FilterPenalty.Conditions.AddRange(_ModifiedPenalty.Conditions);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The name and penalty controls are always laid out but are shown only for a named filter.
        /// </summary>
        private void InitializeComponent()
        {
            Label labelName     = new Label();
            Label labelPenalty  = new Label();
            labelName.Text      = "Name:";
            labelName.Location  = new Point(12, 15);
            labelPenalty.Text   = "Penalty:";
            labelPenalty.Location = new Point(12, 41);
            textBoxName.Location    = new Point(120, 12);
            textBoxName.Width       = 200;
            numericPenalty.Location = new Point(120, 38);
            numericPenalty.Width    = 70;
            labelName.Visible = labelPenalty.Visible = textBoxName.Visible = numericPenalty.Visible = _Named;

            checkBoxParentheses.Text        = "Join the conditions in the order written";
            checkBoxParentheses.Location    = new Point(12, 66);
            checkBoxParentheses.Width       = 400;
            listBoxConditions.Location      = new Point(12, 92);
            listBoxConditions.Size          = new Size(560, 110);

            checkBoxNot.Text            = "NOT";
            checkBoxNot.Location        = new Point(12, 212);
            checkBoxNot.Width           = 55;
            comboBoxField.Location      = new Point(70, 212);
            comboBoxField.Width         = 150;
            comboBoxOperator.Location   = new Point(225, 212);
            comboBoxOperator.Width      = 100;
            textBoxValue.Location       = new Point(330, 212);
            textBoxValue.Width          = 170;
            comboBoxAndOr.Location      = new Point(505, 212);
            comboBoxAndOr.Width         = 67;
            comboBoxField.DropDownStyle = comboBoxOperator.DropDownStyle = comboBoxAndOr.DropDownStyle = ComboBoxStyle.DropDownList;
            // In the order of PELOperator.
            comboBoxAndOr.Items.AddRange(new object[] { TSStringTable.STR_FILTER_OPERATOR_AND, TSStringTable.STR_FILTER_OPERATOR_OR });
            comboBoxAndOr.SelectedIndex = 0;

            buttonAddCondition.Text         = "Add condition";
            buttonAddCondition.Location     = new Point(12, 242);
            buttonAddCondition.Width        = 110;
            buttonAddCondition.Click       += buttonAddCondition_Click;
            buttonRemoveCondition.Text      = "Remove condition";
            buttonRemoveCondition.Location  = new Point(128, 242);
            buttonRemoveCondition.Width     = 110;
            buttonRemoveCondition.Click    += buttonRemoveCondition_Click;

            buttonOK.Text           = "OK";
            buttonOK.Location       = new Point(416, 282);
            buttonOK.Click         += buttonOK_Click;
            buttonCancel.Text       = "Cancel";
            buttonCancel.Location   = new Point(497, 282);
            buttonCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { labelName, textBoxName, labelPenalty, numericPenalty, checkBoxParentheses, listBoxConditions,
                checkBoxNot, comboBoxField, comboBoxOperator, textBoxValue, comboBoxAndOr, buttonAddCondition, buttonRemoveCondition, buttonOK, buttonCancel });
            AcceptButton    = buttonOK;
            CancelButton    = buttonCancel;
            ClientSize      = new Size(584, 317);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox     = false;
            MinimizeBox     = false;
            ShowInTaskbar   = false;
            StartPosition   = FormStartPosition.CenterParent;
        }
    }
}
