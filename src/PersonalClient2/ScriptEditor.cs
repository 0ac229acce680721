/*
 * Edits a private working copy of one Plop's scripts in a Windows Forms window and copies that
 * copy back onto the Plop only when saved. Assigning OwnerPlop clears the form, copies every owner
 * script into a new PlopScriptList built on a fresh "<scripts />" node, and lists their ids,
 * putting ids with an empty value in square brackets. Choosing a list item first flushes the
 * editor, script type and source boxes into the script named by prevSelected, then loads the
 * chosen one. Save, export of all scripts and closing with Yes run that same flush before
 * SaveScripts copies the working list onto the owner and raises Saved. bResetting is held around
 * programmatic control changes so change handlers neither set Dirty nor re-run selection handling,
 * and Dirty also drives the Save button's Enabled state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Crownwood.Magic.Menus;
using System.Xml;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using Util = Galvirel.Applications.PowerBlog.BlogObjects.Util;
	/// <summary>
	/// The script list sits on the left, the script type and external source fields sit above the
	/// code editor, and Download, Save and Cancel sit below it.
	/// </summary>
	public class ScriptEditor : System.Windows.Forms.Form
	{
		#region Windows Designer Stuff

		private System.Windows.Forms.Panel LeftPanel;
		private System.Windows.Forms.ListBox ItemList;
		private System.Windows.Forms.Panel LeftButtonPanel;
		private System.Windows.Forms.Panel TopPanel;
		private System.Windows.Forms.Panel RightButtonPanel;
		private System.Windows.Forms.Splitter splitter1;
		private Galvirel.CodeBox.Editor Editor;
		private System.Windows.Forms.Button cmdAddCustom;
		private System.Windows.Forms.Button cmdRemove;
		private System.Windows.Forms.Label lblFormName;
		private System.Windows.Forms.Panel FormNamePanel;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Label lblSrc;
		private System.Windows.Forms.Button cmdBrowse;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.TextBox txtSrc;
		private System.Windows.Forms.ComboBox cboType;
		private System.Windows.Forms.Label lblExtResInfo;
		private Crownwood.Magic.Menus.MenuControl EditorFormMenu;
		private Crownwood.Magic.Menus.MenuCommand mnuFileImport;
		private Crownwood.Magic.Menus.MenuCommand mnuFileExport;
		private Crownwood.Magic.Menus.MenuCommand mnuFileSep;
		private Crownwood.Magic.Menus.MenuCommand mnuFileExit;
		private Crownwood.Magic.Menus.MenuCommand mnuFile;
		private Crownwood.Magic.Menus.MenuCommand mnuEdit;
		private Crownwood.Magic.Menus.MenuCommand mnuEditCut;
		private Crownwood.Magic.Menus.MenuCommand mnuEditCopy;
		private Crownwood.Magic.Menus.MenuCommand mnuEditPaste;
		private Crownwood.Magic.Menus.MenuCommand mnuEditDelete;
		private Crownwood.Magic.Menus.MenuCommand mnuHelp;
		private Crownwood.Magic.Menus.MenuCommand mnuHelpContents;
		private Crownwood.Magic.Menus.MenuCommand mnuHelpSearch;
		private Crownwood.Magic.Menus.MenuCommand mnuHelpSep;
		private Crownwood.Magic.Menus.MenuCommand mnuHelpScriptReference;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button cmdDownload;
		private Crownwood.Magic.Menus.MenuCommand mnuHelpDiscussion;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion
		#region Event Defining

		/// <summary>
		/// Raised at the end of SaveScripts, after the working list has been copied onto the owner.
		/// </summary>
		public event System.EventHandler Saved;
		#endregion
		/// <summary>
		/// True while txtSrc has focus, so the hint label is not shown again when the mouse leaves
		/// a focused box.
		/// </summary>
		private bool bSrcEnter = false;
		/// <summary>
		/// While true, the change and selection handlers return early, so code can fill controls
		/// without marking the form dirty or flushing a script.
		/// </summary>
		private bool bResetting = false;
		/// <summary>
		/// The working copy; it is null until OwnerPlop is set, and edits reach the owner's list
		/// only through SaveScripts.
		/// </summary>
		private PlopScriptList sL = null;
		private Plop pOwnerPlop = null;
		private bool bDirty = false;
		/// <summary>
		/// The list item text, which may be bracketed, whose script is shown in the controls; the
		/// next flush writes the controls into this script.
		/// </summary>
		private object prevSelected = null;
		#region Methods

		public ScriptEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Wired here rather than in InitializeComponent; the handler sets Dirty and keeps the
			// selected item's brackets in step with the editor.
			Editor.TextChanged += new EventHandler(Editor_TextChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScriptEditor));
            this.LeftPanel = new System.Windows.Forms.Panel();
            this.ItemList = new System.Windows.Forms.ListBox();
            this.LeftButtonPanel = new System.Windows.Forms.Panel();
            this.cmdRemove = new System.Windows.Forms.Button();
            this.cmdAddCustom = new System.Windows.Forms.Button();
            this.TopPanel = new System.Windows.Forms.Panel();
            this.lblExtResInfo = new System.Windows.Forms.Label();
            this.cmdBrowse = new System.Windows.Forms.Button();
            this.txtSrc = new System.Windows.Forms.TextBox();
            this.lblSrc = new System.Windows.Forms.Label();
            this.cboType = new System.Windows.Forms.ComboBox();
            this.lblType = new System.Windows.Forms.Label();
            this.RightButtonPanel = new System.Windows.Forms.Panel();
            this.cmdDownload = new System.Windows.Forms.Button();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.Editor = new Galvirel.CodeBox.Editor();
            this.EditorFormMenu = new Crownwood.Magic.Menus.MenuControl();
            this.mnuFile = new Crownwood.Magic.Menus.MenuCommand();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mnuFileImport = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuFileExport = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuFileSep = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuFileExit = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuEdit = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuEditCut = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuEditCopy = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuEditPaste = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuEditDelete = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuHelp = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuHelpContents = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuHelpSearch = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuHelpSep = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuHelpScriptReference = new Crownwood.Magic.Menus.MenuCommand();
            this.mnuHelpDiscussion = new Crownwood.Magic.Menus.MenuCommand();
            this.FormNamePanel = new System.Windows.Forms.Panel();
            this.lblFormName = new System.Windows.Forms.Label();
            this.LeftPanel.SuspendLayout();
            this.LeftButtonPanel.SuspendLayout();
            this.TopPanel.SuspendLayout();
            this.RightButtonPanel.SuspendLayout();
            this.FormNamePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // LeftPanel
            // 
            this.LeftPanel.Controls.Add(this.ItemList);
            this.LeftPanel.Controls.Add(this.LeftButtonPanel);
            this.LeftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.LeftPanel.Location = new System.Drawing.Point(0, 56);
            this.LeftPanel.Name = "LeftPanel";
            this.LeftPanel.Size = new System.Drawing.Size(176, 342);
            this.LeftPanel.TabIndex = 0;
            // 
            // ItemList
            // 
            this.ItemList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItemList.IntegralHeight = false;
            this.ItemList.Location = new System.Drawing.Point(0, 0);
            this.ItemList.Name = "ItemList";
            this.ItemList.Size = new System.Drawing.Size(176, 302);
            this.ItemList.TabIndex = 0;
            this.ItemList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ItemList_KeyDown);
            this.ItemList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ItemList_MouseUp);
            this.ItemList.SelectedIndexChanged += new System.EventHandler(this.ItemList_SelectedIndexChanged);
            // 
            // LeftButtonPanel
            // 
            this.LeftButtonPanel.Controls.Add(this.cmdRemove);
            this.LeftButtonPanel.Controls.Add(this.cmdAddCustom);
            this.LeftButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.LeftButtonPanel.Location = new System.Drawing.Point(0, 302);
            this.LeftButtonPanel.Name = "LeftButtonPanel";
            this.LeftButtonPanel.Size = new System.Drawing.Size(176, 40);
            this.LeftButtonPanel.TabIndex = 1;
            // 
            // cmdRemove
            // 
            this.cmdRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdRemove.Location = new System.Drawing.Point(96, 8);
            this.cmdRemove.Name = "cmdRemove";
            this.cmdRemove.Size = new System.Drawing.Size(72, 24);
            this.cmdRemove.TabIndex = 1;
            this.cmdRemove.Text = "Remove";
            this.cmdRemove.Click += new System.EventHandler(this.cmdRemove_Click);
            this.cmdRemove.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmdRemove_KeyDown);
            // 
            // cmdAddCustom
            // 
            this.cmdAddCustom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdAddCustom.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdAddCustom.Location = new System.Drawing.Point(8, 8);
            this.cmdAddCustom.Name = "cmdAddCustom";
            this.cmdAddCustom.Size = new System.Drawing.Size(80, 24);
            this.cmdAddCustom.TabIndex = 0;
            this.cmdAddCustom.Text = "Add Custom";
            this.cmdAddCustom.Click += new System.EventHandler(this.cmdAddCustom_Click);
            this.cmdAddCustom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmdAddCustom_KeyDown);
            // 
            // TopPanel
            // 
            this.TopPanel.Controls.Add(this.lblExtResInfo);
            this.TopPanel.Controls.Add(this.cmdBrowse);
            this.TopPanel.Controls.Add(this.txtSrc);
            this.TopPanel.Controls.Add(this.lblSrc);
            this.TopPanel.Controls.Add(this.cboType);
            this.TopPanel.Controls.Add(this.lblType);
            this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanel.Location = new System.Drawing.Point(180, 56);
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Size = new System.Drawing.Size(444, 56);
            this.TopPanel.TabIndex = 1;
            // 
            // lblExtResInfo
            // 
            this.lblExtResInfo.BackColor = System.Drawing.SystemColors.Window;
            this.lblExtResInfo.ForeColor = System.Drawing.SystemColors.Control;
            this.lblExtResInfo.Location = new System.Drawing.Point(112, 32);
            this.lblExtResInfo.Name = "lblExtResInfo";
            this.lblExtResInfo.Size = new System.Drawing.Size(296, 14);
            this.lblExtResInfo.TabIndex = 5;
            this.lblExtResInfo.Text = "Optional; loads data as src=\"...\".";
            this.lblExtResInfo.MouseEnter += new System.EventHandler(this.lblExtResInfo_MouseEnter);
            // 
            // cmdBrowse
            // 
            this.cmdBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmdBrowse.Location = new System.Drawing.Point(416, 28);
            this.cmdBrowse.Name = "cmdBrowse";
            this.cmdBrowse.Size = new System.Drawing.Size(24, 24);
            this.cmdBrowse.TabIndex = 4;
            this.cmdBrowse.Text = "...";
            this.cmdBrowse.Click += new System.EventHandler(this.cmdBrowse_Click);
            // 
            // txtSrc
            // 
            this.txtSrc.Location = new System.Drawing.Point(104, 28);
            this.txtSrc.Name = "txtSrc";
            this.txtSrc.Size = new System.Drawing.Size(312, 21);
            this.txtSrc.TabIndex = 3;
            this.txtSrc.Text = "";
            this.txtSrc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSrc_KeyDown);
            this.txtSrc.TextChanged += new System.EventHandler(this.txtSrc_TextChanged);
            this.txtSrc.MouseEnter += new System.EventHandler(this.txtSrc_MouseEnter);
            this.txtSrc.Leave += new System.EventHandler(this.txtSrc_Leave);
            this.txtSrc.MouseLeave += new System.EventHandler(this.txtSrc_MouseLeave);
            this.txtSrc.Enter += new System.EventHandler(this.txtSrc_Enter);
            // 
            // lblSrc
            // 
            this.lblSrc.Location = new System.Drawing.Point(8, 32);
            this.lblSrc.Name = "lblSrc";
            this.lblSrc.Size = new System.Drawing.Size(104, 16);
            this.lblSrc.TabIndex = 2;
            this.lblSrc.Text = "External Resource:";
            // 
            // cboType
            // 
            this.cboType.Location = new System.Drawing.Point(104, 4);
            this.cboType.Name = "cboType";
            this.cboType.Size = new System.Drawing.Size(200, 21);
            this.cboType.TabIndex = 1;
            this.cboType.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboType_KeyDown);
            this.cboType.TextChanged += new System.EventHandler(this.cboType_TextChanged);
            this.cboType.SelectedIndexChanged += new System.EventHandler(this.cboType_SelectedIndexChanged);
            // 
            // lblType
            // 
            this.lblType.Location = new System.Drawing.Point(8, 8);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(88, 16);
            this.lblType.TabIndex = 0;
            this.lblType.Text = "Script Type:";
            // 
            // RightButtonPanel
            // 
            this.RightButtonPanel.Controls.Add(this.cmdDownload);
            this.RightButtonPanel.Controls.Add(this.cmdSave);
            this.RightButtonPanel.Controls.Add(this.cmdCancel);
            this.RightButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.RightButtonPanel.Location = new System.Drawing.Point(180, 358);
            this.RightButtonPanel.Name = "RightButtonPanel";
            this.RightButtonPanel.Size = new System.Drawing.Size(444, 40);
            this.RightButtonPanel.TabIndex = 2;
            // 
            // cmdDownload
            // 
            this.cmdDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdDownload.Enabled = false;
            this.cmdDownload.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdDownload.Location = new System.Drawing.Point(224, 8);
            this.cmdDownload.Name = "cmdDownload";
            this.cmdDownload.Size = new System.Drawing.Size(64, 24);
            this.cmdDownload.TabIndex = 2;
            this.cmdDownload.Text = "Download";
            this.cmdDownload.Click += new System.EventHandler(this.cmdDownload_Click);
            // 
            // cmdSave
            // 
            this.cmdSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdSave.Location = new System.Drawing.Point(296, 8);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(64, 24);
            this.cmdSave.TabIndex = 1;
            this.cmdSave.Text = "Save";
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.cmdSave.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmdSave_KeyDown);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdCancel.Location = new System.Drawing.Point(368, 8);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(64, 24);
            this.cmdCancel.TabIndex = 0;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.cmdCancel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmdCancel_KeyDown);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitter1.Location = new System.Drawing.Point(176, 56);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 342);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // Editor
            // 
            this.Editor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Editor.EditorBackColor = System.Drawing.SystemColors.Window;
            this.Editor.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Editor.LineNumberBackColor = System.Drawing.SystemColors.Control;
            this.Editor.LineNumberForeColor = System.Drawing.SystemColors.ControlText;
            this.Editor.Lines = new string[0];
            this.Editor.Location = new System.Drawing.Point(180, 112);
            this.Editor.Name = "Editor";
            this.Editor.ReadOnly = false;
            this.Editor.SelectedText = "";
            this.Editor.SelectionColor = System.Drawing.Color.Empty;
            this.Editor.SelectionLength = 0;
            this.Editor.SelectionStart = 0;
            this.Editor.ShowLineNumbers = true;
            this.Editor.Size = new System.Drawing.Size(444, 246);
            this.Editor.TabIndex = 4;
            this.Editor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Editor_MouseUp);
            this.Editor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Editor_KeyDown);
            // 
            // EditorFormMenu
            // 
            this.EditorFormMenu.AnimateStyle = Crownwood.Magic.Menus.Animation.System;
            this.EditorFormMenu.AnimateTime = 100;
            this.EditorFormMenu.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.EditorFormMenu.Direction = Crownwood.Magic.Common.Direction.Horizontal;
            this.EditorFormMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.EditorFormMenu.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.EditorFormMenu.HighlightTextColor = System.Drawing.SystemColors.MenuText;
            this.EditorFormMenu.Location = new System.Drawing.Point(0, 0);
            this.EditorFormMenu.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
                                                                                   this.mnuFile,
                                                                                   this.mnuEdit,
                                                                                   this.mnuHelp});
            this.EditorFormMenu.Name = "EditorFormMenu";
            this.EditorFormMenu.Size = new System.Drawing.Size(624, 25);
            this.EditorFormMenu.Style = Crownwood.Magic.Common.VisualStyle.IDE;
            this.EditorFormMenu.TabIndex = 5;
            this.EditorFormMenu.TabStop = false;
            // 
            // mnuFile
            // 
            this.mnuFile.Description = "File";
            this.mnuFile.ImageList = this.imageList1;
            this.mnuFile.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
                                                                             this.mnuFileImport,
                                                                             this.mnuFileExport,
                                                                             this.mnuFileSep,
                                                                             this.mnuFileExit});
            this.mnuFile.Text = "&File";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // mnuFileImport
            // 
            this.mnuFileImport.Description = "Import";
            this.mnuFileImport.ImageIndex = 8;
            this.mnuFileImport.ImageList = this.imageList1;
            this.mnuFileImport.Text = "&Import ...";
            this.mnuFileImport.Click += new System.EventHandler(this.mnuFileImport_Click);
            // 
            // mnuFileExport
            // 
            this.mnuFileExport.Description = "Export";
            this.mnuFileExport.ImageIndex = 7;
            this.mnuFileExport.ImageList = this.imageList1;
            this.mnuFileExport.Text = "&Export ...";
            this.mnuFileExport.Click += new System.EventHandler(this.mnuFileExport_Click);
            // 
            // mnuFileSep
            // 
            this.mnuFileSep.Description = "MenuItem";
            this.mnuFileSep.ImageList = this.imageList1;
            this.mnuFileSep.Text = "-";
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Description = "Exit";
            this.mnuFileExit.ImageIndex = 4;
            this.mnuFileExit.ImageList = this.imageList1;
            this.mnuFileExit.Text = "&Close";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Description = "Edit";
            this.mnuEdit.ImageList = this.imageList1;
            this.mnuEdit.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
                                                                             this.mnuEditCut,
                                                                             this.mnuEditCopy,
                                                                             this.mnuEditPaste,
                                                                             this.mnuEditDelete});
            this.mnuEdit.Text = "&Edit";
            // 
            // mnuEditCut
            // 
            this.mnuEditCut.Description = "Cut";
            this.mnuEditCut.ImageIndex = 1;
            this.mnuEditCut.ImageList = this.imageList1;
            this.mnuEditCut.Text = "Cu&t";
            this.mnuEditCut.Click += new System.EventHandler(this.mnuEditCut_Click);
            // 
            // mnuEditCopy
            // 
            this.mnuEditCopy.Description = "Copy";
            this.mnuEditCopy.ImageIndex = 2;
            this.mnuEditCopy.ImageList = this.imageList1;
            this.mnuEditCopy.Text = "&Copy";
            this.mnuEditCopy.Click += new System.EventHandler(this.mnuEditCopy_Click);
            // 
            // mnuEditPaste
            // 
            this.mnuEditPaste.Description = "Paste";
            this.mnuEditPaste.ImageIndex = 3;
            this.mnuEditPaste.ImageList = this.imageList1;
            this.mnuEditPaste.Text = "&Paste";
            this.mnuEditPaste.Click += new System.EventHandler(this.mnuEditPaste_Click);
            // 
            // mnuEditDelete
            // 
            this.mnuEditDelete.Description = "Delete";
            this.mnuEditDelete.ImageIndex = 0;
            this.mnuEditDelete.ImageList = this.imageList1;
            this.mnuEditDelete.Text = "&Delete";
            this.mnuEditDelete.Click += new System.EventHandler(this.mnuEditDelete_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.Description = "Help";
            this.mnuHelp.ImageList = this.imageList1;
            this.mnuHelp.MenuCommands.AddRange(new Crownwood.Magic.Menus.MenuCommand[] {
                                                                             this.mnuHelpContents,
                                                                             this.mnuHelpSearch,
                                                                             this.mnuHelpSep,
                                                                             this.mnuHelpScriptReference,
                                                                             this.mnuHelpDiscussion});
            this.mnuHelp.Text = "&Help";
            // 
            // mnuHelpContents
            // 
            this.mnuHelpContents.Description = "Contents";
            this.mnuHelpContents.ImageIndex = 5;
            this.mnuHelpContents.ImageList = this.imageList1;
            this.mnuHelpContents.Text = "&Contents";
            this.mnuHelpContents.Click += new System.EventHandler(this.mnuHelpContents_Click);
            // 
            // mnuHelpSearch
            // 
            this.mnuHelpSearch.Description = "Search for help on ...";
            this.mnuHelpSearch.ImageIndex = 6;
            this.mnuHelpSearch.ImageList = this.imageList1;
            this.mnuHelpSearch.Text = "&Search for help on ...";
            this.mnuHelpSearch.Click += new System.EventHandler(this.mnuHelpSearch_Click);
            // 
            // mnuHelpSep
            // 
            this.mnuHelpSep.Description = "MenuItem";
            this.mnuHelpSep.ImageList = this.imageList1;
            this.mnuHelpSep.Text = "-";
            // 
            // mnuHelpScriptReference
            // 
            this.mnuHelpScriptReference.Description = "Script Reference";
            this.mnuHelpScriptReference.ImageIndex = 6;
            this.mnuHelpScriptReference.ImageList = this.imageList1;
            this.mnuHelpScriptReference.Text = "Script Reference";
            this.mnuHelpScriptReference.Click += new System.EventHandler(this.mnuHelpScriptReference_Click);
            // 
            // mnuHelpDiscussion
            // 
            this.mnuHelpDiscussion.Description = "MenuItem";
            this.mnuHelpDiscussion.Image = ((System.Drawing.Image)(resources.GetObject("mnuHelpDiscussion.Image")));
            this.mnuHelpDiscussion.Text = "Discussion";
            this.mnuHelpDiscussion.Click += new System.EventHandler(this.mnuHelpDiscussion_Click);
            // 
            // FormNamePanel
            // 
            this.FormNamePanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.FormNamePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FormNamePanel.Controls.Add(this.lblFormName);
            this.FormNamePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.FormNamePanel.DockPadding.Bottom = 2;
            this.FormNamePanel.DockPadding.Left = 8;
            this.FormNamePanel.DockPadding.Right = 2;
            this.FormNamePanel.DockPadding.Top = 2;
            this.FormNamePanel.Location = new System.Drawing.Point(0, 25);
            this.FormNamePanel.Name = "FormNamePanel";
            this.FormNamePanel.Size = new System.Drawing.Size(624, 31);
            this.FormNamePanel.TabIndex = 6;
            // 
            // lblFormName
            // 
            this.lblFormName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFormName.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblFormName.ForeColor = System.Drawing.SystemColors.Control;
            this.lblFormName.Location = new System.Drawing.Point(8, 2);
            this.lblFormName.Name = "lblFormName";
            this.lblFormName.Size = new System.Drawing.Size(612, 25);
            this.lblFormName.TabIndex = 0;
            this.lblFormName.Text = "Script Editor";
            this.lblFormName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ScriptEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(624, 398);
            this.Controls.Add(this.Editor);
            this.Controls.Add(this.TopPanel);
            this.Controls.Add(this.RightButtonPanel);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.LeftPanel);
            this.Controls.Add(this.FormNamePanel);
            this.Controls.Add(this.EditorFormMenu);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ScriptEditor";
            this.Text = "Script Editor";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ScriptEditor_Closing);
            this.Activated += new System.EventHandler(this.ScriptEditor_Activated);
            this.Deactivate += new System.EventHandler(this.ScriptEditor_Deactivate);
            this.LeftPanel.ResumeLayout(false);
            this.LeftButtonPanel.ResumeLayout(false);
            this.TopPanel.ResumeLayout(false);
            this.RightButtonPanel.ResumeLayout(false);
            this.FormNamePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		/// <summary>
		/// lblExtResInfo is added to TopPanel before txtSrc and lies over it, so hiding the label
		/// on hover uncovers the text box.
		/// </summary>
		private void lblExtResInfo_MouseEnter(object sender, System.EventArgs e)
		{
			lblExtResInfo.Visible = false;
		}

		/// <summary>
		/// The hint returns only when the box is empty and not focused.
		/// </summary>
		private void txtSrc_MouseLeave(object sender, System.EventArgs e)
		{
			if (txtSrc.Text.Length == 0 && !bSrcEnter)
				lblExtResInfo.Visible = true;
		}

		private void txtSrc_MouseEnter(object sender, System.EventArgs e)
		{
			lblExtResInfo.Visible = false;
		}

		private void txtSrc_Enter(object sender, System.EventArgs e)
		{
			lblExtResInfo.Visible = false;
			bSrcEnter = true;
		}

		/// <summary>
		/// Leaving the box loads the external resource, if one is named, into the editor through
		/// CheckSrc.
		/// </summary>
		private void txtSrc_Leave(object sender, System.EventArgs e)
		{
			bSrcEnter = false;
			if (txtSrc.Text.Length == 0)
				lblExtResInfo.Visible = true;
			CheckSrc();
		}

		/// <summary>
		/// The dialog opens with the current source; on accept the new URL replaces the text, which
		/// sets Dirty through txtSrc_TextChanged, and is selected for overtyping.
		/// </summary>
		private void cmdBrowse_Click(object sender, System.EventArgs e)
		{
			UrlDialog urlDialog = new UrlDialog();

			urlDialog.Url = txtSrc.Text;
			urlDialog.ShowDialog(this);
			if (!urlDialog.Cancel)
			{
				txtSrc.Text = urlDialog.Url;
				txtSrc.Focus();
				txtSrc.SelectionStart = 0;
				txtSrc.SelectionLength = txtSrc.Text.Length;
				lblExtResInfo.Visible = false;
			}
		}

		private void ScriptEditor_Load(object sender, System.EventArgs e)
		{
			Editor.Text = "hello\r\nthere";
		}

		private void ScriptEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void Editor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void cboType_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void txtSrc_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void ItemList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void cmdAddCustom_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void cmdRemove_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void cmdPreview_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void cmdSave_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		private void cmdCancel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
		}

		/// <summary>
		/// Every Escape handler and the Cancel button come here; Close raises Closing, which asks
		/// about saving when Dirty.
		/// </summary>
		private void Cancel_Click()
		{
			Close();
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Cancel_Click();
		}

		/// <summary>
		/// The clears run under bResetting so they do not set Dirty; sL is not reset here and is
		/// replaced by the OwnerPlop setter.
		/// </summary>
		public void ClearAll()
		{
			bResetting = true;
				pOwnerPlop = null;
				ItemList.Items.Clear();
			cboType.Text = "";
			txtSrc.Text = "";
				Editor.Text = "";
				Dirty = false;
				prevSelected = null;
			bResetting = false;
		}

		/// <summary>
		/// The working copy, not the owner's list; it is null before OwnerPlop is set.
		/// </summary>
		public PlopScriptList Scripts
		{
			get { return sL; }
		}

		public Plop OwnerPlop
		{
			get
			{
				return pOwnerPlop;
			}
			// The value must not be null, since it is dereferenced at once. After the set no item
			// is selected, so the editor stays empty until the user picks a script.
			set
			{
				ClearAll();
				bResetting = true;
					pOwnerPlop = value;
					string[] slangs = pOwnerPlop.SupportedScriptLanguages;
					cboType.Items.Clear();
					for (int c = 0; c < slangs.Length; c++)
						cboType.Items.Add(slangs.GetValue(c));

					// Runs under bResetting, so picking the first language does not set Dirty.
					if (cboType.Items.Count > 0)
						cboType.SelectedIndex = 0;

					PlopScriptList oSL = pOwnerPlop.Scripts;

					// Building the copy on a detached XML node keeps editor changes away from the
					// owner until SaveScripts.
					XmlDocument xdoc = new XmlDocument();
					xdoc.LoadXml("<scripts />");
					XmlNode scriptsNode = xdoc.SelectSingleNode("/scripts");
				
					sL = new PlopScriptList(scriptsNode);
					for (int c = 0; c < oSL.Count; c++)
					{
						Script script = sL.Create(oSL[c].Id);
					
						script.Id = oSL[c].Id;
						script.Language = oSL[c].Language;
						script.Locked = oSL[c].Locked;
						script.Remote = oSL[c].Remote;
						script.ResetScriptControl = oSL[c].ResetScriptControl;
						script.Value = oSL[c].Value;
						script.SourceFile = oSL[c].SourceFile;
					}

				// Items are added in sL order, and RemoveSelected and CheckBrackets depend on item
				// c matching sL[c]. Only an empty Value brackets an id here; SourceFile is not
				// checked.
				for (int c = 0; c < sL.Count; c++)
				{
					if (sL[c].Value == "")
						ItemList.Items.Add("[" + sL[c].Id + "]");
					else
						ItemList.Items.Add(sL[c].Id);
				}

				// Add Custom is enabled only when the owner's SupportList allows custom scripts.
				cmdAddCustom.Enabled = OwnerPlop.SupportList["CustomScripts"];

				UpdateWindowTitle();

				bResetting = false;
			}		
		}

		/// <summary>
		/// Each name longer than 15 characters becomes its first 12 plus "...": a 20-character blog
		/// name shows as 15 characters, while a 15-character name is kept whole. The window caption
		/// changes only while a script is selected.
		/// </summary>
		private void UpdateWindowTitle()
		{
			if (OwnerPlop == null)
				return;

			string localBlogName = OwnerPlop.OwnerBlog.Name;
			if (localBlogName.Length > 15)
				localBlogName = localBlogName.Substring(0, 12) + "...";

			string localPlopName = OwnerPlop.Name;
			if (localPlopName.Length > 15)
				localPlopName = localPlopName.Substring(0, 12) + "...";

			lblFormName.Text = localBlogName + " : " + localPlopName + " : Scripts";

			if (CurrentScript != null)
				Text = CurrentScript.Id + " Script";
		}

		/// <summary>
		/// The setter also turns the Save button on or off, so the button always matches the flag.
		/// </summary>
		public bool Dirty
		{
			set
			{
				bDirty = value;
				cmdSave.Enabled = value;
			}
			get
			{
				return bDirty;
			}
		}

		/// <summary>
		/// With a selection, any user edit sets Dirty and updates the item's brackets: when both
		/// the editor and the source box are empty, "onload" becomes "[onload]", otherwise
		/// "[onload]" becomes "onload". The text is not written into sL here; that waits for the
		/// next flush.
		/// </summary>
		private void Editor_TextChanged(object sender, System.EventArgs e)
		{
			if (bResetting == false)
			{
				if (ItemList.SelectedItem != null)
				{
					Dirty = true;
					string itemNameString = ItemList.SelectedItem.ToString();
					if (Editor.TextLength == 0 && txtSrc.TextLength == 0)
					{
						if (!(itemNameString.Substring(0, 1) == "[" && itemNameString.Substring(itemNameString.Length - 1, 1) == "]"))
						{
							// The item is replaced by inserting the new text and removing the old
							// one at index+1, then reselecting index; bResetting keeps that
							// reselection from flushing and reloading. prevSelected still holds
							// the old text, and the flush strips brackets, so the id still
							// matches.
							bResetting = true;
								string newItemNameString = "[" + itemNameString + "]";
								int index = ItemList.SelectedIndex;
								ItemList.Items.Insert(index, newItemNameString);
								ItemList.Items.RemoveAt(index + 1);
								ItemList.SelectedIndex = index;
							bResetting = false;
						}
					}
					else
					{
						if (itemNameString.Substring(0, 1) == "[" && itemNameString.Substring(itemNameString.Length - 1, 1) == "]")
						{
							bResetting = true;
								string newItemNameString = itemNameString.Substring(1, itemNameString.Length - 2);
								int index = ItemList.SelectedIndex;
								ItemList.Items.Insert(index, newItemNameString);
								ItemList.Items.RemoveAt(index + 1);
								ItemList.SelectedIndex = index;
							bResetting = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Strips any brackets from the selected item's text and looks the id up in sL; returns
		/// null when nothing is selected.
		/// </summary>
		public Script CurrentScript
		{
			get
			{
				if (ItemList.SelectedItem == null)
					return null;
				string scriptId = ItemList.SelectedItem.ToString();
				if (scriptId.Substring(0, 1) == "[" && scriptId.Substring(scriptId.Length - 1, 1) == "]")
					scriptId = scriptId.Substring(1, scriptId.Length - 2);
				return sL[scriptId];
			}
			// An id already listed is selected, which flushes and loads through
			// ItemList_SelectedIndexChanged. Any other script is added to sL and appended as an
			// item, bracketed only when both Value and SourceFile are empty, then selected.
			set
			{
				for (int c = 0; c < ItemList.Items.Count; c++)
				{
					string scriptId = ItemList.Items[c].ToString();
					if (scriptId.Substring(0, 1) == "[" && scriptId.Substring(scriptId.Length - 1, 1) == "]")
						scriptId = scriptId.Substring(1, scriptId.Length - 2);
					if (value.Id == scriptId)
					{
						ItemList.SetSelected(c, true);
						Activate();
						return;
					}
				}

				// script doesn't exist so create it
				sL.Add(value);
					ItemList.Items.Add((value.Value == "" && value.SourceFile == "") ? "[" + value.Id + "]" : value.Id);
					ItemList.SelectedIndex = ItemList.Items.Count - 1;
				
				if (value.Value == "" && value.SourceFile == "")
					ItemList.SelectedItem = "[" + value.Id + "]";
			}
		}

		/// <summary>
		/// Save, export-all and closing also call this directly with null arguments; the selection
		/// is then unchanged, so it flushes the current script and reloads that same script.
		/// </summary>
		private void ItemList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (bResetting == false)
			{
				if (sL == null)
					return;

				bResetting = true;

					{ // save control contents to plop object
						string prevId;

						if (prevSelected != null)
						{
							prevId = prevSelected.ToString();
							if (prevId.Substring(0, 1) == "[" && 
								prevId.Substring(prevId.Length - 1, 1) == "]")
								prevId = prevId.Substring(1, prevId.Length - 2);

							// The null check skips a previous item whose script has since been
							// removed from sL.
							if (sL[prevId] != null)
							{
								sL[prevId].Value = Editor.Text;
								sL[prevId].Language = cboType.Text;
								sL[prevId].SourceFile = txtSrc.Text;
							}


						}
					}

					{ // pull plop information into controls
						// Locked scripts cannot be removed and only Remote scripts can be
						// downloaded. When a source is set, CheckSrc replaces the editor text with
						// the fetched contents, and the next flush stores that text in Value.
						Script cs = CurrentScript;
						
						if (cs != null)
						{
							cboType.Text = cs.Language;
							Editor.ReadOnly = false;
							Editor.Text = cs.Value;
							cmdRemove.Enabled = !cs.Locked;
							cmdDownload.Enabled = cs.Remote;
							prevSelected = ItemList.SelectedItem;

							txtSrc.Text	= cs.SourceFile;

							CheckSrc();
						}
					}

				bResetting = false;

				UpdateWindowTitle();
			}
		}

		/// <summary>
		/// A non-blank source makes the editor read-only and fills it from Util.StringFromURL; if
		/// the fetch throws, the error is shown and the editor keeps its current text, because
		/// fileContents starts as Editor.Text. A blank source unlocks and clears the editor only if
		/// it was read-only, so typed code without a source is kept.
		/// </summary>
		private void CheckSrc()
		{
			if (txtSrc.Text.Trim() != "")
			{
				Editor.ReadOnly		= true;
				string fileContents	= Editor.Text;
				try
				{
					fileContents = Util.StringFromURL(txtSrc.Text);
				}
				catch (Exception err)
				{
					MessageBox.Show(this, err.Message, "Error");
				}
				Editor.Text			= fileContents;
			}
			else
			{
				if (Editor.ReadOnly)
				{
					Editor.ReadOnly		= false;
					Editor.Text			= "";
				}
			}
		}
		
		private void SaveScripts()
		{
			if (OwnerPlop == null || this.sL == null)
				return;

			// Scripts removed in the editor are removed from the owner as well.
			for (int i=OwnerPlop.Scripts.Count-1; i>=0; i--)
				if (this.sL[OwnerPlop.Scripts[i].Id] == null)
					OwnerPlop.Scripts.RemoveAt(i);

			// Ids are the matching key: missing ones are created on the owner, then six fields are
			// copied one by one.
			for (int i=0; i<this.sL.Count; i++)
			{
				if (OwnerPlop.Scripts[this.sL[i].Id] == null)
					OwnerPlop.Scripts.Create(this.sL[i].Id);		

				OwnerPlop.Scripts[this.sL[i].Id].Language				= this.sL[i].Language;
				OwnerPlop.Scripts[this.sL[i].Id].Locked				= this.sL[i].Locked;
				OwnerPlop.Scripts[this.sL[i].Id].ResetScriptControl	= this.sL[i].ResetScriptControl;
				OwnerPlop.Scripts[this.sL[i].Id].Remote				= this.sL[i].Remote;
				OwnerPlop.Scripts[this.sL[i].Id].Value					= this.sL[i].Value;
				OwnerPlop.Scripts[this.sL[i].Id].SourceFile				= this.sL[i].SourceFile;

				// A failed remote push is shown and rethrown, so Dirty stays set, Saved is not
				// raised, and scripts earlier in the loop have already been copied.
				try
				{
					if (this.sL[i].Remote)
						OwnerPlop.SetRemoteScript(OwnerPlop.Scripts[this.sL[i].Id]);
				}
				catch (Exception e)
				{
					MessageBox.Show(this, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					throw e;
				}
			}

			Dirty = false;
			OwnerPlop.OwnerBlog.Dirty = true;

			if (Saved != null)
				Saved(this, new System.EventArgs());
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			// The flush must come first, or edits made since the last selection change would not
			// be in sL when it is copied.
			ItemList_SelectedIndexChanged(null, null);
			SaveScripts();
		}

		/// <summary>
		/// This handler and the two that follow set Dirty only for user edits; values set while
		/// bResetting is held are ignored.
		/// </summary>
		private void cboType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (bResetting == false)
			{
				bResetting = true;
					Dirty = true;
				bResetting = false;
			}
		}

		private void cboType_TextChanged(object sender, System.EventArgs e)
		{
			if (bResetting == false)
			{
				bResetting = true;
					Dirty = true;
				bResetting = false;
			}
		}

		private void txtSrc_TextChanged(object sender, System.EventArgs e)
		{
			if (bResetting == false)
			{
				bResetting = true;
					Dirty = true;
				bResetting = false;
			}
		}

		/// <summary>
		/// Prompts user for new script name, creates new Script with specified name and returns it.
		/// </summary>
		/// <returns></returns>
		public Script AddCustomScript()
		{
			if (OwnerPlop == null || sL == null)
				return null;

			// Returns null on a cancelled dialog, a blank name, an id already present (exact,
			// case-sensitive compare), a leading digit or any character outside letters, digits
			// and underscore: "2go" fails at its first character and "my-script" fails at "-".
			InputBox ib		= new InputBox();
			ib.Caption		= "Enter Script Name";
			ib.Message		= "Enter the name of the new script. It should not contain any spaces or special characters, and cannot be a name already in the collection.";
			if (ib.ShowDialog() == DialogResult.Cancel)
				return null;

			string newName = ib.Value;
			if (newName.Trim() == "")
				return null;

			for (int i=0; i<sL.Count; i++)
			{
				if (sL[i].Id == newName)
				{
					MessageBox.Show(this, "Id already exists!", "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return null;
				}
			}

			for (int i=0; i<newName.Length; i++)
			{
				if (i == 0)
				{
					try 
					{
						// int.Parse succeeds only if the first character is a digit; the exception
						// it throws for any other character is the path that lets the name
						// through.
						int result = int.Parse(newName.Substring(i,1));
						MessageBox.Show(this, "Id cannot start with a number.", "Error",
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return null;
					}
					catch
					{
						// success
					}								
				}

				if ("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ01234567890_".IndexOf(newName.Substring(i,1)) == -1)
				{
					MessageBox.Show(this, "Invalid character: " + newName.Substring(i,1), "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return null;
				}
			}

			Script script = sL.Create(newName);
			// A new script has an empty value, so its item starts bracketed; selecting it flushes
			// the previous script and loads the new one.
			ItemList.Items.Add("[" + script.Id + "]");
			ItemList.SelectedIndex = ItemList.Items.Count - 1;
			return script;
		}

		private void cmdAddCustom_Click(object sender, System.EventArgs e)
		{
			AddCustomScript();
		}

		private void cmdRemove_Click(object sender, System.EventArgs e)
		{
			RemoveSelected();
		}

		/// <summary>
		/// Removes the currently selected item and its associated Script from the collection. If
		/// no script is selected, does nothing. Can only remove scripts that are not locked, or
		/// in other words, are not part of the mandatory core.
		/// </summary>
		public void RemoveSelected()
		{
			if (ItemList.SelectedIndex > -1 && CurrentScript != null)
			{
				int index = ItemList.SelectedIndex;

				// Indexing sL by the list index depends on items and scripts sharing one order.
				if (sL[index].Locked)
					return;

				// The selection moves to a neighbour before removal, so the doomed script is
				// flushed and the neighbour loaded. With three items, removing index 2 first
				// selects index 1; removing the only item clears the selection.
				if (index < ItemList.Items.Count - 1)
					ItemList.SelectedIndex = index + 1;
				else if (index > 0)
					ItemList.SelectedIndex = index - 1;
				else
					ItemList.SelectedIndex = -1;

				// Both removals happen under bResetting, so deleting the selected item does not
				// trigger another flush or load.
				bResetting = true;
					ItemList.Items.RemoveAt(index);
					sL.RemoveAt(index);
				bResetting = false;
				// The removal reaches the owner on the next save.
				Dirty = true;
			}
		}

		private void cmdDownload_Click(object sender, System.EventArgs e)
		{
			// DownloadSelected has already shown the error it rethrows.
			try
			{
				DownloadSelected();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The remote copy's value and language go into the controls, which sets Dirty; they reach
		/// sL on the next flush. With no selection CurrentScript is null, and the resulting
		/// exception goes through the same show-and-rethrow path.
		/// </summary>
		public void DownloadSelected()
		{
			try 
			{
				Script	scr		= OwnerPlop.GetRemoteScript(CurrentScript.Id);
				Editor.Text		= scr.Value;
				cboType.Text	= scr.Language;
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				throw e;
			}
		}
		#endregion

		private void mnuFileImport_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog fd	= new OpenFileDialog();
			fd.Multiselect		= true;
			fd.Filter			= "Script file (*.vbs, *.js)|*.vbs;*.js|Script Collection file (*.scripts)|*.scripts|Blog file (*.blog)|*.blog|Plop file (*.plop)|*.plop|All files (*.*)|*.*";

			if (fd.ShowDialog(this) == DialogResult.Cancel)
				return;

			if (fd.FileName == "")
				return;

			if (!System.IO.File.Exists(fd.FileName))
			{
				MessageBox.Show(this, "File doesn't exist: " + fd.FileName, "File not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Any exception stops the remaining files and shows a single error.
			try 
			{
				for (int c=0; c<fd.FileNames.Length; c++)
				{
					string fn = ((string)fd.FileNames.GetValue(c));
					string ext = "";

					// The extension keeps its dot and the switch is case-sensitive, so
					// "C:\s\event_load.vbs" yields ".vbs" and goes to ImportFile, with fnAsId true
					// when more than one file was picked.
					if (fn.LastIndexOf(".") > -1)
						ext = fn.Substring(fn.LastIndexOf("."));
					switch (ext)
					{
						case ".blog":
						{					
							XmlDocument fileContents = new XmlDocument();
							fileContents.Load(fn);

							SetScriptsFromBlogNode(fileContents.SelectSingleNode("/blog"));
							break;
						}
						case ".plop":
						{					
							XmlDocument fileContents = new XmlDocument();
							fileContents.Load(fn);

							SetScriptsFromPlopNode(fileContents.SelectSingleNode("/plop"));
							break;
						}
						case ".scripts":
						{
							XmlDocument fileContents = new XmlDocument();
							fileContents.Load(fn);

							SetScriptsFromScriptsNode(fileContents.SelectSingleNode("/scripts"));
							break;
						}
						default:
						{
							ImportFile(fn, fd.FileNames.Length > 1);
							break;
						}
					}
				}
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Imports the specified .vbs or .js file into the editor. fnAsId specifies whether the file name should
		/// be interpreted as a script Id as in event_&lt;type&gt;.&lt;ext&gt;. If it is true, it sets the currently selected script
		/// to the name before the first period. If it is false it sets the text of the editor to the contents of the file.
		/// </summary>
		/// <param name="fn">Fully qualified path to file to import.</param>
		public void ImportFile(string fn, bool fnAsId)
		{
			System.IO.StreamReader sr		= new System.IO.StreamReader(fn);			
			string fileContents				= sr.ReadToEnd();
			sr.Close();
			if (fnAsId == false)
				Editor.Text					= fileContents;
			else
			{
				// Takes the name after the last backslash and cuts it at the first period:
				// "C:\s\event_onload.v1.js" gives "event_onload".
				string fileName				= fn.Substring(fn.LastIndexOf("\\")+1, fn.Length-(fn.LastIndexOf("\\")+1));
				if (fileName.IndexOf(".") > -1)
					fileName				= fileName.Substring(0, fileName.IndexOf("."));
				// Setting CurrentScript selects the script, adding it first if it is new, which
				// flushes the previous script before the editor text is replaced and Dirty is set.
				if (sL[fileName] == null)
				{
					Script script = new Script();
					script.Id = fileName;
					CurrentScript = script;
				}
				else
					CurrentScript = sL[fileName];
				Editor.Text					= fileContents;
			}
		}

		public void SetScriptsFromBlogNode(XmlNode blogNode)
		{
			// The Blog object is built only to find its default plop id, whose plop element with a
			// matching plopId attribute is then imported.
			Blog blog				= new Blog(blogNode);
			XmlNode plopNode		= blogNode.SelectSingleNode(".//plop[@plopId=\"" + blog.DefaultPlop.Id + "\"]");
			SetScriptsFromPlopNode(plopNode);
		}

		public void SetScriptsFromPlopNode(XmlNode plopNode)
		{
			SetScriptsFromScriptsNode(plopNode.SelectSingleNode("scripts"));
		}

		public void SetScriptsFromScriptsNode(XmlNode scriptsNode)
		{
			// Ids not yet listed are appended to ItemList before AddOrUpdate merges each script
			// into sL; CheckBrackets then brackets or unbrackets items by index.
			PlopScriptList pSL			= new PlopScriptList(scriptsNode);
			for (int c=0; c<pSL.Count; c++)
			{
				if (sL[pSL[c].Id] == null) ItemList.Items.Add(pSL[c].Id);
				sL.AddOrUpdate(pSL[c]);
			}

			CheckBrackets();

			// If the selected script was among those imported, the editor shows the imported
			// value.
			if (CurrentScript != null && pSL[CurrentScript.Id] != null)
				Editor.Text				= pSL[CurrentScript.Id].Value;
		}

		/// <summary>
		/// An item is bracketed exactly when its script's Value is empty; unlike
		/// Editor_TextChanged, SourceFile is not considered. "[x]" with a value becomes "x".
		/// </summary>
		private void CheckBrackets()
		{
			for (int c=0; c<sL.Count; c++)
			{
				bool hasValue			= (sL[c].Value != "");
				string itemVal			= ItemList.Items[c].ToString();
				bool hasBrackets		= (itemVal.Substring(0, 1) == "[" && itemVal.Substring(itemVal.Length-1, 1) == "]"); 

				if (!hasValue && !hasBrackets)
					ItemList.Items[c]	= "[" + itemVal + "]";
				else if (hasValue)
				{
					if (hasBrackets)
						ItemList.Items[c]	= itemVal.Substring(1, itemVal.Length-2);
				}
			}
		}

		private void mnuFileExport_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog fd			= new SaveFileDialog();
			fd.Filter					= "Script file (*.vbs, *.js)|*.vbs;*.js|Multi script file [export all] (*.scripts)|*.scripts|All files (*.*)|*.*";
			fd.OverwritePrompt			= true;
			// The name reaches the type step below as typed; the dialog would add the filter's first extension, .vbs.
			fd.AddExtension				= false;

			if (fd.ShowDialog(this) == DialogResult.Cancel)
				return;

			if (fd.FileName == "")
				return;

			string fileName				= fd.FileName;
			string fileContents			= Editor.Text;

			switch (fd.FilterIndex)
			{
				case (1):
				{
					// With the script filter chosen and no .vbs or .js ending, the extension
					// follows the script type: "myscript" with type "VBScript" becomes
					// "myscript.vbs", JScript and JavaScript get ".js", and any other type leaves
					// the name unchanged.
					if (fileName.Substring(fileName.Length-4).ToLower() != ".vbs" &&
						fileName.Substring(fileName.Length-3).ToLower() != ".js")
					{
						switch (cboType.Text.ToLower())
						{
							case "vbscript":
							{
								fileName	+= ".vbs";
								break;
							}
							case "jscript":
							case "javascript":
							{
								fileName	+= ".js";
								break;
							}
						}
					}
					break;
				}
				case (2):
				{
					if (!fileName.ToLower().EndsWith(".scripts"))
						fileName			+= ".scripts";
					// The editor is flushed into sL first, as cmdSave_Click does.
					ItemList_SelectedIndexChanged(null, null);
					fileContents			= sL.ToXmlDocument().OuterXml;
					break;
				}
			}

			// false overwrites an existing file; the dialog has already asked for confirmation.
			System.IO.StreamWriter sw		= new System.IO.StreamWriter(fileName, false);
			sw.Write(fileContents);
			sw.Flush();
			sw.Close();
		}

		private void mnuFileExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void mnuEditCut_Click(object sender, System.EventArgs e)
		{
			// The selection is read before it is cleared, so the clipboard gets the removed text.
			string selection				= Editor.SelectedText;
			Editor.SelectedText			= "";
			Clipboard.SetDataObject(selection);
		}

		private void mnuEditCopy_Click(object sender, System.EventArgs e)
		{
			Clipboard.SetDataObject(Editor.SelectedText);
		}

		private void mnuEditPaste_Click(object sender, System.EventArgs e)
		{
			// Only string data is pasted; other clipboard contents are ignored.
			object data					= Clipboard.GetDataObject().GetData(typeof(string));
			if (data != null)
				Editor.SelectedText		= data.ToString();
		}

		private void mnuEditDelete_Click(object sender, System.EventArgs e)
		{
			Editor.SelectedText			= "";
		}

		private void mnuHelpContents_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(this, "TODO: Help->Contents", "Not implemented", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void mnuHelpSearch_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(this, "TODO: Help->Search", "Not implemented", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void mnuHelpScriptReference_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(this, "TODO: Help->Reference", "Not implemented", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void ItemList_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Returns focus to the editor after an item is clicked.
			Editor.Focus();
		}

		private void ScriptEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (Dirty)
			{
				DialogResult res = MessageBox.Show(this, "Save changes to scripts?", "Save changes?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				// Cancel keeps the window open; Yes flushes and saves; No closes and drops the
				// working copy's changes.
				if (res == DialogResult.Cancel)
					e.Cancel	= true;
				else if (res == DialogResult.Yes)
				{ ItemList_SelectedIndexChanged(null, null); SaveScripts(); }
			}
		}

		private void ScriptEditor_Activated(object sender, System.EventArgs e)
		{
			if (App.fMainForm != null)
				App.fMainForm.CurrentStatus	= MainForm.StatusType.EditingScript;
		}

		private void ScriptEditor_Deactivate(object sender, System.EventArgs e)
		{
			// Reverts only if the status is still EditingScript, so a status set elsewhere is left
			// alone.
			if (App.fMainForm != null && App.fMainForm.CurrentStatus == MainForm.StatusType.EditingScript)
				App.fMainForm.RevertStatus();
		}

		private void mnuHelpDiscussion_Click(object sender, System.EventArgs e)
		{
			App.OpenNewsgroup("news://news.example/powerblog.scripting");
		}

		private void Editor_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The popup reuses the Edit menu's commands, so its clicks reach the same
				// handlers. The position is the sender's screen origin plus the click offset: an
				// origin at (300,200) and a click at (15,40) give (315,240).
				PopupMenu popup = new PopupMenu();
				MenuCommand com = mnuEdit;
				for (int i=0; i<com.MenuCommands.Count; i++)
					popup.MenuCommands.Add(com.MenuCommands[i]);

				Point pnt = ((Control)sender).PointToScreen(new Point(0,0));

				popup.TrackPopup(new Point(pnt.X + e.X, pnt.Y + e.Y));							   
			}
		}
	}
}
