/*
 * Shows the entries of a FileHandlingOptions collection as rows in a two-column list and lets the
 * user add, edit, delete and reorder them. SetData fills the rows from the options, and
 * WriteDataToListItem writes each row's two columns and keeps its FileHandlingItem in the row's
 * Tag. Adding and editing open a FileHandlingModeForm dialog on an item. Deleting and moving only
 * change the rows, so those changes reach the collection only when GetData rebuilds it from the
 * rows in their current order.
 */
using System;
using System.Windows.Forms;

namespace DnHtmlParser
{
    public partial class FileHandlingControl : UserControl
    {
        private FileHandlingOptions _Options {get;set;}

        public FileHandlingControl(FileHandlingOptions options)
        {
            // The options must be stored before SetData runs, and SetData needs listFiles, which
            // InitializeComponent creates.
            this._Options = options;

            this.InitializeComponent();
            this.SetData();
        }
        
        public void SetData()
        {
            this.listFiles.Items.Clear();
            
            foreach (FileHandlingItem item in this._Options)
            {
                ListViewItem lvi = new ListViewItem();
                this.WriteDataToListItem(item, lvi);
                this.listFiles.Items.Add(lvi);
            }
        }
        public void GetData()
        {
            // The collection is emptied and refilled from the rows in display order, so moves and
            // deletes take effect here.
            this._Options.Clear();
            
            foreach (ListViewItem lvi in this.listFiles.Items)
            {
                FileHandlingItem item = lvi.Tag as FileHandlingItem;
                // Rows whose Tag is not a FileHandlingItem are left out of the rebuilt collection.
                if (item != null)
                {
                    this._Options.Add(item);
                }
            }
        }
        
        private void btnAdd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FileHandlingItem item = new FileHandlingItem();
            FileHandlingModeForm form = new FileHandlingModeForm(item);
            // If the dialog is cancelled, no row is added for the new item.
            if (form.ShowDialog() != DialogResult.OK) { return; }
            
            ListViewItem lvi = new ListViewItem();
            this.WriteDataToListItem(item, lvi);
            this.listFiles.Items.Add(lvi);
            lvi.Selected = true;
        }
        private void btnDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The list disallows multi-select, so this only checks that a row is selected.
            if (this.listFiles.SelectedItems.Count != 1) { return; }
            if (MessageBox.Show("Do you want to delete this entry?", this.Text, MessageBoxButtons.YesNo) != DialogResult.Yes) { return; }
            
            int idx = this.listFiles.SelectedIndices[0];
            this.listFiles.Items.RemoveAt(idx);
        }
        private void btnMoveUp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.listFiles.SelectedItems.Count != 1) { return; }
            
            int idx = this.listFiles.SelectedIndices[0];
            if (idx == 0) { return; }
            
            // Moving up takes the row above and reinserts it after the selected row. For example,
            // with idx 2, row 1 is removed, the selected row shifts to index 1, and the removed
            // row goes back in at index 2.
            ListViewItem lvi = this.listFiles.Items[idx - 1];
            this.listFiles.Items.RemoveAt(idx - 1);
            this.listFiles.Items.Insert(idx, lvi);
        }
        private void btnMoveDown_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.listFiles.SelectedItems.Count != 1) { return; }
            
            int idx = this.listFiles.SelectedIndices[0];
            // The last row cannot move further down.
            if (idx == this.listFiles.Items.Count - 1) { return; }
            
            ListViewItem lvi = this.listFiles.Items[idx];
            this.listFiles.Items.RemoveAt(idx);
            this.listFiles.Items.Insert(idx + 1, lvi);
        }
        
        private void listFiles_DoubleClick(object sender, EventArgs e)
        {
            if (this.listFiles.SelectedItems.Count != 1) { return; }
            
            ListViewItem lvi = this.listFiles.SelectedItems[0];
            // The row's Tag holds the item set by WriteDataToListItem.
            FileHandlingItem item = (FileHandlingItem)lvi.Tag;
            FileHandlingModeForm form = new FileHandlingModeForm(item);
            if (form.ShowDialog() != DialogResult.OK) { return; }
            
            this.WriteDataToListItem(item, lvi);
        }
        
        private void WriteDataToListItem(FileHandlingItem item, ListViewItem lvi)
        {
            lvi.Text = item.FilesSpecsAsString();

            // A new ListViewItem has a single subitem for its text, so the mode column is added on
            // the first write and reused on later writes.
            if (lvi.SubItems.Count == 1) { lvi.SubItems.Add(""); }
            // A mode not listed here leaves the column text unchanged.
            switch (item.Handling.Mode)
            {
                case FileHandlingMode.Embed:
                    lvi.SubItems[1].Text = "Embed";
                    break;
                case FileHandlingMode.Copy:
                    lvi.SubItems[1].Text = "Copy";
                    break;
                case FileHandlingMode.CopyNew:
                    lvi.SubItems[1].Text = "Copy new";
                    break;
                case FileHandlingMode.Skip:
                    lvi.SubItems[1].Text = "Skip";
                    break;
            }
            lvi.Tag = item;
        }
    }
}
