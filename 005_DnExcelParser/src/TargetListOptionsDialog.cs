/*
 * Dialog for editing the translation column of the given target options: the constructor registers
 * the TransCol box with every TargetOptions through a PlDataExchange and fills it, and OK writes
 * the text back only after the exchange's own check and the Excel column check both pass.
 */
using System;
using System.Windows.Forms;
using PassLib;
using DnExcelParser.Properties;
using AddInComponent;
using Pass.AddIn.Core;

namespace DnExcelParser
{
    public class TargetListOptionsDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private TextBox TransCol;
        private Button IDOK;
        private Button IDCANCEL;

        readonly PlDataExchange _Dx = new PlDataExchange();

        public TargetListOptionsDialog(TargetOptionsList targetOptionsList)
        {
            InitializeComponent();

            foreach (TargetOptions to in targetOptionsList)
            {
                _Dx.AddMultiItem(TransCol, to, "TransCol");
            }
            _Dx.SetData();
        }

        private void IDCANCEL_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void IDOK_Click(object sender, EventArgs e)
        {
            if (!_Dx.CheckData())
            {
                return;
            }
            // Because emptyallowed is false, empty text fails here, while an indeterminate box
            // skips the check; on failure IsValidExcelColumn has already shown a message, and
            // focus goes back to the box with the dialog left open.
            if ((!_Dx.IsIndeterminate(TransCol)) && (!Tools.IsValidExcelColumn(TransCol.Text, false)))
            {
                TransCol.Focus();
                return;
            }
            _Dx.GetData();
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetListOptionsDialog));
            this.label1 = new Label();
            this.TransCol = new TextBox();
            this.IDOK = new Button();
            this.IDCANCEL = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // TransCol
            // 
            this.TransCol.CharacterCasing = CharacterCasing.Upper;
            resources.ApplyResources(this.TransCol, "TransCol");
            this.TransCol.Name = "TransCol";
            // 
            // IDOK
            // 
            resources.ApplyResources(this.IDOK, "IDOK");
            this.IDOK.Name = "IDOK";
            this.IDOK.UseVisualStyleBackColor = true;
            this.IDOK.Click += new EventHandler(this.IDOK_Click);
            // 
            // IDCANCEL
            // 
            resources.ApplyResources(this.IDCANCEL, "IDCANCEL");
            this.IDCANCEL.Name = "IDCANCEL";
            this.IDCANCEL.UseVisualStyleBackColor = true;
            this.IDCANCEL.Click += new EventHandler(this.IDCANCEL_Click);
            // 
            // TargetListOptionsDialog
            // 
            this.AcceptButton = this.IDOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.IDCANCEL);
            this.Controls.Add(this.IDOK);
            this.Controls.Add(this.TransCol);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TargetListOptionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
