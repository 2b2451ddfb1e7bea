/*
 * Edits the user type that stored translations carry, the memory they go to, and that memory's
 * field values. The memories come through the constructor and the ISetupUpdate through SetData.
 * Choosing a memory fills the grid with one row per field, in field order. GetData turns the
 * non-empty rows back into field values of that memory.
 */
using System;
using System.Windows.Forms;

using DrameLio.Contracts;
using DrameLio.Data;
using DrameLio.Resources;

namespace DrameLio.Forms
{
    /// <summary>
    /// Edits the update settings of a language pair: the user that stored translations carry, and
    /// the translation memory whose user-defined fields get the values given here.
    /// </summary>
    public class UpdateSubForm : BaseSubForm
    {
        private ISetupTranslationMemories   _TranslationMemories;
        private ISetupUpdate                _Update;

        private ComboBox        comboBoxUser    = new ComboBox();
        private ComboBox        comboBoxTM      = new ComboBox();
        private DataGridView    gridFieldValues = new DataGridView();

        public UpdateSubForm(object translationMemories)
        {
            // This is null when something else is passed; SetData then returns false.
            _TranslationMemories = translationMemories as ISetupTranslationMemories;

            comboBoxUser.DropDownStyle  = ComboBoxStyle.DropDownList;
            comboBoxUser.Width          = 220;
            // In the order of PEUserType.
            comboBoxUser.Items.AddRange(new object[] { TSStringTable.STR_PASSOLO_USER, TSStringTable.STR_WINDOWS_LOGON_USER });
            AddRow("Store translations as user:", comboBoxUser);

            comboBoxTM.DropDownStyle    = ComboBoxStyle.DropDownList;
            comboBoxTM.Width            = 220;
            comboBoxTM.SelectedIndexChanged += comboBoxTM_SelectedIndexChanged;
            AddRow("Field values for the TM:", comboBoxTM);

            gridFieldValues.Width   = 420;
            gridFieldValues.Height  = 150;
            // Rows cannot be added or deleted, so rows stay matched by position with the memory's
            // fields, which GetData relies on.
            gridFieldValues.AllowUserToAddRows      = false;
            gridFieldValues.AllowUserToDeleteRows   = false;
            gridFieldValues.RowHeadersVisible       = false;
            gridFieldValues.Columns.Add("Field", "Field");
            gridFieldValues.Columns.Add("Value", "Value");
            gridFieldValues.Columns[0].ReadOnly = true;
            gridFieldValues.Columns[0].Width    = 150;
            gridFieldValues.Columns[1].Width    = 250;
            AddRow(null, gridFieldValues);
        }

        public override bool SetData(object obj)
        {
            // Assigned before the memory list is filled, because setting its selection runs the
            // handler that reads the stored Uri.
            _Update = obj as ISetupUpdate;
            if (_Update == null || _TranslationMemories == null)
                return false;

            comboBoxUser.SelectedIndex = (int)_Update.UpdateUserType;

            comboBoxTM.Items.Clear();
            int selectIndex = -1;
            for (int i = 0; i < _TranslationMemories.GetTranslationMemoryCount(); i++)
            {
                ISetupTranslationMemory translationMemory = _TranslationMemories.GetTranslationMemory(i);
                comboBoxTM.Items.Add(translationMemory.Name);
                // With duplicate Uris the last match is selected; with no match, none is.
                if (translationMemory.Uri == _Update.UpdateTMUri)
                    selectIndex = i;
            }
            comboBoxTM.SelectedIndex = selectIndex;
            // Empties the grid for the no-match case, where the handler may not run.
            if (selectIndex < 0)
                gridFieldValues.Rows.Clear();
            return true;
        }

        /// <summary>
        /// Keeps a value for each field that has one; the fields belong to the chosen translation
        /// memory.
        /// </summary>
        public override bool GetData()
        {
            if (_Update == null)
                return false;

            // Commits a cell still being edited, so its value is read below.
            gridFieldValues.EndEdit();
            _Update.UpdateUserType = (PEUserType)comboBoxUser.SelectedIndex;
            // Clearing the field values also clears the memory's Uri, so it is set afterwards.
            _Update.ClearFieldValues();
            if (comboBoxTM.SelectedIndex < 0)
                return true;

            ISetupTranslationMemory translationMemory = _TranslationMemories.GetTranslationMemory(comboBoxTM.SelectedIndex);
            _Update.UpdateTMUri = translationMemory.Uri;
            for (int i = 0; i < gridFieldValues.Rows.Count; i++)
            {
                // Convert.ToString turns a null cell into an empty string. Since row i is field i,
                // cells "", "A" and null store only the second field.
                string value = Convert.ToString(gridFieldValues.Rows[i].Cells[1].Value);
                if (value.Length > 0)
                    _Update.AddFieldValue(new SetupUpdateFieldValue(translationMemory.Fields[i], value));
            }
            return true;
        }

        private void comboBoxTM_SelectedIndexChanged(object sender, EventArgs e)
        {
            gridFieldValues.Rows.Clear();
            if (comboBoxTM.SelectedIndex < 0)
                return;

            ISetupTranslationMemory translationMemory = _TranslationMemories.GetTranslationMemory(comboBoxTM.SelectedIndex);
            foreach (PField field in translationMemory.Fields)
            {
                // Stored values appear only for the memory the settings already point to. Another
                // memory, or a field with no stored value, shows empty.
                ISetupUpdateFieldValue fieldValue = (translationMemory.Uri == _Update.UpdateTMUri) ? _Update.GetFieldValue(field.Name) : null;
                gridFieldValues.Rows.Add(field.Name, (fieldValue != null) ? fieldValue.Value : string.Empty);
            }
        }
    }
}
