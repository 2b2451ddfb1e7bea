namespace DrameLio {
    partial class TMSetupForm {
        /// <summary> 
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TMSetupForm));
            this.toolStripTMSetup = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownAddTM = new System.Windows.Forms.ToolStripDropDownButton();
            this.ToolStripMenuItemFileTM = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemServerTM = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonImport = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonExport = new System.Windows.Forms.ToolStripButton();
            this.treeViewLangPair = new System.Windows.Forms.TreeView();
            this.imageListLangPair = new System.Windows.Forms.ImageList(this.components);
            this.splitTMSetup = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.buttonSetupTMSave = new System.Windows.Forms.Button();
            this.buttonSetupTMCancel = new System.Windows.Forms.Button();
            this.buttonSetupTMOK = new System.Windows.Forms.Button();
            this.contextMenuStripLangPairs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipControlHelpInfos = new System.Windows.Forms.ToolTip(this.components);
            this.toolStripTMSetup.SuspendLayout();
            this.splitTMSetup.Panel1.SuspendLayout();
            this.splitTMSetup.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.contextMenuStripLangPairs.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripTMSetup
            // 
            this.toolStripTMSetup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownAddTM,
            this.toolStripButtonImport,
            this.toolStripButtonExport});
            resources.ApplyResources(this.toolStripTMSetup, "toolStripTMSetup");
            this.toolStripTMSetup.Name = "toolStripTMSetup";
            // 
            // toolStripDropDownAddTM
            // 
            this.toolStripDropDownAddTM.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemFileTM,
            this.ToolStripMenuItemServerTM});
            this.toolStripDropDownAddTM.Image = global::DrameLio.Properties.Resources.addTM;
            resources.ApplyResources(this.toolStripDropDownAddTM, "toolStripDropDownAddTM");
            this.toolStripDropDownAddTM.Name = "toolStripDropDownAddTM";
            // 
            // ToolStripMenuItemFileTM
            // 
            this.ToolStripMenuItemFileTM.Image = global::DrameLio.Properties.Resources.TranslationMemory;
            this.ToolStripMenuItemFileTM.Name = "ToolStripMenuItemFileTM";
            resources.ApplyResources(this.ToolStripMenuItemFileTM, "ToolStripMenuItemFileTM");
            this.ToolStripMenuItemFileTM.Click += new System.EventHandler(this.ToolStripMenuItemFileTM_Click);
            // 
            // ToolStripMenuItemServerTM
            // 
            resources.ApplyResources(this.ToolStripMenuItemServerTM, "ToolStripMenuItemServerTM");
            this.ToolStripMenuItemServerTM.Image = global::DrameLio.Properties.Resources.database;
            this.ToolStripMenuItemServerTM.Name = "ToolStripMenuItemServerTM";
            this.ToolStripMenuItemServerTM.Click += new System.EventHandler(this.ToolStripMenuItemServerTM_Click);
            // 
            // toolStripButtonImport
            // 
            this.toolStripButtonImport.Image = global::DrameLio.Properties.Resources.import;
            resources.ApplyResources(this.toolStripButtonImport, "toolStripButtonImport");
            this.toolStripButtonImport.Name = "toolStripButtonImport";
            this.toolStripButtonImport.Click += new System.EventHandler(this.toolStripButtonImport_Click);
            // 
            // toolStripButtonExport
            // 
            this.toolStripButtonExport.Image = global::DrameLio.Properties.Resources.export;
            resources.ApplyResources(this.toolStripButtonExport, "toolStripButtonExport");
            this.toolStripButtonExport.Name = "toolStripButtonExport";
            this.toolStripButtonExport.Click += new System.EventHandler(this.toolStripButtonExport_Click);
            // 
            // treeViewLangPair
            // 
            this.treeViewLangPair.CheckBoxes = true;
            resources.ApplyResources(this.treeViewLangPair, "treeViewLangPair");
            this.treeViewLangPair.HideSelection = false;
            this.treeViewLangPair.ImageList = this.imageListLangPair;
            this.treeViewLangPair.Name = "treeViewLangPair";
            this.treeViewLangPair.ShowNodeToolTips = true;
            this.treeViewLangPair.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeViewTMList_MouseUp);
            this.treeViewLangPair.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewTMList_AfterSelect);
            // 
            // imageListLangPair
            // 
            this.imageListLangPair.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLangPair.ImageStream")));
            this.imageListLangPair.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListLangPair.Images.SetKeyName(0, "languagedirection.png");
            this.imageListLangPair.Images.SetKeyName(1, "TranslationMemory_small.png");
            // 
            // splitTMSetup
            // 
            resources.ApplyResources(this.splitTMSetup, "splitTMSetup");
            this.splitTMSetup.Name = "splitTMSetup";
            // 
            // splitTMSetup.Panel1
            // 
            this.splitTMSetup.Panel1.Controls.Add(this.treeViewLangPair);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel1.Name = "panel1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::DrameLio.Properties.Resources.TranslationMemory_large;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label4.Name = "label4";
            // 
            // buttonSetupTMSave
            // 
            resources.ApplyResources(this.buttonSetupTMSave, "buttonSetupTMSave");
            this.buttonSetupTMSave.Name = "buttonSetupTMSave";
            this.buttonSetupTMSave.UseVisualStyleBackColor = true;
            this.buttonSetupTMSave.Click += new System.EventHandler(this.buttonSetupTMSave_Click);
            // 
            // buttonSetupTMCancel
            // 
            resources.ApplyResources(this.buttonSetupTMCancel, "buttonSetupTMCancel");
            this.buttonSetupTMCancel.Name = "buttonSetupTMCancel";
            this.buttonSetupTMCancel.UseVisualStyleBackColor = true;
            this.buttonSetupTMCancel.Click += new System.EventHandler(this.buttonSetupTMCancel_Click);
            // 
            // buttonSetupTMOK
            // 
            resources.ApplyResources(this.buttonSetupTMOK, "buttonSetupTMOK");
            this.buttonSetupTMOK.Name = "buttonSetupTMOK";
            this.buttonSetupTMOK.UseVisualStyleBackColor = true;
            this.buttonSetupTMOK.Click += new System.EventHandler(this.buttonSetupTMOK_Click);
            // 
            // contextMenuStripLangPairs
            // 
            this.contextMenuStripLangPairs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemExport,
            this.toolStripMenuItemDelete});
            this.contextMenuStripLangPairs.Name = "contextMenuStripLangPairs";
            resources.ApplyResources(this.contextMenuStripLangPairs, "contextMenuStripLangPairs");
            // 
            // toolStripMenuItemExport
            // 
            this.toolStripMenuItemExport.Image = global::DrameLio.Properties.Resources.export;
            this.toolStripMenuItemExport.Name = "toolStripMenuItemExport";
            resources.ApplyResources(this.toolStripMenuItemExport, "toolStripMenuItemExport");
            this.toolStripMenuItemExport.Click += new System.EventHandler(this.toolStripMenuItemExport_Click);
            // 
            // toolStripMenuItemDelete
            // 
            this.toolStripMenuItemDelete.Image = global::DrameLio.Properties.Resources.RemoveTM;
            this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
            resources.ApplyResources(this.toolStripMenuItemDelete, "toolStripMenuItemDelete");
            this.toolStripMenuItemDelete.Click += new System.EventHandler(this.toolStripMenuItemDelete_Click);
            // 
            // toolTipControlHelpInfos
            // 
            this.toolTipControlHelpInfos.IsBalloon = true;
            this.toolTipControlHelpInfos.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTipControlHelpInfos.ToolTipTitle = "TM Connection Settings";
            // 
            // TMSetupForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripTMSetup);
            this.Controls.Add(this.splitTMSetup);
            this.Controls.Add(this.buttonSetupTMOK);
            this.Controls.Add(this.buttonSetupTMCancel);
            this.Controls.Add(this.buttonSetupTMSave);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel1);
            this.Name = "TMSetupForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TMSetupForm_FormClosing);
            this.toolStripTMSetup.ResumeLayout(false);
            this.toolStripTMSetup.PerformLayout();
            this.splitTMSetup.Panel1.ResumeLayout(false);
            this.splitTMSetup.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.contextMenuStripLangPairs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStripTMSetup;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownAddTM;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemFileTM;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemServerTM;
        private System.Windows.Forms.TreeView treeViewLangPair;
        private System.Windows.Forms.ImageList imageListLangPair;
        private System.Windows.Forms.SplitContainer splitTMSetup;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button buttonSetupTMSave;
        private System.Windows.Forms.Button buttonSetupTMCancel;
        private System.Windows.Forms.ToolStripButton toolStripButtonImport;
        private System.Windows.Forms.ToolStripButton toolStripButtonExport;
        private System.Windows.Forms.Button buttonSetupTMOK;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripLangPairs;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDelete;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExport;
        private System.Windows.Forms.ToolTip toolTipControlHelpInfos;
    }
}
