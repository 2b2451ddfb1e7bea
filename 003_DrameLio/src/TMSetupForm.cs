/*
 * Lets the user edit translation memory settings on a private clone of the global add-in setup,
 * grouped by language pair in a checkable tree. Each root node is a pair, and it holds one
 * translation memory node with Search, Penalties, Filters and Update children. Selecting a node
 * first pulls edits out of the sub form being shown, then puts the sub form matching the node's
 * Name into the right panel and hands it the node's Tag. Saving writes the clone to the setup file
 * and reloads the global setup from that file, so nothing reaches the global setup before a save.
 * Import, export, deletion and adding file or server memories all change the clone and then
 * rebuild or reselect the tree.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;

using DrameLio.Resources;
using DrameLio.TMInternals;
using DrameLio.Data;
using DrameLio.Forms;
using DrameLio.Contracts;
using DrameLio.Tools;

namespace DrameLio
{
    public partial class TMSetupForm : System.Windows.Forms.Form
    {
        #region Win32 API

        /// <summary>
        /// These are tree view message constants from the Win32 common controls. TVM_SETITEM works
        /// out to TV_FIRST plus 63, and only the state image bits of an item are touched through
        /// TVIS_STATEIMAGEMASK.
        /// </summary>
        public const int TV_FIRST             = 0x1100;
        public const int TVIF_STATE           = 0x0008;
        public const int TVIS_STATEIMAGEMASK  = 0xF000;
        public const int TVM_SETITEM          = TV_FIRST + 63;

        /// <summary>
        /// The fields must keep the native TVITEM order, because StructureToPtr copies this struct
        /// field by field into the unmanaged buffer that the tree view reads.
        /// </summary>
        public struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }
        /// <summary>
        /// SendMessage is synchronous, so the tree view has finished reading the buffer when the
        /// call returns, and the caller can free the buffer right after it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        #endregion

        #region Fields

        /// <summary>
        /// This is the setup file being edited. Saving writes to it, and the server dialog is
        /// opened in the folder that holds it.
        /// </summary>
        private string                  _FilePath;
        /// <summary>
        /// This working copy comes from cloning the global setup. Every edit in the form lands here
        /// until SaveAddinSetup writes it out.
        /// </summary>
        private IAddinSetup             _LocalAddinSetup;
        /// <summary>
        /// This is the sub form now shown in the right panel. GetCurrentData asks it to write its
        /// edits back before it is replaced or before the form saves.
        /// </summary>
        private BaseSubForm             _CurrentSubForm             = null;
        private DefaultSubForm          _DefaultSubForm             = null;
        private LangPairSubForm         _LangPairSubForm            = null;
        private TMSubForm               _TMSubForm                  = null;
        private SearchSubForm           _SearchSubForm              = null;
        private PenaltiesSubForm        _PenaltiesSubForm           = null;
        private FiltersSubForm          _FiltersSubForm             = null;
        private UpdateSubForm           _UpdateSubForm              = null;
        /// <summary>
        /// These record the parent Tag that the Filters form and the Update form were built for.
        /// They are compared by reference to decide whether a cached form can be reused.
        /// </summary>
        private object                  _FiltersLangPairData        = null;
        private object                  _UpdateLangPairData         = null;
        private Cursor                  _OldCursor;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// The order of steps matters here. The tree view must be set up before nodes are added,
        /// and _LocalAddinSetup must be set before FillLanguagePairs reads pairs from it.
        /// </summary>
        public TMSetupForm(string filePath)
        {
            InitializeComponent();
            InitializeTreeView();

            _FilePath           = filePath;
            _LocalAddinSetup    = GlobalAddinSetup.Singleton.Clone() as IAddinSetup;

            FillLanguagePairs();
        }

        #endregion

        #region Methods/Functions

        #region Initializes

        private void InitializeTreeView()
        {
            treeViewLangPair.LineColor  = SystemColors.GrayText;
            // Owner drawing hides the check boxes of child nodes through the native tree view; outside
            // Windows there is none, and the tree view draws only the text of owner-drawn nodes.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                treeViewLangPair.DrawMode   = TreeViewDrawMode.OwnerDrawAll;
            // DrawNode is raised only in an owner-draw mode. Off Windows the handler stays
            // attached but never runs.
            treeViewLangPair.DrawNode  += treeViewTMList_DrawNode;
            treeViewLangPair.AfterCollapse += treeViewTMList_AfterCollapse;
        }

        private void InitializeControlHelp()
        {
        }

        #endregion

        #region Treeview Processes

        /// <summary>
        /// Setting the state image index to 0 through TVM_SETITEM removes the check box from a
        /// single node. The unmanaged buffer lives only for the synchronous call.
        /// </summary>
        private void HideTreeViewCheckBox(TreeNode node)
        {
            TVITEM tvi      = new TVITEM();
            tvi.hItem       = node.Handle;
            tvi.mask        = TVIF_STATE;
            tvi.stateMask   = TVIS_STATEIMAGEMASK;
            tvi.state       = (int)0;
  
            IntPtr lparam   = Marshal.AllocHGlobal(Marshal.SizeOf(tvi));
            Marshal.StructureToPtr(tvi, lparam, false);
            SendMessage(this.treeViewLangPair.Handle, TVM_SETITEM, IntPtr.Zero, lparam); 
            Marshal.FreeHGlobal(lparam);
        }

        private void treeViewTMList_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Only the language pair roots keep check boxes, since the Active flag of each pair
            // comes from them. Child nodes lose theirs each time they are drawn.
            if(e.Node.Level != 0) HideTreeViewCheckBox(e.Node); 

            e.DrawDefault = true;
            // When a node's ImageIndex lies past the end of the image list, a dotted connector is
            // drawn where the icon would sit. For example, Bounds.Left 60 with a 16-pixel image
            // gives x = 60 - 3 - 8 = 49, so a line runs from 41 to 57. With Top 20 and Bottom 36
            // it sits at y 28, and an expanded node adds a vertical stub from 28 to 36.
            if (treeViewLangPair.ShowLines && imageListLangPair != null &&
				e.Node.ImageIndex >= imageListLangPair.Images.Count)
            {
                int imageWidth  = imageListLangPair.ImageSize.Width;
                int imageHeight = imageListLangPair.ImageSize.Height;
                int vertCenter  = (e.Node.Bounds.Top + e.Node.Bounds.Bottom) / 2;
                int x = e.Node.Bounds.Left - 3 - imageWidth / 2;

                using (Pen p = new Pen(treeViewLangPair.LineColor, 1))
                {
                    p.DashStyle = DashStyle.Dot;
                    e.Graphics.DrawLine(p, x - imageWidth / 2, vertCenter, x + imageWidth / 2, vertCenter);

                    if (e.Node.IsExpanded)
                        e.Graphics.DrawLine(p, x, vertCenter, x, vertCenter + imageWidth / 2);
                }
            }
        }

        /// <summary>
        /// The vertical stub is drawn only while a node is expanded, so the node's area is
        /// repainted after a collapse to remove it.
        /// </summary>
        private void treeViewTMList_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (imageListLangPair != null && e.Node.ImageIndex >= imageListLangPair.Images.Count)
                treeViewLangPair.Invalidate(e.Node.Bounds); 
        }

        /// <summary>
        /// These two calls must come as a pair, because ExitWaitState restores whatever cursor the
        /// last EnterWaitState saved. Callers put the exit in a finally block.
        /// </summary>
        private void EnterWaitState()
        {
            _OldCursor  = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
        }

        private void ExitWaitState()
        {
            this.Cursor = _OldCursor;
        }

        /// <summary>
        /// Option nodes use image index 3, which DrawNode compares against the number of images in
        /// the list. Their Name is also the key that OnTreeTMListSelChange uses to choose a sub
        /// form.
        /// </summary>
        private void AddTMOptionsNode(string nodeName, object nodeTag, TreeNode tmNode)
        {
            TreeNode node   = new TreeNode();
            node.Name       = nodeName;
            node.Text       = nodeName;
            node.Tag        = nodeTag;
            node.ImageIndex = 3;
            node.SelectedImageIndex = 3;
            tmNode.Nodes.Add(node);           
        }

        /// <summary>
        /// The translation memory node's Tag is the pair's TranslationMemories. That Tag is what
        /// the Filters and Update forms receive as Parent.Tag, since the option nodes are its
        /// children.
        /// </summary>
        private void AddTranslationMemoryNode(TreeNode node, ISetupLanguagePair languagePair)
        {
            TreeNode translationMemoryNode = new TreeNode();
            translationMemoryNode.Name     = TSStringTable.STR_TRANSLATION_MEMEORY;
            translationMemoryNode.Text     = TSStringTable.STR_TRANSLATION_MEMEORY;
            translationMemoryNode.Tag      = languagePair.TranslationMemories;
            translationMemoryNode.ImageIndex = 1;
            translationMemoryNode.SelectedImageIndex = 1;

            node.Nodes.Add(translationMemoryNode);

            AddTMOptionsNode(TSStringTable.STR_NODE_SEARCH, languagePair.Search, translationMemoryNode);
            AddTMOptionsNode(TSStringTable.STR_NODE_PENALTIES, languagePair.Penalties, translationMemoryNode);
            AddTMOptionsNode(TSStringTable.STR_NODE_FILTERS, languagePair.Filters, translationMemoryNode);

            AddTMOptionsNode(TSStringTable.STR_NODE_UPDATE, languagePair.Update, translationMemoryNode);
        }

        /// <summary>
        /// Every root node shares the fixed Name "Language Node", which is how the selection
        /// handler recognises it. Its Text is the language direction, which deletion uses as the
        /// key.
        /// </summary>
        private void AddNewLanguagePairNode(ISetupLanguagePair languagePair)
        {
            TreeNode node   = new TreeNode();
            node.Name       = "Language Node";
            node.Text       = languagePair.GetLanguageDirection();
            node.Tag        = languagePair;
            node.ImageIndex = 0;
            node.SelectedImageIndex = 0;
            node.Checked    = languagePair.Active;

            treeViewLangPair.Nodes.Add(node);

            AddTranslationMemoryNode(node, languagePair);
        }

        /// <summary>
        /// The tree is rebuilt from the setup in index order, so root node i stands for pair i.
        /// UpdateTreeViewActiveStatus depends on that. With no pairs, no selection event fires, so
        /// the handler is called directly to show the default sub form.
        /// </summary>
        private void FillLanguagePairs()
        {
            treeViewLangPair.Nodes.Clear();
            for (int i = 0; i < _LocalAddinSetup.GetLanguagePairCount(); i++)
            {
                ISetupLanguagePair languagePair = _LocalAddinSetup.GetLanguagePair(i);
                AddNewLanguagePairNode(languagePair);
            }

            if (treeViewLangPair.Nodes.Count > 0)
                SelectTranslationMemoryNode(0);
            else
                OnTreeTMListSelChange();
        }

        /// <summary>
        /// Nodes[0] under a root is always its translation memory node, because
        /// AddTranslationMemoryNode adds it first. A negative index returns without changing the
        /// selection.
        /// </summary>
        private void SelectTranslationMemoryNode(int index)
        {
            if (index < 0 || index > treeViewLangPair.Nodes.Count) return;

            treeViewLangPair.SelectedNode = treeViewLangPair.Nodes[index].Nodes[0];
            treeViewLangPair.SelectedNode.ExpandAll();
        }

        private void SelectTranslationMemoryNode(string languageDirection)
        {
            SelectTranslationMemoryNode(_LocalAddinSetup.GetLanguagePairIndex(languageDirection));
        }

        private void ToolStripMenuItemFileTM_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpen = new OpenFileDialog();
            dlgOpen.Title       = TSStringTable.STR_OPENTM_DLG_TITTLE;
            dlgOpen.Filter      = TSStringTable.STR_OPENTM_DLG_FILTER;
            dlgOpen.FilterIndex = 1;
            dlgOpen.RestoreDirectory = true;

            if (dlgOpen.ShowDialog() != DialogResult.OK)
                return;

            // The languages stay null unless the file opened without throwing and
            // OpenTranslationMemory returned true. The null check below therefore stops silently
            // after a false return, or after an exception has already been reported.
            GARLETORDrarovexFileTM garletorDrarovex                   = null;
            ISetupTranslationMemory translationMemory   = null;

            CultureInfo sourceLanguage                  = null;
            CultureInfo targetLanguage                  = null;

            try
            {
                EnterWaitState();

                translationMemory       = new SetupTranslationMemory();
                translationMemory.Uri   = dlgOpen.FileName;

                garletorDrarovex               = new GARLETORDrarovexFileTM();
                if (garletorDrarovex.OpenTranslationMemory(dlgOpen.FileName, translationMemory.Users) == true)
                {
                    translationMemory.Name = garletorDrarovex.Name;
                    sourceLanguage  = garletorDrarovex.GetSourceLanguage();
                    targetLanguage  = garletorDrarovex.GetTargetLanguage();
                }   
            }
            catch (Exception ex)
            {
                string errMsg = string.Format(TSStringTable.EMSG_TM_OPEN, string.Empty, ex.Message);
                MessageBox.Show(errMsg, TSStringTable.STR_TRANSLATION_MEMEORIES, MessageBoxButtons.OK, MessageBoxIcon.Error); 
            }
            finally
            {
                ExitWaitState();
            }

            if (sourceLanguage == null || targetLanguage == null)
                return;

            if (AddTranslationMemory(translationMemory, sourceLanguage, targetLanguage) == false)
                return;

            // User-defined fields are read only after the memory has been accepted, so a duplicate
            // memory never has its fields loaded.
            garletorDrarovex.GetUserDefinedFields(translationMemory.Fields);
        }

        /// <summary>
        /// Adds a file or server TM to the pair of its languages; false when the pair lists it
        /// already.
        /// </summary>
        private bool AddTranslationMemory(ISetupTranslationMemory translationMemory, CultureInfo sourceLanguage, CultureInfo targetLanguage)
        {
            string languageDirection        = PTools.GetLanguageDirection(sourceLanguage, targetLanguage);
            ISetupLanguagePair languagePair = null;
            // An existing pair receives the memory unless the same Uri is already listed; a
            // new pair gets its own tree node before being selected.
            if (_LocalAddinSetup.IsLanguagePairExist(languageDirection) == true) 
            {
                languagePair = _LocalAddinSetup.GetLanguagePair(languageDirection);
                if (languagePair.IsTranslationMemoryExist(translationMemory.Uri))
                {
                    MessageBox.Show(TSStringTable.MSG_TM_DUPLICATE, TSStringTable.STR_TRANSLATION_MEMEORIES, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                languagePair.AddTranslationMemory(translationMemory);

                // Select the translation memory node
                SelectTranslationMemoryNode(languageDirection);

                // Selecting the node that is already selected may raise no AfterSelect, so the sub
                // form is refreshed here to show the added memory.
                OnTreeTMListSelChange();
            }
            else
            {
                languagePair        = new SetupLanguagePair(sourceLanguage, targetLanguage);

                languagePair.AddTranslationMemory(translationMemory);

                _LocalAddinSetup.AddLangaugePair(languagePair);

                AddNewLanguagePairNode(languagePair);
                SelectTranslationMemoryNode(languageDirection);
            }
            return true;
        }

        private void ToolStripMenuItemServerTM_Click(object sender, EventArgs e)
        {
            // The server dialog starts in the folder of the setup file. For example,
            // "C:\cfg\setup.xml" yields "C:\cfg".
            string path = Directory.GetParent(_FilePath).ToString();

            AddServerTMForm dlg = new AddServerTMForm(path);
            // The chosen server TM joins the pair of its languages as a file TM does.
            if (dlg.ShowDialog() == DialogResult.OK)
                AddTranslationMemory(dlg.TranslationMemory, dlg.SourceLanguage, dlg.TargetLanguage);
        }

        private void treeViewTMList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            OnTreeTMListSelChange();
        }

        /// <summary>
        /// This writes the shown sub form's edits back into the data object it was given. Callers
        /// run it before switching forms, saving or closing, or those edits would be missed.
        /// </summary>
        private void GetCurrentData()
        {
            if (_CurrentSubForm != null)
                _CurrentSubForm.GetData();
        }

        /// <summary>
        /// Sub forms are created lazily and cached, then chosen by the selected node's Name.
        /// Controls.Clear only detaches the old form, so cached forms survive and can be shown
        /// again.
        /// </summary>
        public void OnTreeTMListSelChange()
        {
            object selData  = null;
            string selName  = string.Empty;

            GetCurrentData();
            
            if (treeViewLangPair.SelectedNode != null)
            {
                selData = treeViewLangPair.SelectedNode.Tag;
                selName = treeViewLangPair.SelectedNode.Name;
            }
            
            if (selName == "Language Node")
            {
                if (_LangPairSubForm == null)
                {
                    _LangPairSubForm    = new LangPairSubForm();
                    _LangPairSubForm.Dock = DockStyle.Fill;
                }
                _CurrentSubForm = _LangPairSubForm;
            }
            else if (selName == TSStringTable.STR_TRANSLATION_MEMEORY)
            {
                if (_TMSubForm == null)
                {
                    _TMSubForm  = new TMSubForm();
                    _TMSubForm.Dock = DockStyle.Fill;
                }
                _CurrentSubForm = _TMSubForm;
            }
            else if (selName == TSStringTable.STR_NODE_SEARCH)
            {
                if (_SearchSubForm == null)
                {
                    _SearchSubForm  = new SearchSubForm();
                    _SearchSubForm.Dock = DockStyle.Fill;
                }
                _CurrentSubForm = _SearchSubForm;
            }
            else if (selName == TSStringTable.STR_NODE_PENALTIES)
            {
                if (_PenaltiesSubForm == null)
                {
                    _PenaltiesSubForm = new PenaltiesSubForm();
                    _PenaltiesSubForm.Dock = DockStyle.Fill;
                }
                _CurrentSubForm = _PenaltiesSubForm;
            }
            else if (selName == TSStringTable.STR_NODE_FILTERS)
            {
                // Filters and Update forms get the parent pair's data at creation; a selection
                // under another pair creates a new instance for that pair.
                if (_FiltersSubForm == null || _FiltersLangPairData != treeViewLangPair.SelectedNode.Parent.Tag)
                {                    
                    // The previous instance is disposed because only one Filters form is kept. A
                    // form built for one pair's memories is never reused for another.
                    object langPairData = treeViewLangPair.SelectedNode.Parent.Tag;
                    if (_FiltersSubForm != null)
                        _FiltersSubForm.Dispose();
                    _FiltersLangPairData = langPairData;
                    _FiltersSubForm = new FiltersSubForm(langPairData);
                    _FiltersSubForm.Dock = DockStyle.Fill;
                }
                _CurrentSubForm = _FiltersSubForm;
            }
            else if (selName == TSStringTable.STR_NODE_UPDATE)
            {
                if (_UpdateSubForm == null || _UpdateLangPairData != treeViewLangPair.SelectedNode.Parent.Tag)
                {
                    object langPairData = treeViewLangPair.SelectedNode.Parent.Tag;
                    if (_UpdateSubForm != null)
                        _UpdateSubForm.Dispose();
                    _UpdateLangPairData = langPairData;
                    _UpdateSubForm  = new UpdateSubForm(langPairData);
                    _UpdateSubForm.Dock = DockStyle.Fill;
                }
                _CurrentSubForm = _UpdateSubForm;
            }
            else
            {
                if (_DefaultSubForm == null)
                {
                    _DefaultSubForm = new DefaultSubForm();
                    _DefaultSubForm.Dock = DockStyle.Fill;
                }
                _CurrentSubForm = _DefaultSubForm;
            }

            if (_CurrentSubForm != null)
            {
                splitTMSetup.Panel2.Controls.Clear();
                splitTMSetup.Panel2.Controls.Add(_CurrentSubForm);
            }
            // SetData runs only when a node with a name and a Tag is selected. With no selection
            // the default form is shown and given no data.
            if (string.IsNullOrEmpty(selName) == false && selData != null)
                _CurrentSubForm.SetData(selData);
        }

        /// <summary>
        /// The global singleton is reloaded from the file just written, so afterwards it matches
        /// what is saved on disk rather than sharing objects with the clone.
        /// </summary>
        private void SaveAddinSetup()
        {
            _LocalAddinSetup.Save(_FilePath);
            GlobalAddinSetup.Singleton.Load(_FilePath);
        }


        /// <summary>
        /// This copies each root check box into the Active flag of the pair at the same index. It
        /// relies on the tree and the setup being in the same order.
        /// </summary>
        private void UpdateTreeViewActiveStatus()
        {
             for (int i = 0; i < treeViewLangPair.Nodes.Count; i++)
             {
                 ISetupLanguagePair languagePair = _LocalAddinSetup.GetLanguagePair(i);
                 languagePair.Active = treeViewLangPair.Nodes[i].Checked;
             }
        }

        /// <summary>
        /// The check box states are copied into the clone first, so toggling a pair counts as a
        /// change. The comparison itself is whatever the != operator of AddinSetup does.
        /// </summary>
        private bool IsDataSaveNeeded()
        {
            UpdateTreeViewActiveStatus();

            AddinSetup globalSetup  = GlobalAddinSetup.Singleton as AddinSetup;
            AddinSetup localSetup   = _LocalAddinSetup as AddinSetup;

            return globalSetup != localSetup;
        }
        
        #endregion

        #region Handle Events 

        /// <summary>
        /// This saves without closing the form. The shown sub form's edits are collected first so
        /// they are included in the save.
        /// </summary>
        private void buttonSetupTMSave_Click(object sender, EventArgs e)
        {
            GetCurrentData();

            SaveAddinSetup();
        }

        private void buttonSetupTMCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonSetupTMOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// A Cancel result asks Yes, No or Cancel. Cancel keeps the form open, Yes saves, and No
        /// discards. Any other result saves without asking, and ClearSettings on the clone follows
        /// whenever the form is allowed to close.
        /// </summary>
        private void TMSetupForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            GetCurrentData();

            if (IsDataSaveNeeded())
            {
                if (DialogResult == DialogResult.Cancel)
                {
                    DialogResult result = MessageBox.Show(TSStringTable.MSG_SAVE_LANG_PAIR, TSStringTable.STR_SAVE_LANG_PAIR, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (result == DialogResult.Yes)
                        SaveAddinSetup();

                    _LocalAddinSetup.ClearSettings();
                }
                else
                {
                    SaveAddinSetup();
                    _LocalAddinSetup.ClearSettings();
                }              
            }
        }

        /// <summary>
        /// An import file with no pairs is ignored. Pairs whose direction already exists keep their
        /// local version, and only new directions are added to the clone.
        /// </summary>
        private void toolStripButtonImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg  = new OpenFileDialog();
            dlg.Title           = TSStringTable.STR_IMPORT_SETTINGS;
            dlg.Filter          = TSStringTable.STR_IMPORT_DLG_FILTER;
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                IAddinSetup importSetup = new AddinSetup();
                importSetup.Load(dlg.FileName);
                if (importSetup.GetLanguagePairCount() > 0)
                {
                    ImportSettingsForm importDlg = new ImportSettingsForm(importSetup);
                    DialogResult result          = importDlg.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        for (int i = 0; i < importSetup.GetLanguagePairCount(); i++) 
                        {
                            ISetupLanguagePair languagePair = importSetup.GetLanguagePair(i);
                            string languageDirection        = languagePair.GetLanguageDirection();
                            if (_LocalAddinSetup.IsLanguagePairExist(languageDirection) == false)
                            {
                                _LocalAddinSetup.AddLangaugePair(languagePair);
                                AddNewLanguagePairNode(languagePair);
                            }
                            // This rebuilds the whole tree from the clone, which moves the
                            // selection back to the first pair's translation memory node.
                            FillLanguagePairs();
                        }

                        // When the bit with value 4 is set in the dialog's save options, the
                        // imported Options replace the local ones. No other bit is read here.
                        int saveOptions = importDlg.GetSaveOptions();
                        if ((saveOptions & 4) != 0) {
                            _LocalAddinSetup.Options = importSetup.Options;
                        }
                    }
                    importDlg.Dispose();
                }
            }
        }

        /// <summary>
        /// Export does nothing when there are no pairs. The check boxes are copied into the Active
        /// flags first, so the Active choice matches what the user sees.
        /// </summary>
        private void toolStripButtonExport_Click(object sender, EventArgs e)
        {
            if (_LocalAddinSetup.GetLanguagePairCount() < 1)
                return;

            SaveFileDialogEx dlg    = new SaveFileDialogEx();
            dlg.Filter              = TSStringTable.STR_EXPORT_DLG_FILTER;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                UpdateTreeViewActiveStatus();

                if (dlg.ExportOptions == Data.PEExportSaveOptions.AllLanguagePairs)
                    _LocalAddinSetup.Save(dlg.FileName, Data.PESaveOptions.LimitedSettings);

                else if (dlg.ExportOptions == Data.PEExportSaveOptions.ActiveLanguagePairs)
                {
                    // Clones of the active pairs go into a temporary setup, which is written only
                    // if at least one pair is active. ClearSettings is then called on that
                    // temporary setup, not on the local one.
                    IAddinSetup activeSetup = new AddinSetup();
                    for (int i = 0; i < _LocalAddinSetup.GetLanguagePairCount(); i++)
                    {
                        ISetupLanguagePair languagePair = _LocalAddinSetup.GetLanguagePair(i);
                        if (languagePair.Active)
                            activeSetup.AddLangaugePair(languagePair.Clone() as ISetupLanguagePair);
                    }

                    if (activeSetup.GetLanguagePairCount() > 0)
                        activeSetup.Save(dlg.FileName, Data.PESaveOptions.LimitedSettings);

                    activeSetup.ClearSettings();
                }
                else if (dlg.ExportOptions == Data.PEExportSaveOptions.TotalSettings)
                    _LocalAddinSetup.Save(dlg.FileName);
            }
        }

        #endregion

        #region Event Handle for the Context menu
        
        /// <summary>
        /// Only a right click on a root node's own bounds opens the menu, so the Export and Delete
        /// items always act on a language pair. GetNodeAt also returns a node for points beside its
        /// label on the same row, which is why the bounds are checked.
        /// </summary>
        private void treeViewTMList_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;

            Point treeViewPoint = new Point(e.X, e.Y);
            TreeNode selectedNode = treeViewLangPair.GetNodeAt(treeViewPoint);

            // Ignore clicks outside a node.
            if ((selectedNode == null) || !(selectedNode.Bounds.Contains(treeViewPoint)))
                return;

            if (selectedNode.Parent == null)
            {
                // Select the clicked node
                treeViewLangPair.SelectedNode = selectedNode;
                contextMenuStripLangPairs.Show(treeViewLangPair, treeViewPoint);
            }
        }

        private void toolStripMenuItemDelete_Click(object sender, EventArgs e)
        {
            DialogResult dlgRes = MessageBox.Show(TSStringTable.MSG_REMOVE_LANG_PAIR, TSStringTable.STR_REMOVE_LANG_PAIR, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dlgRes != DialogResult.Yes)
                return;

            // The as cast protects against a selected node that is not a pair. The pair is removed
            // by the node's Text, which holds its language direction.
            ISetupLanguagePair languagePair = treeViewLangPair.SelectedNode.Tag as ISetupLanguagePair;
            if (languagePair != null)
            {
                _LocalAddinSetup.RemoveLanguagePair(treeViewLangPair.SelectedNode.Text);
                FillLanguagePairs();
            }
        }

        private void toolStripMenuItemExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg  = new SaveFileDialog();
            dlg.Title           = TSStringTable.STR_EXPORT_SETTINGS;
            dlg.Filter          = TSStringTable.STR_EXPORT_DLG_FILTER;
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Unlike the active-pairs export, this adds the selected pair object itself to a
                // new setup and writes it with limited settings.
                ISetupLanguagePair languagePair = treeViewLangPair.SelectedNode.Tag as ISetupLanguagePair;
                if (languagePair != null)
                {
                    IAddinSetup exportSetup = new AddinSetup();
                    exportSetup.AddLangaugePair(languagePair);
                    
                    exportSetup.Save(dlg.FileName, Data.PESaveOptions.LimitedSettings);
                }
            }
        }
        #endregion 

        #endregion
    }
}
