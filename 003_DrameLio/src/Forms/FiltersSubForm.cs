/*
 * Edits, for translation memory setup, a list of filter penalties and one hard filter that are
 * kept in a working copy until they are written back. SetData clones each penalty and the hard
 * filter from the supplied ISetupFilters into _modifiedFilters and fills the list view. The Add,
 * Edit, Delete and Browse handlers change only that working copy and set _modifiedFlag. GetData
 * clones the working copy back into the original object, at most once per SetData call and only if
 * something changed. Row i of the list view always shows penalty i of the working copy, so edit
 * and delete use one selected index for both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrameLio.Contracts;
using DrameLio.Data;
using DrameLio.Resources;

namespace DrameLio.Forms {
    public class FiltersSubForm : BaseSubForm {
        /// <summary>
        /// Set by an 'as' cast in the constructor, so it is null when the argument is of another
        /// type, and SetData then returns false.
        /// </summary>
        private ISetupTranslationMemories _translationMemories;
        private ISetupFilters _filters;
        /// <summary>
        /// Set to true by a successful SetData and cleared by GetData, so GetData writes back only
        /// state that SetData loaded, and only once per load.
        /// </summary>
        private Boolean _symetric;
        /// <summary>
        /// Working copy that the dialogs edit; _filters is left alone until GetData.
        /// </summary>
        private ISetupFilters _modifiedFilters;
        /// <summary>
        /// Set by any accepted add, edit, delete or hard filter change; GetData writes nothing
        /// while it is false.
        /// </summary>
        private Boolean _modifiedFlag;

        private IContainer components;
        private GroupBox groupBoxFilterPenalties;
        private PictureBox pictureBox1;
        private Label label1;
        private ListView listViewFilterPenalties;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderPenalty;
        private ColumnHeader columnHeaderCondition;
        private Button buttonDelete;
        private Button buttonEdit;
        private Button buttonAdd;
        private GroupBox groupBoxHardFilter;
        private TextBox textBoxHardFilter;
        private Label label2;
        private PictureBox pictureBox2;
        private Button buttonBrowse;
        private ImageList imageListFilters;
        private ToolTip toolTipControlHelpInfos;

        public FiltersSubForm(object translationMemories) {
            InitializeComponent();
            _translationMemories =
                translationMemories as ISetupTranslationMemories;
            // Edit and Delete stay disabled until AddFilterPenaltyInList adds the first row.
            this.EnabeFilterButtons(false);
            _modifiedFilters = new SetupFilters();
        }

        private void InitializeControlHelp() {
        }


        private void EnabeFilterButtons(Boolean enable) {
            buttonEdit.Enabled = enable;
            buttonDelete.Enabled = enable;
        }


        // Getting and settings methods
#region Getting and settings methods
        public override Boolean SetData(Object obj) {
            // A null argument or one of another type makes SetData return false without touching
            // the list.
            _filters = obj as ISetupFilters;

            if (_filters == null || _translationMemories == null) {
                return false;
            }

            _symetric = true;

            // Clears both the rows and the working copy, so that calling SetData again replaces
            // the entries rather than adding to them.
            listViewFilterPenalties.Items.Clear();
            _modifiedFilters.ClearPenalties();
            _modifiedFilters.HardFilter.Reset();

            // Each penalty is cloned, so edits made here stay out of _filters until GetData;
            // AddFilterPenaltyInList appends both the row and the working entry.
            for (Int32 i = 0; i < _filters.GetPenaltyCount(); i++) {
                this.AddFilterPenaltyInList(
                    (ISetupFilterPenalty) _filters.GetFilterPenalty(i).Clone());
            }

            // The reset hard filter is replaced by a clone of the source one, and its text is
            // shown read-only.
            _modifiedFilters.HardFilter =
                (ISetupFilterPenalty) _filters.HardFilter.Clone();
            textBoxHardFilter.Text =
                PrepareFilterPenalty(_modifiedFilters.HardFilter);
            return true;
        }


        public override Boolean GetData() {
            // Returns false with nothing copied if no data was loaded, if the load was already
            // written back, or if nothing changed.
            if (_filters == null || !_symetric || !_modifiedFlag) {
                return false;
            }

            // Flags are cleared before copying, so a second GetData without a new SetData returns
            // false.
            _symetric = false;
            _modifiedFlag = false;

            _filters.ClearPenalties();
            _filters.HardFilter.Reset();

            // Cloned again so that _filters and the working copy do not share penalty objects
            // after the write-back.
            for (Int32 i = 0; i < _modifiedFilters.GetPenaltyCount(); i++) {
                _filters.AddFilterPenalty(
                    (ISetupFilterPenalty) _modifiedFilters.GetFilterPenalty(i)
                                                          .Clone());
            }

            _filters.HardFilter =
                (ISetupFilterPenalty) _modifiedFilters.HardFilter.Clone();
            return true;
        }
#endregion
        // End of getting and settings methods


        // Penalty management methods
#region Penalty management methods
        private String PrepareFilterPenalty(ISetupFilterPenalty filterPenalty) {
            // Joins the conditions into display text; for example, A with NotValue set and AndOr
            // "AND", followed by B, gives "NOT " + A's text + " AND " + B's text. An empty
            // condition list gives an empty string.
            String list = String.Empty;

            for (Int32 i = 0; i < filterPenalty.Conditions.Count; i++) {
                ISetupFilterCondition filterCondition =
                    filterPenalty.Conditions[i];

                // Conditions with a null Field add no text and no joiner.
                if (filterCondition.Field != null) {
                    if (filterCondition.NotValue) {
                        list += "NOT ";
                    }

                    list += filterCondition.PrepareFilterCondition();

                    // No joiner follows the final condition, so the AndOr value of that condition
                    // is not shown.
                    if (i == filterPenalty.Conditions.Count - 1) {
                        break;
                    }

                    list += " " + filterCondition.AndOr + " ";
                }
            }

            return list;
        }


        private void AddFilterPenaltyInList(
            ISetupFilterPenalty filterPenalty) {
            // Row layout is name, penalty, condition text; EditFilterPenalty updates SubItems[1]
            // and [2] by these positions.
            ListViewItem item = listViewFilterPenalties.Items.Add("");
            item.Text = filterPenalty.Name;

            ListViewItem.ListViewSubItem subItem =
                new ListViewItem.ListViewSubItem();
            subItem.Text = filterPenalty.Penalty.ToString();
            item.SubItems.Add(subItem);

            ListViewItem.ListViewSubItem subItem1 =
                new ListViewItem.ListViewSubItem();
            subItem1.Text = PrepareFilterPenalty(filterPenalty);
            item.SubItems.Add(subItem1);

            // Appended at the end, matching the index of the row just added.
            _modifiedFilters.AddFilterPenalty(filterPenalty);
            EnabeFilterButtons(true);
        }
#endregion
        // End of penalty management methods


        // Toolbar actions
#region Toolbar actions
        private void buttonAdd_Click(Object sender, EventArgs e) {
            // A blank penalty is filled in by the dialog and added only on OK.
            ISetupFilterPenalty filterPenalty = new SetupFilterPenalty();
            FilterAddForm filterAddForm = new FilterAddForm(
                TSStringTable.STR_FILTER_HEADER_ADD, filterPenalty,
                _translationMemories);
            DialogResult result = filterAddForm.ShowDialog();

            if (result == DialogResult.OK) {
                this.AddFilterPenaltyInList(filterPenalty);
                _modifiedFlag = true;
            }

            // The dialog is disposed whether or not it was accepted.
            filterAddForm.Dispose();
        }


        // Edits a existing filter penalty
        private void EditFilterPenalty() {
            ListView.SelectedIndexCollection lc =
                listViewFilterPenalties.SelectedIndices;

            // MultiSelect is off, so the count is 0 or 1, and 0 shows the selection message.
            if (lc.Count != 1) {
                MessageBox.Show(TSStringTable.MSG_FILTER_SELECTION,
                                TSStringTable.STR_INFO_MSG_HEADER,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }

            Int32 index = lc[0];
            // The dialog gets the working copy's own object rather than a clone, and on OK the row
            // is refreshed from that same object.
            ISetupFilterPenalty filterPenalty =
                _modifiedFilters.GetFilterPenalty(index);
            FilterAddForm filterAddForm = new FilterAddForm(
                TSStringTable.STR_FILTER_HEADER_EDIT, filterPenalty,
                _translationMemories);
            DialogResult result = filterAddForm.ShowDialog();

            if (result == DialogResult.OK) {
                ListViewItem item = listViewFilterPenalties.Items[index];
                item.Text = filterPenalty.Name;
                item.SubItems[1].Text = filterPenalty.Penalty.ToString();
                item.SubItems[2].Text = PrepareFilterPenalty(filterPenalty);
                _modifiedFlag = true;
            }

            filterAddForm.Dispose();
        }


        // Calls form for edit filter penalty
        private void buttonEdit_Click(Object sender, EventArgs e) {
            this.EditFilterPenalty();
        }


        // After an double click over a penalty filter calls form for edit filter penalty
        private void listViewFilterPenalties_MouseDoubleClick(Object sender,
                                                              MouseEventArgs
                                                                  e) {
            // Only a left double-click opens the editor.
            if (e.Button != MouseButtons.Left) {
                return;
            }

            this.EditFilterPenalty();
        }


        // Deletes a existing filter penalty
        private void buttonDelete_Click(Object sender, EventArgs e) {
            ListView.SelectedIndexCollection lc =
                listViewFilterPenalties.SelectedIndices;

            if (lc.Count != 1) {
                MessageBox.Show(TSStringTable.MSG_FILTER_SELECTION,
                                TSStringTable.STR_INFO_MSG_HEADER,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }

            Int32 index = lc[0];
            DialogResult result = MessageBox.Show(
                TSStringTable.MSG_REMOVE_FILTER_CONDITION,
                TSStringTable.STR_DELETE_MSG_HEADER, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (result != DialogResult.Yes) {
                return;
            }

            // The entry is removed from both the working copy and the list at the same index,
            // which keeps rows and penalties aligned.
            _modifiedFlag = true;
            _modifiedFilters.RemovePenaltyAt(index);
            listViewFilterPenalties.Items.RemoveAt(index);
        }


        // Calls form in order to create or modify a hard filter
        private void buttonBrowse_Click(Object sender, EventArgs e) {
            // The working hard filter is passed directly, and on OK the text box is rebuilt from
            // it.
            HardFilterForm hardFilterForm = new HardFilterForm(
                _modifiedFilters.HardFilter, _translationMemories);
            DialogResult result = hardFilterForm.ShowDialog();

            if (result == DialogResult.OK) {
                _modifiedFlag = true;
                textBoxHardFilter.Text =
                    PrepareFilterPenalty(_modifiedFilters.HardFilter);
            }
        }


        protected override void Dispose(Boolean disposing) {
            // The container holds the image list and tooltip that InitializeComponent creates with
            // it.
            if (disposing && components != null) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
#endregion
        // End of action in Toolbar


        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources =
                new ComponentResourceManager(typeof(FiltersSubForm));
            groupBoxFilterPenalties = new GroupBox();
            buttonDelete = new Button();
            buttonEdit = new Button();
            buttonAdd = new Button();
            listViewFilterPenalties = new ListView();
            columnHeaderName = new ColumnHeader();
            columnHeaderPenalty = new ColumnHeader();
            columnHeaderCondition = new ColumnHeader();
            imageListFilters = new ImageList(components);
            label1 = new Label();
            pictureBox1 = new PictureBox();
            groupBoxHardFilter = new GroupBox();
            buttonBrowse = new Button();
            textBoxHardFilter = new TextBox();
            label2 = new Label();
            pictureBox2 = new PictureBox();
            toolTipControlHelpInfos = new ToolTip(components);
            groupBoxFilterPenalties.SuspendLayout();
            ((ISupportInitialize) pictureBox1).BeginInit();
            groupBoxHardFilter.SuspendLayout();
            ((ISupportInitialize) pictureBox2).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(groupBoxFilterPenalties,
                                     "groupBoxFilterPenalties");
            groupBoxFilterPenalties.Controls.Add(buttonDelete);
            groupBoxFilterPenalties.Controls.Add(buttonEdit);
            groupBoxFilterPenalties.Controls.Add(buttonAdd);
            groupBoxFilterPenalties.Controls.Add(listViewFilterPenalties);
            groupBoxFilterPenalties.Controls.Add(label1);
            groupBoxFilterPenalties.Controls.Add(pictureBox1);
            groupBoxFilterPenalties.Name = "groupBoxFilterPenalties";
            groupBoxFilterPenalties.TabStop = false;

            resources.ApplyResources(buttonDelete, "buttonDelete");
            buttonDelete.Name = "buttonDelete";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += new EventHandler(buttonDelete_Click);

            resources.ApplyResources(buttonEdit, "buttonEdit");
            buttonEdit.Name = "buttonEdit";
            buttonEdit.UseVisualStyleBackColor = true;
            buttonEdit.Click += new EventHandler(buttonEdit_Click);

            resources.ApplyResources(buttonAdd, "buttonAdd");
            buttonAdd.Name = "buttonAdd";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += new EventHandler(buttonAdd_Click);

            resources.ApplyResources(listViewFilterPenalties,
                                     "listViewFilterPenalties");
            listViewFilterPenalties.Columns.AddRange(new ColumnHeader[] {
                columnHeaderName, columnHeaderPenalty, columnHeaderCondition
            });
            listViewFilterPenalties.FullRowSelect = true;
            listViewFilterPenalties.GridLines = true;
            listViewFilterPenalties.HeaderStyle =
                ColumnHeaderStyle.Nonclickable;
            listViewFilterPenalties.HideSelection = false;
            listViewFilterPenalties.MultiSelect = false;
            listViewFilterPenalties.Name = "listViewFilterPenalties";
            listViewFilterPenalties.SmallImageList = imageListFilters;
            listViewFilterPenalties.UseCompatibleStateImageBehavior = false;
            listViewFilterPenalties.View = View.Details;
            listViewFilterPenalties.MouseDoubleClick +=
                new MouseEventHandler(listViewFilterPenalties_MouseDoubleClick);

            resources.ApplyResources(columnHeaderName, "columnHeaderName");
            resources.ApplyResources(columnHeaderPenalty,
                                     "columnHeaderPenalty");
            resources.ApplyResources(columnHeaderCondition,
                                     "columnHeaderCondition");

            imageListFilters.ColorDepth = ColorDepth.Depth8Bit;
            resources.ApplyResources(imageListFilters, "imageListFilters");
            imageListFilters.TransparentColor = Color.Transparent;

            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";

            pictureBox1.Image = DrameLio.Properties.Resources.ApplyFilter;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;

            resources.ApplyResources(groupBoxHardFilter, "groupBoxHardFilter");
            groupBoxHardFilter.Controls.Add(buttonBrowse);
            groupBoxHardFilter.Controls.Add(textBoxHardFilter);
            groupBoxHardFilter.Controls.Add(label2);
            groupBoxHardFilter.Controls.Add(pictureBox2);
            groupBoxHardFilter.Name = "groupBoxHardFilter";
            groupBoxHardFilter.TabStop = false;

            resources.ApplyResources(buttonBrowse, "buttonBrowse");
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.UseVisualStyleBackColor = true;
            buttonBrowse.Click += new EventHandler(buttonBrowse_Click);

            resources.ApplyResources(textBoxHardFilter, "textBoxHardFilter");
            textBoxHardFilter.Name = "textBoxHardFilter";
            textBoxHardFilter.ReadOnly = true;

            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";

            pictureBox2.Image = DrameLio.Properties.Resources.ApplyFilter;
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;

            toolTipControlHelpInfos.IsBalloon = true;
            toolTipControlHelpInfos.ToolTipIcon = ToolTipIcon.Info;
            toolTipControlHelpInfos.ToolTipTitle = "TM Filter Settings";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(groupBoxHardFilter);
            this.Controls.Add(groupBoxFilterPenalties);
            this.Name = "FiltersSubForm";
            groupBoxFilterPenalties.ResumeLayout(false);
            groupBoxFilterPenalties.PerformLayout();
            ((ISupportInitialize) pictureBox1).EndInit();
            groupBoxHardFilter.ResumeLayout(false);
            groupBoxHardFilter.PerformLayout();
            ((ISupportInitialize) pictureBox2).EndInit();
            this.ResumeLayout(false);
        }
    }
}
