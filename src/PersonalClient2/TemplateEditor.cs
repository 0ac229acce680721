/*
 * Edits a plop's templates on a working copy and writes them back on save. Setting OwnerPlop
 * copies every template of the plop into a private list (tL) and fills the list box with their
 * ids, bracketing those whose value is empty. Selecting an item loads its language, source and
 * text into the controls, and the next selection change writes the controls back into that
 * template. Saving first flushes the open template through that same selection handler, then
 * copies the working list onto the plop, optionally uploads remote templates and raises Saved. A
 * shared bResetting flag stops handlers from treating programmatic control changes as user edits,
 * and list items must stay in the same order as the templates in tL.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Crownwood.Magic.Menus;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.CodeBox;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using Util = Galvirel.Applications.PowerBlog.BlogObjects.Util;
	/// <summary>
	/// Holds no template data until OwnerPlop is set; Templates and the working list stay null
	/// before that.
	/// </summary>
	public class TemplateEditor : System.Windows.Forms.Form
	{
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
		private System.Windows.Forms.Button cmdPreview;
		private System.Windows.Forms.Label lblExtResInfo;
		private MenuControl EditorFormMenu;
		private MenuCommand mnuFileImport;
		private MenuCommand mnuFileExport;
		private MenuCommand mnuFileSep;
		private MenuCommand mnuFileExit;
		private MenuCommand mnuFile;
		private MenuCommand mnuEdit;
		private MenuCommand mnuEditCut;
		private MenuCommand mnuEditCopy;
		private MenuCommand mnuEditPaste;
		private MenuCommand mnuEditDelete;
		private MenuCommand mnuHelp;
		private MenuCommand mnuHelpContents;
		private MenuCommand mnuHelpSearch;
		private MenuCommand mnuHelpSep;
		private MenuCommand mnuHelpTemplateReference;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button cmdDownload;
		private Crownwood.Magic.Menus.MenuCommand mnuHelpDiscussion;
		private System.ComponentModel.IContainer components;


		/// <summary>
		/// Raised at the end of a SaveTemplates run that completes, after the plop and its blog
		/// have been updated.
		/// </summary>
		public event EventHandler Saved;

		/// <summary>
		/// True while txtSrc has focus, so moving the mouse off the field does not bring the hint
		/// label back over text being typed.
		/// </summary>
		private bool bSrcEnter = false;
		/// <summary>
		/// Set around programmatic changes to the list, combo box, source box and editor; the
		/// change handlers return early or skip marking dirty while it is true, which also keeps
		/// ItemList_SelectedIndexChanged from re-entering when the list is edited.
		/// </summary>
		private bool bResetting = false;
		/// <summary>
		/// Working copy of the owner plop's templates, built by the OwnerPlop setter; edits stay
		/// here until SaveTemplates copies them onto the plop.
		/// </summary>
		private PlopTemplateList tL = null;
		private Plop pOwnerPlop = null;
		private bool bDirty = false;
		/// <summary>
		/// List item whose template is currently shown in the controls; the next selection change
		/// writes the controls back into that template before loading the new one.
		/// </summary>
		private object prevSelected = null;

		public TemplateEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Hooked here rather than in InitializeComponent; marks the form dirty and keeps the
			// brackets of the selected item in step with whether it has content.
			Editor.TextChanged += new EventHandler(this.Editor_TextChanged);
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
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TemplateEditor));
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
			this.cmdPreview = new System.Windows.Forms.Button();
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
			this.mnuHelpTemplateReference = new Crownwood.Magic.Menus.MenuCommand();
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
			this.LeftPanel.Size = new System.Drawing.Size(176, 358);
			this.LeftPanel.TabIndex = 0;
			// 
			// ItemList
			// 
			this.ItemList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ItemList.IntegralHeight = false;
			this.ItemList.Location = new System.Drawing.Point(0, 0);
			this.ItemList.Name = "ItemList";
			this.ItemList.Size = new System.Drawing.Size(176, 318);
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
			this.LeftButtonPanel.Location = new System.Drawing.Point(0, 318);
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
			this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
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
			this.lblType.Text = "Template Type:";
			// 
			// RightButtonPanel
			// 
			this.RightButtonPanel.Controls.Add(this.cmdDownload);
			this.RightButtonPanel.Controls.Add(this.cmdPreview);
			this.RightButtonPanel.Controls.Add(this.cmdSave);
			this.RightButtonPanel.Controls.Add(this.cmdCancel);
			this.RightButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.RightButtonPanel.Location = new System.Drawing.Point(180, 374);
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
			this.cmdDownload.TabIndex = 3;
			this.cmdDownload.Text = "Download";
			this.cmdDownload.Click += new System.EventHandler(this.cmdDownload_Click);
			// 
			// cmdPreview
			// 
			this.cmdPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdPreview.Location = new System.Drawing.Point(152, 8);
			this.cmdPreview.Name = "cmdPreview";
			this.cmdPreview.Size = new System.Drawing.Size(64, 24);
			this.cmdPreview.TabIndex = 2;
			this.cmdPreview.Text = "Preview";
			this.cmdPreview.Click += new System.EventHandler(this.cmdPreview_Click);
			this.cmdPreview.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmdPreview_KeyDown);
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
			this.splitter1.Size = new System.Drawing.Size(4, 358);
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
			this.Editor.Size = new System.Drawing.Size(444, 262);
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
																							this.mnuHelpTemplateReference,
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
			// mnuHelpTemplateReference
			// 
			this.mnuHelpTemplateReference.Description = "Template Reference";
			this.mnuHelpTemplateReference.ImageIndex = 12;
			this.mnuHelpTemplateReference.ImageList = this.imageList1;
			this.mnuHelpTemplateReference.Text = "Template &Reference";
			this.mnuHelpTemplateReference.Click += new System.EventHandler(this.mnuHelpTemplateReference_Click);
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
			this.lblFormName.Text = "Template Editor";
			this.lblFormName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TemplateEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(624, 414);
			this.Controls.Add(this.Editor);
			this.Controls.Add(this.TopPanel);
			this.Controls.Add(this.RightButtonPanel);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.LeftPanel);
			this.Controls.Add(this.FormNamePanel);
			this.Controls.Add(this.EditorFormMenu);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TemplateEditor";
			this.Text = "Template Editor";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TemplateEditor_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TemplateEditor_Closing);
			this.Load += new System.EventHandler(this.TemplateEditor_Load);
			this.Activated += new System.EventHandler(this.TemplateEditor_Activated);
			this.Deactivate += new System.EventHandler(this.TemplateEditor_Deactivate);
			this.LeftPanel.ResumeLayout(false);
			this.LeftButtonPanel.ResumeLayout(false);
			this.TopPanel.ResumeLayout(false);
			this.RightButtonPanel.ResumeLayout(false);
			this.FormNamePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region Hints

		/// <summary>
		/// The hint label lies over the right part of txtSrc, so it hides as soon as the mouse
		/// reaches it, letting the field underneath be clicked.
		/// </summary>
		private void lblExtResInfo_MouseEnter(object sender, System.EventArgs e)
		{
			this.lblExtResInfo.Visible = false;
		}

		private void txtSrc_MouseLeave(object sender, System.EventArgs e)
		{
			// The hint returns only when the field is empty and not focused.
			if (this.txtSrc.Text.Length == 0 && !bSrcEnter)
				this.lblExtResInfo.Visible = true;
		}

		private void txtSrc_MouseEnter(object sender, System.EventArgs e)
		{
			this.lblExtResInfo.Visible = false;
		}

		private void txtSrc_Enter(object sender, System.EventArgs e)
		{
			this.lblExtResInfo.Visible = false;
			bSrcEnter = true;
		}

		private void txtSrc_Leave(object sender, System.EventArgs e)
		{
			bSrcEnter = false;
			if (this.txtSrc.Text.Length == 0)
				this.lblExtResInfo.Visible = true;
			// Leaving the field loads the external resource if one was entered, or unlocks and
			// empties the editor if the source was cleared.
			CheckSrc();
		}

		private void cmdBrowse_Click(object sender, System.EventArgs e)
		{
			// Opens UrlDialog seeded with the current source. On confirmation the URL replaces the
			// source and is fully selected; setting Text marks the form dirty through
			// txtSrc_TextChanged, and the resource itself loads when the field loses focus.
			UrlDialog f = new UrlDialog();
			f.Url = this.txtSrc.Text;
			f.ShowDialog(this);
			if (!f.Cancel)
			{
				this.txtSrc.Text = f.Url;
				this.txtSrc.Focus();
				this.txtSrc.SelectionStart = 0;
				this.txtSrc.SelectionLength = this.txtSrc.Text.Length;
				this.lblExtResInfo.Visible = false;
			}
		}

		#endregion

		private void TemplateEditor_Load(object sender, System.EventArgs e)
		{
		}

		#region Methods

		/// <summary>
		/// Empties the controls and drops the owner plop but leaves tL as it is. It runs under
		/// bResetting so the cleared text does not mark the form dirty, then resets Dirty and
		/// prevSelected so nothing is written back on the next selection.
		/// </summary>
		public void ClearAll()
		{
			bResetting = true;
			this.pOwnerPlop = null;
			this.ItemList.Items.Clear();
			this.cboType.Text = "";
			this.txtSrc.Text = "";
			this.Editor.Text = "";
			Dirty = false;
			prevSelected = null;
			bResetting = false;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns the working copy, not the plop's own list.
		/// </summary>
		public PlopTemplateList Templates { get { return tL; } }
		public Plop OwnerPlop 
		{ 
			get { return this.pOwnerPlop; } 
			set
			{
				// Rebuilds the whole editor for a new plop; the value must not be null, since its
				// supported languages are read right away.
				ClearAll();

				bResetting = true;

				this.pOwnerPlop = value;

				//Add languages
				string[] langs = pOwnerPlop.SupportedTemplateLanguages;
				cboType.Items.Clear();
				for (int i=0;i<langs.Length;i++)
					cboType.Items.Add(langs.GetValue(i));
				// The first language becomes the default; with no languages the combo box stays
				// empty.
				if (cboType.Items.Count>0)
					cboType.SelectedIndex = 0;

				// generate a clean copy of template collection
				PlopTemplateList myTL = this.pOwnerPlop.Templates;
				// The copy is rooted in a separate <templates /> document rather than the plop's
				// own node, and each field, Value included, is copied one by one.
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml("<templates />");
				XmlNode templatesNode = xmlDoc.SelectSingleNode("/templates");
				tL = new PlopTemplateList(templatesNode);
				Template template;
				// loop through the real templates to copy each one to the correct one
				for (int i=0;i<myTL.Count;i++)
				{
					// create the template with same Id
					string sId = myTL[i].Id;
					// tL receives the templates in the plop's order, and the list is then filled
					// by walking tL index by index, so list item i names tL[i]; RemoveSelected and
					// CheckBrackets depend on this.
					template = tL.Create(sId);
					// set language
					template.Language = myTL[i].Language;
					// set remote
					template.Remote = myTL[i].Remote;
					// set locked
					template.Locked = myTL[i].Locked;
					// set source file
					template.SourceFile = myTL[i].SourceFile;
					//set value (clone)
					template.Value = myTL[i].Value;
				}
			
				// add each template's id to list of items
				for (int i=0;i<tL.Count;i++)
					if (tL[i].Value == "")
						ItemList.Items.Add("[" + tL[i].Id + "]");
					else
						ItemList.Items.Add(tL[i].Id);

				// Plop must be able to support custom templates in order to allow addition
				this.cmdAddCustom.Enabled = OwnerPlop.SupportList["CustomTemplates"];

				// Shows the shortened blog and plop names; the window title changes only once a
				// template is selected.
				UpdateWindowTitle();

				bResetting = false;
			}
		}

		private void UpdateWindowTitle()
		{
			if (this.OwnerPlop == null)
				return;

			string strShortBlogName = OwnerPlop.OwnerBlog.Name;
			// Names longer than 15 characters keep their first 12 and gain "...", so a
			// 20-character name is shown as 15 characters.
			if (strShortBlogName.Length > 15)
				strShortBlogName = strShortBlogName.Substring(0, 12) + "...";
			string strShortPlopName = OwnerPlop.Name;
			if (strShortPlopName.Length > 15)
				strShortPlopName = strShortPlopName.Substring(0, 12) + "...";

			this.lblFormName.Text = strShortBlogName + " : " + strShortPlopName + " : Templates";
			if (this.CurrentTemplate != null)
				this.Text = this.CurrentTemplate.Id + " Template";
		}

		/// <summary>
		/// Setting Dirty enables or disables Save to match; the Closing handler prompts only while
		/// it is true.
		/// </summary>
		public bool Dirty 
		{
			get { return bDirty; }
			set 
			{
				bDirty = value;
				cmdSave.Enabled = value;
			}
		}

		private void Editor_TextChanged(object sender, EventArgs e)
		{
			// Programmatic text changes, such as loading a template, are ignored.
			if (bResetting)
				return;

			if (ItemList.SelectedItem == null)
				// no relevant item selected affected by this event
				return;
			
			Dirty = true;

			string strItem = ItemList.SelectedItem.ToString();

			// if selected template is empty, 
			if ( this.Editor.TextLength == 0 && this.txtSrc.TextLength == 0)
			{
				// if ItemList is not already bracketed, make it so
				if (strItem.Substring(0, 1) != "[" || strItem.Substring(strItem.Length - 1, 1) != "]")
				{
					// bracket current template in ItemList
					bResetting = true;
					// The item is replaced by a bracketed copy at the same index and reselected;
					// bResetting keeps the reselection from writing the editor back. Example:
					// "main" with an empty editor and no source becomes "[main]".
					string s = "[" + strItem + "]";
					int i = ItemList.SelectedIndex;
					ItemList.Items.Insert(i, s);
					ItemList.Items.RemoveAt(i+1);
					ItemList.SelectedIndex = i;
					bResetting = false;
				}

			} else // if ItemList is bracketed:
				if (strItem.Substring(0, 1) == "[" && strItem.Substring(strItem.Length - 1, 1) == "]")
			{
				// unbracket current template in ItemList
				bResetting = true;
				// Drops the first and last character: "[main]" becomes "main" once there is text
				// or a source.
				string s = strItem.Substring(1, strItem.Length - 2);
				int i = ItemList.SelectedIndex;
				ItemList.Items.Insert(i, s);
				ItemList.Items.RemoveAt(i + 1);
				ItemList.SelectedIndex = i;
				bResetting = false;
			}
		}

		public Template CurrentTemplate
		{
			get
			{
				if (ItemList.SelectedItem == null)
					return null;

				// Brackets only mark an empty template in the list, so they are stripped before
				// the id is looked up in tL.
				string strID = ItemList.SelectedItem.ToString();
				// bracketed means it is not in the collection - remove brackets to get Id
				if(strID.Substring(0, 1) == "[" && strID.Substring(strID.Length - 1, 1) == "]")
					strID = strID.Substring(1, strID.Length - 2);

				return tL[strID];
			}
			set
			{
				if (value == null)
					throw new NullReferenceException();

				for (int i=0;i<ItemList.Items.Count;i++)
				{
					string strID = ItemList.Items[i].ToString();
					// remove brackets if there are any
					if(strID.Substring(0, 1) == "[" && strID.Substring(strID.Length - 1, 1) == "]")
						strID = strID.Substring(1, strID.Length - 2);
					// An id already listed is only selected and the form brought to the front; the
					// passed object is not added, so tL keeps its existing template.
					if (value.Id == strID)
					{
						this.ItemList.SetSelected(i, true);
						this.Activate();
						return;
					}
				}
				// Otherwise the template joins tL and is appended to the list, bracketed when it
				// has neither value nor source, and selected; that selection runs
				// ItemList_SelectedIndexChanged, which writes back the previous template and loads
				// this one.
				this.tL.Add(value);
				ItemList.Items.Add((value.Value == "" && value.SourceFile=="") ? "[" + value.Id + "]" : value.Id);
				ItemList.SelectedIndex = ItemList.Items.Count - 1;
				if (value.Value == "" && value.SourceFile=="")
					ItemList.SelectedItem = "[" + value.Id + "]";
			}
		}

		private void ItemList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (bResetting)
				return;

			if (this.tL == null)
				// perhaps we're in the process of being destroyed?
				return; 

			// Held through the write-back and the load so the control updates below neither set
			// Dirty nor re-enter this handler.
			bResetting = true;

			// save? (text editor has been changed and gone through check selected index)
			if (prevSelected != null)
			{
				// Writes the controls back into the previously shown template if it is still in
				// tL; a removed template is skipped.
				string s = prevSelected.ToString();
				if(s.Substring(0, 1) == "[" && s.Substring(s.Length - 1, 1) == "]")
					// remove brackets 
					s = s.Substring(1, s.Length - 2);
				if (this.tL[s] != null)
					WriteToTemplate(s);
			}

			// Loads the new selection; when called directly with null arguments, the previous and
			// current item are the same, so this only flushes the controls into tL and reloads
			// them. Remove is disabled for locked templates, Download is enabled only for remote
			// ones, and any source is fetched by CheckSrc over the loaded text.
			Template p = CurrentTemplate;
			if (p != null)
			{
				this.cboType.Text = p.Language;
				this.Editor.ReadOnly = false;
				this.Editor.Text = p.Value;
				prevSelected = ItemList.SelectedItem;
				cmdRemove.Enabled = !p.Locked;
				cmdDownload.Enabled = p.Remote;
				this.txtSrc.Text = p.SourceFile;
				CheckSrc();
			}
			bResetting = false;
			UpdateWindowTitle(); 
		}

		private void WriteToTemplate(string id)
		{
			// Saves and restores the caller's bResetting value, since this runs both inside the
			// selection handler and from cmdPreview_Click.
			bool tempBResetting = bResetting;
			bResetting = true;
			Template t = tL[id];
			// if a template with that Id still exists in the templates list
			if (t != null)
			{
				// change the source if it has been updated
				t.Value = Editor.Text;
				t.Language = this.cboType.Text;
				t.SourceFile = txtSrc.Text;
			}
			bResetting = tempBResetting;
		}

		private void CheckSrc()
		{
			if (this.txtSrc.Text.Trim() != "")
			{
				// A non-blank source makes the editor read-only and replaces its text with what
				// Util.StringFromURL returns; if reading fails, an error box is shown and the
				// current text is kept.
				Editor.ReadOnly = true;
				string s = Editor.Text;
				try
				{
					s = Util.StringFromURL(txtSrc.Text);
				}
				catch (Exception err)
				{
					MessageBox.Show(this, err.Message, "Error");
				}
				Editor.Text = s;
			} 
			else
			{
				// Clearing the source unlocks and empties the editor, dropping the fetched text;
				// an editor that was already editable keeps its text.
				if (Editor.ReadOnly)
				{
					Editor.ReadOnly = false;
					Editor.Text = "";
				}
			}
		}

		// write templates back to plop
		// and possibly upload them
		private void SaveTemplates()
		{
			// safeguard
			if (OwnerPlop == null || tL == null)
				return;

			// templates removed in the editor are removed from the plop as well
			for (int i = OwnerPlop.Templates.Count - 1; i >= 0; i--)
				if (tL[OwnerPlop.Templates[i].Id] == null)
					OwnerPlop.Templates.RemoveAt(i);

			// loop through each template in template list
			for (int i = 0; i < tL.Count; i++)
			{
				// create template if not already existing
				if (OwnerPlop.Templates[tL[i].Id] == null)
					OwnerPlop.Templates.Create(tL[i].Id);
				
				// copy over modified settings
				OwnerPlop.Templates[tL[i].Id].Language = tL[i].Language;
				// Every field is copied, Value included, whether or not it changed.
				OwnerPlop.Templates[tL[i].Id].Remote = tL[i].Remote;
				OwnerPlop.Templates[tL[i].Id].Locked = tL[i].Locked;
				OwnerPlop.Templates[tL[i].Id].SourceFile = tL[i].SourceFile;
				OwnerPlop.Templates[tL[i].Id].Value = tL[i].Value;

				// upload, if necessary
				try
				{
					// ask confirmation to upload
					if (tL[i].Remote && 
						MessageBox.Show(this, "Upload changes to remote server?", "Upload templates?", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						OwnerPlop.SetRemoteTemplate(OwnerPlop.Templates[tL[i].Id]);
				}
				catch (Exception e)
				{
					// The upload error is shown and rethrown, so later templates are neither
					// copied nor uploaded, Dirty stays set and Saved is not raised.
					MessageBox.Show(this, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					throw e;
				}
			}			
			Dirty = false;
			// Marks the owner blog as changed too, since its plop now holds the new templates.
			this.OwnerPlop.OwnerBlog.Dirty = true;
			// raise event saved
			if (this.Saved != null)
				this.Saved(this, new System.EventArgs());
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			// Flushes the open template into tL through the selection handler before copying tL to
			// the plop; without this the latest editor text would be lost.
			this.ItemList_SelectedIndexChanged(null, null);
			this.SaveTemplates();
		}

		private void cboType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A user change of language marks the form dirty; changes made while loading a
			// template are filtered out by the bResetting check.
			if (!bResetting)
			{
				bResetting = true;
				Dirty = true;
				bResetting = false;
			}
		}

		private void cboType_TextChanged(object sender, System.EventArgs e)
		{
			if (!bResetting)
			{
				bResetting = true;
				Dirty = true;
				bResetting = false;
			}
		}

		private void txtSrc_TextChanged(object sender, System.EventArgs e)
		{
			// A typed or browsed source marks the form dirty; loading a template's source does
			// not.
			if (!bResetting)
			{
				bResetting = true;
				Dirty = true;
				bResetting = false;
			}
		}

		// returns the new template
		public Galvirel.Applications.PowerBlog.BlogObjects.Template AddCustomTemplate()
		{
			// safeguard
			if (OwnerPlop == null || tL == null)
				return null;

			// ask for an id:
			InputBox f = new InputBox();
			f.Caption = "Enter Template Name";
			f.Message = "Enter the name of the new template. It should not contain any spaces or special characters, and cannot be a name already in the collection.";
			
			// Cancel or a blank name adds nothing and returns null.
			if (f.ShowDialog() == DialogResult.Cancel)
				return null;
			if (f.Value.Trim() == "")
				return null;
			// The id is used untrimmed, so leading or trailing spaces reach the character check
			// and are rejected there.
			string id = f.Value;
			// if this id already exists, don't worry about adding it
			for (int i=0;i<tL.Count;i++)
				if (tL[i].Id == id)
				{
					// Ids are compared exactly, case included.
					MessageBox.Show(this, "Id already exists!", "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return null;
				}

			// validate that the ID has approved characters.
			for (int i=0;i<id.Length;i++)
			{
				if (i == 0)
				{
					try
					{
						// int.Parse of one character succeeds only for a digit, so the next line
						// runs only when the id starts with one, e.g. "2col"; any other character
						// throws and the empty catch lets validation go on.
						int.Parse(id.Substring(i, 1));
						MessageBox.Show(this, "Id cannot start with a number.", "Error", 
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return null;
					}
					catch
					{ /* yay, it's not a number! */}
				}

				// compare char-by-char against all characters that we'll accept.  If we don't find
				// the character in that list, then give an error and return null.
				if ("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ01234567890_".IndexOf(id.Substring(i, 1)) == -1)
				{
					// Example: "my-page" is rejected at "-"; only ASCII letters, digits and
					// underscore pass.
					MessageBox.Show(this, "Invalid character: " + id.Substring(i,1), "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return null;
				}
			}

			// The new template has no value yet, so it is listed in brackets and selected, which
			// writes back the previously shown template and loads the empty one.
			Template t = tL.Create(id);
			ItemList.Items.Add("[" + t.Id  + "]");
			ItemList.SelectedIndex = ItemList.Items.Count - 1;

			return t;
		}

		// add new template based on user input
		private void cmdAddCustom_Click(object sender, System.EventArgs e)
		{
			AddCustomTemplate();
		}

		// remove selected item from list and from template collection
		private void cmdRemove_Click(object sender, System.EventArgs e)
		{
			RemoveSelected();
		}

		public void RemoveSelected()
		{
			if (ItemList.SelectedIndex > -1 && this.CurrentTemplate != null)
			{
				int i = ItemList.SelectedIndex;
				// tL is indexed by list position here, relying on list item i naming tL[i]; a
				// locked template stays in place.
				if (tL[i].Locked) return;
				// Selection moves to the next item, else the previous one, else none, before
				// anything is removed; this change runs the selection handler normally, so the
				// removed template's edits are written back and the neighbour is loaded.
				if (i < ItemList.Items.Count-1)
					ItemList.SelectedIndex = i+1;
				else
					if ( i > 0)
					ItemList.SelectedIndex = i-1;
				else ItemList.SelectedIndex = -1;
				// Removal runs under bResetting so any selection change caused by RemoveAt does
				// not write the controls into a template.
				bResetting = true;
				ItemList.Items.RemoveAt(i);
				tL.RemoveAt(i);
				bResetting = false;
				// the removal reaches the plop on the next save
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

		public void DownloadSelected()
		{
			try
			{
				if (MessageBox.Show(this, "Download templates from remote server?", "Download templates?", 
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					// get the template and load it in
					Template t = this.OwnerPlop.GetRemoteTemplate(this.CurrentTemplate.Id);
					// Only the editor and language combo are updated; these changes mark the form
					// dirty through their handlers and reach tL on the next write-back or save.
					Editor.Text = t.Value;
					cboType.Text = t.Language;
				}
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Rethrown after the message so callers learn of the failure.
				throw err;
			}
		}

		// Handles importing of any type of file (or files)
		// into the template editor. If file extension is .blog or .plop, the function will
		// set the collection to the default plop template collection
		// if it is .templates, the function will treat the file as a collection itself
		// or if it is .htt or some other text, will set the current item in the list
		private void mnuFileImport_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog f = new OpenFileDialog();
			f.Multiselect = true;
			f.Filter = "Template file (*.htt)|*.htt|Template Collection file (*.templates)|*.templates|Blog file (*.blog)|*.blog|Plop file (*.plop)|*.plop|HTML file (*.htm, *.html)|*.htm;*.html|All files (*.*)|*.*";
			
			if (f.ShowDialog(this) == DialogResult.Cancel)
				return;

			if (f.FileName == "")
				return;

			// Only the first chosen file is checked for existence.
			if (!File.Exists(f.FileName) )
			{
				MessageBox.Show(this, "File doesn't exist: " + f.FileName, "File not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// handle multiple inputted files here
			try
			{
				for (int i = 0; i < f.FileNames.Length; i++)
				{
					string strFn = (string)f.FileNames.GetValue(i);
					string ext = "";
					// ext keeps the dot and is matched case-sensitively, so "site.BLOG" falls to
					// the default branch and is read as plain text.
					if (strFn.LastIndexOf(".") > -1)
						ext = strFn.Substring(strFn.LastIndexOf("."));
					switch (ext)
					{
						// Blog, plop and templates files merge their templates into tL, adding new
						// ids and overwriting existing ones.
						case ".blog":
							XmlDocument xmlDoc = new XmlDocument();
							xmlDoc.Load(strFn);
							SetTemplatesFromBlogNode(xmlDoc.SelectSingleNode("/blog"));
							break;

						case ".plop":
							xmlDoc = new XmlDocument();
							xmlDoc.Load(strFn);
							SetTemplatesFromPlopNode(xmlDoc.SelectSingleNode("/plop"));
							break;

						case ".templates":
							xmlDoc = new XmlDocument();
							xmlDoc.Load(strFn);
							SetTemplatesFromTemplatesNode(xmlDoc.SelectSingleNode("/templates"));
							break;

						// With one file its text replaces the editor text of the current template;
						// with several, each file fills the template named after its file name.
						default:
							// the third param indicates whether the fn is to be
							// considered the id for templates
							ImportFile(strFn, (f.FileNames.Length > 1));
							break;
					}
				}
			}
			catch (Exception err)
			{
				// Any failure ends the loop, so files after the failing one are not imported.
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		public void ImportFile(string fn, bool fnAsId)
		{
				StreamReader sr = new StreamReader(fn);
				string s = sr.ReadToEnd();
				sr.Close();
				// Without fnAsId the text goes into whichever template is selected; with nothing
				// selected it sits in the editor and is not stored.
				if (fnAsId == false)
					this.Editor.Text = s;
				else
				{
					// Takes the text after the last backslash and cuts it at the first dot:
					// "C:\t\main.page.htt" gives the id "main".
					string strFn = fn.Substring(fn.LastIndexOf("\\") + 1, fn.Length - (fn.LastIndexOf("\\") + 1));
					// remove extension
					if (strFn.IndexOf(".") > -1)
						strFn = strFn.Substring(0, strFn.IndexOf("."));
					// if item isn't in the collection, add it
					if (tL[strFn] == null)
					{
						// A new id goes through the CurrentTemplate setter, which adds it to tL
						// and the list and selects it.
						Template t = new Template();
						t.Id = strFn;
						this.CurrentTemplate = t;
					}
					else // just set it as the current template
						this.CurrentTemplate = tL[strFn];
					// Set after the selection so loading the chosen template does not overwrite
					// it; the change marks the form dirty and is stored on the next write-back.
					this.Editor.Text = s;
				}
		}

		public void SetTemplatesFromBlogNode(XmlNode blogNode)
		{
			Blog b = new Blog(blogNode);
			// A Blog is built from the node only to learn its default plop id, whose node is then
			// searched for anywhere below the blog by its plopId attribute.
			XmlNode plopNode = blogNode.SelectSingleNode(".//plop[@plopId=\"" + b.DefaultPlop.Id + "\"]");
			SetTemplatesFromPlopNode(plopNode);
		}

		public void SetTemplatesFromPlopNode(XmlNode plopNode)
		{
			SetTemplatesFromTemplatesNode(plopNode.SelectSingleNode("templates"));
		}

		// only adds new templates from templatesNode
		public void SetTemplatesFromTemplatesNode(XmlNode templatesNode)
		{
			// Ids not yet in tL get a list entry first, then AddOrUpdate adds or overwrites the
			// template in tL.
			PlopTemplateList tmpl = new PlopTemplateList(templatesNode);
			// loop through all templates
			for (int i = 0; i < tmpl.Count; i++)
			{
				// if current Collection contains it, overwrite it
				// if it doesn't exist, add it
				if (tL[tmpl[i].Id] == null) ItemList.Items.Add(tmpl[i].Id);
				tL.AddOrUpdate(tmpl[i]);
			}
			// Brackets are recomputed for all items because imported values may have filled or
			// emptied existing templates; if the selected template was imported, its new value
			// replaces the editor text.
			CheckBrackets();
			// if selected an existing one, set the content for user
			if (this.CurrentTemplate != null && tmpl[this.CurrentTemplate.Id] != null)
				this.Editor.Text = tmpl[this.CurrentTemplate.Id].Value;
		}

		private void CheckBrackets()
		{
			// Walks tL and the list by the same index, bracketing items whose template value is
			// empty and unbracketing the rest; unlike Editor_TextChanged it ignores SourceFile.
			for (int i = 0; i < tL.Count; i++)
			{
				// if it doesn't have source, bracket it - if
				if ( tL[i].Value == "" )
				{
					// is not already bracketed, make it so
					if (ItemList.Items[i].ToString().Substring(0, 1) != "[" 
						|| ItemList.Items[i].ToString().Substring(ItemList.Items[i].ToString().Length - 1, 1) != "]")
						ItemList.Items[i] = "[" + ItemList.Items[i] + "]";
				}
				else
				{
					// is bracketed, unbracket it
					if (ItemList.Items[i].ToString().Substring(0, 1) == "[" 
						&& ItemList.Items[i].ToString().Substring(ItemList.Items[i].ToString().Length - 1, 1) == "]")
						ItemList.Items[i] = ItemList.Items[i].ToString().Substring(1, ItemList.Items[i].ToString().Length - 2);
				}
			}
		}

		private void mnuFileExport_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog f = new SaveFileDialog();
			f.Filter = "Template file (*.htt)|*.htt|Multi template file [export all] (*.templates)|*.templates|All files (*.*)|*.*";
			f.OverwritePrompt = true;
			if (f.ShowDialog(this) == DialogResult.Cancel)
				return;

			if (f.FileName == "")
				return;

			string strFn = f.FileName;
			// write text out and set filename
			string output = Editor.Text;

			// FilterIndex is 1-based: 1 writes the editor text as a .htt file, 2 writes every
			// template in tL as one XML document, and 3 writes the editor text under the name as
			// typed.
			switch (f.FilterIndex)
			{
				case 1 :
					// The extension is appended only when missing: "page" becomes "page.htt",
					// while "Page.HTT" is kept.
					if (strFn.Substring(strFn.Length - 4).ToLower() != ".htt")
						strFn += ".htt";
					break;

				case 2 :
					if (strFn.Substring(strFn.Length - 10).ToLower() != ".templates")
						strFn += ".templates";
					// write the open editor text into tL first, as cmdSave_Click does
					this.ItemList_SelectedIndexChanged(null, null);
					// write clear output
					output = tL.ToXmlDocument().OuterXml;
					break;
			}

			// Passing false overwrites an existing file; the dialog has already asked the user to
			// confirm that.
			StreamWriter sw = new StreamWriter(strFn, false);
			sw.Write(output);
			sw.Flush();
			sw.Close();
		}

		private void mnuFileExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void mnuEditCut_Click(object sender, System.EventArgs e)
		{
			// The selection is read before it is cleared, then put on the clipboard.
			string s = Editor.SelectedText;
			Editor.SelectedText = "";
			Clipboard.SetDataObject(s);
		}

		private void mnuEditCopy_Click(object sender, System.EventArgs e)
		{
			Clipboard.SetDataObject( Editor.SelectedText );
		}			

		private void mnuEditPaste_Click(object sender, System.EventArgs e)
		{
			string s;
			// Only string data is pasted; anything else leaves the editor unchanged.
			object data = Clipboard.GetDataObject().GetData(typeof(System.String));
			if (data == null)
				return;
			s = data.ToString();
			Editor.SelectedText = s;
		}

		private void mnuEditDelete_Click(object sender, System.EventArgs e)
		{
			Editor.SelectedText = "";
		}

		private void mnuHelpContents_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(this, "TODO: Help->Contents", "Not implemented",
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void mnuHelpSearch_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(this, "TODO: Help->Search", "Not implemented",
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void mnuHelpTemplateReference_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(this, "TODO: Help->Reference", "Not implemented",
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		// force click change
		private void ItemList_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Moves focus to the editor after a click in the list.
			Editor.Focus();
		}

		private void TemplateEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.Dirty)
			{
				// Yes writes the open editor text back and saves, as cmdSave_Click does. An
				// exception from SaveTemplates leaves this handler.
				DialogResult dr = MessageBox.Show(this, "Save changes to templates?", "Save changes?", 
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				if (dr == DialogResult.Cancel)
					e.Cancel = true;
				else if (dr == DialogResult.Yes)
				{ this.ItemList_SelectedIndexChanged(null, null); SaveTemplates(); }
						
			}
		}

		private void cmdPreview_Click(object sender, System.EventArgs e)
		{
			if (this.CurrentTemplate == null)
				return;

			// save current change
			WriteToTemplate(this.CurrentTemplate.Id);
			
			// The current editor state is written into the working copy first, so the preview
			// shows unsaved edits without changing the plop.
			TemplatePreview f = new TemplatePreview();
			f.SetTemplate(this.CurrentTemplate, this.OwnerPlop);
			f.ShowDialog(this);
		}

		private void TemplateEditor_Activated(object sender, EventArgs e)
		{
			// Reports template editing to the main window while this form is active.
			if (App.fMainForm != null)
				App.fMainForm.CurrentStatus = MainForm.StatusType.EditingTemplate;
		}

		private void TemplateEditor_Deactivate(object sender, EventArgs e)
		{
			// Reverts only if the status is still the one this form set.
			if (App.fMainForm != null && App.fMainForm.CurrentStatus == MainForm.StatusType.EditingTemplate)
				App.fMainForm.RevertStatus();
		}
		#endregion

		#region Keystroke handling
		/// <summary>
		/// Escape in any of these controls closes the form, which goes through
		/// TemplateEditor_Closing and its save prompt.
		/// </summary>
		private void TemplateEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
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
		#endregion

		#region Buttons
		/// <summary>
		/// Shared by the Cancel button and every Escape handler; closing still asks to save while
		/// Dirty is set.
		/// </summary>
		private void Cancel_Click()
		{
			this.Close();
		}

		// forward button to keystroke
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Cancel_Click();
		}
		#endregion

		// jump in and start a new template (for empty data in tmpl editor)
		public void StartNewTemplate()
		{
			// Does nothing until a plop has been set.
			if (this.OwnerPlop == null)
				return;

			// call the add new template click stuff
			cmdAddCustom_Click(cmdAddCustom, new EventArgs());
		}

		// Help->Discussion
		private void mnuHelpDiscussion_Click(object sender, System.EventArgs e)
		{
			App.OpenNewsgroup("news://news.weblogsuite.example/weblogsuite.templates");
		
		}

		private void Editor_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				PopupMenu myMenu = new PopupMenu();
				MenuCommand c = this.mnuEdit;
				// Builds a context menu from the Edit menu's own commands, so a right-click runs
				// the same Cut, Copy, Paste and Delete handlers.
				for (int i=0;i<c.MenuCommands.Count;i++)
				{
					myMenu.MenuCommands.Add(c.MenuCommands[i]);
				}
				
				Point p = ((Control)sender).PointToScreen(new Point(0, 0));
				// Converts the click to screen coordinates: a control whose origin is at screen
				// (300,200), clicked at (10,15), shows the menu at (310,215).
				Point p2 = new Point(p.X + e.X, p.Y + e.Y);
				myMenu.TrackPopup(p2);

			}		
		}
	}
}
