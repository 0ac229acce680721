using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;
using Galvirel.Applications.PowerBlog.BlogObjects;
using AxSHDocVw;
using Crownwood.Magic.Menus;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Windows Generated Code
		// Let this method repopulate all attributes with the current values from the designer!
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.Images16 = new System.Windows.Forms.ImageList(this.components);
			this.sbStatusBar = new System.Windows.Forms.StatusBar();
			this.MainStatusPanel = new System.Windows.Forms.StatusBarPanel();
			this.StatusProgressBar = new System.Windows.Forms.StatusBarPanel();
			this.StatusImagePanel = new System.Windows.Forms.StatusBarPanel();
			this.OperationStatus = new System.Windows.Forms.StatusBarPanel();
			this.DateTimePanel = new System.Windows.Forms.StatusBarPanel();
			this.StatusbarTicker = new System.Windows.Forms.Timer(this.components);
			this.Images32 = new System.Windows.Forms.ImageList(this.components);
			this.OutputTabs = new Crownwood.Magic.Controls.TabControl();
			this.LogTab = new Crownwood.Magic.Controls.TabPage();
			this.txtLog = new System.Windows.Forms.RichTextBox();
			this.LogContextMenu = new System.Windows.Forms.ContextMenu();
			this.LogMenuCopy = new System.Windows.Forms.MenuItem();
			this.LogMenuCopyAll = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.LogMenuClear = new System.Windows.Forms.MenuItem();
			this.LogSplitter = new System.Windows.Forms.Splitter();
			this.MainToolbar = new System.Windows.Forms.ToolBar();
			this.tbuttonNewArticle = new System.Windows.Forms.ToolBarButton();
			this.tbuttonSep1 = new System.Windows.Forms.ToolBarButton();
			this.tbuttonAddBlog = new System.Windows.Forms.ToolBarButton();
			this.tbuttonOpenBlog = new System.Windows.Forms.ToolBarButton();
			this.tbuttonSaveBlog = new System.Windows.Forms.ToolBarButton();
			this.tbuttonSep2 = new System.Windows.Forms.ToolBarButton();
			this.tbuttonAddPlop = new System.Windows.Forms.ToolBarButton();
			this.tbuttonPublish = new System.Windows.Forms.ToolBarButton();
			this.tbuttonSep3 = new System.Windows.Forms.ToolBarButton();
			this.tbuttonUp = new System.Windows.Forms.ToolBarButton();
			this.tbuttonDown = new System.Windows.Forms.ToolBarButton();
			this.tbuttonSep4 = new System.Windows.Forms.ToolBarButton();
			this.tbuttonBrowse = new System.Windows.Forms.ToolBarButton();
			this.tbuttonSep5 = new System.Windows.Forms.ToolBarButton();
			this.tbuttonSync = new System.Windows.Forms.ToolBarButton();
			this.tbuttonRefresh = new System.Windows.Forms.ToolBarButton();
			this.tbuttonStop = new System.Windows.Forms.ToolBarButton();
			this.tbuttonSep6 = new System.Windows.Forms.ToolBarButton();
			this.tbuttonDelete = new System.Windows.Forms.ToolBarButton();
			this.BlogTitleArea = new System.Windows.Forms.Panel();
			this.IETool = new AxSHDocVw.AxWebBrowser();
			this.BlogTitlePic = new System.Windows.Forms.PictureBox();
			this.BlogTitle = new System.Windows.Forms.Label();
			this.ViewTabs = new Crownwood.Magic.Controls.TabControl();
			this.BlogTreeTab = new Crownwood.Magic.Controls.TabPage();
			this.BlogTree = new Galvirel.Applications.PowerBlog.PersonalClient2.BlogTreeView();
			this.ViewDescPanel = new System.Windows.Forms.Panel();
			this.cmdHideViewDesc = new System.Windows.Forms.Button();
			this.lblViewDesc = new System.Windows.Forms.Label();
			this.lblBlogListTopPanel = new System.Windows.Forms.Label();
			this.ViewDescAddButton = new System.Windows.Forms.Button();
			this.WebTreeTab = new Crownwood.Magic.Controls.TabPage();
			this.WebTree = new System.Windows.Forms.TreeView();
			this.ViewDescPanel2 = new System.Windows.Forms.Panel();
			this.cmdHideViewDesc2 = new System.Windows.Forms.Button();
			this.lblViewDesc2 = new System.Windows.Forms.Label();
			this.ViewDescAddButton2 = new System.Windows.Forms.Button();
			this.lblWebsListTopPanel = new System.Windows.Forms.Label();
			this.RssListTab = new Crownwood.Magic.Controls.TabPage();
			this.RssTree = new System.Windows.Forms.TreeView();
			this.ViewDescPanel3 = new System.Windows.Forms.Panel();
			this.cmdHideViewDesc3 = new System.Windows.Forms.Button();
			this.lblViewDesc3 = new System.Windows.Forms.Label();
			this.ViewDescAddButton3 = new System.Windows.Forms.Button();
			this.lblRssListTopPanel = new System.Windows.Forms.Label();
			this.NewsgroupsTab = new Crownwood.Magic.Controls.TabPage();
			this.NntpTree = new System.Windows.Forms.TreeView();
			this.ViewDescPanel4 = new System.Windows.Forms.Panel();
			this.cmdHideViewDesc4 = new System.Windows.Forms.Button();
			this.lblViewDesc4 = new System.Windows.Forms.Label();
			this.ViewDescAddButton4 = new System.Windows.Forms.Button();
			this.lblNgListTopPanel = new System.Windows.Forms.Label();
			this.MainArea = new System.Windows.Forms.Panel();
			this.DocListContainer = new System.Windows.Forms.Panel();
			this.DocList = new Crownwood.Magic.Controls.TabControl();
			this.ViewSplitter = new System.Windows.Forms.Splitter();
			this.BlogsArticlesSplitter = new System.Windows.Forms.Splitter();
			this.ToolbarPanel = new System.Windows.Forms.Panel();
			this.ToolbarHandlePanel = new System.Windows.Forms.Panel();
			this.ToolbarHandle = new System.Windows.Forms.PictureBox();
			this.MainMenu = new Crownwood.Magic.Menus.MenuControl();
			this.OpenDialog = new System.Windows.Forms.OpenFileDialog();
			this.SaveDialog = new System.Windows.Forms.SaveFileDialog();
			this.BlogContextMenu = new System.Windows.Forms.ContextMenu();
			this.mnuRemoveBlog = new System.Windows.Forms.MenuItem();
			this.PlopContextMenu = new System.Windows.Forms.ContextMenu();
			this.TemplateContextMenu = new System.Windows.Forms.ContextMenu();
			this.ScriptContextMenu = new System.Windows.Forms.ContextMenu();
			this.StatusProgressBarTest = new System.Windows.Forms.Timer(this.components);
			this.WebsContextMenu = new System.Windows.Forms.ContextMenu();
			this.WebsContextMenu_View = new System.Windows.Forms.MenuItem();
			this.WebsContextMenu_Remove = new System.Windows.Forms.MenuItem();
			this.RssContextMenu = new System.Windows.Forms.ContextMenu();
			this.RssContextMenu_View = new System.Windows.Forms.MenuItem();
			this.RssContextMenu_Sync = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.RssContextMenu_Remove = new System.Windows.Forms.MenuItem();
			this.NewsgroupContextMenu = new System.Windows.Forms.ContextMenu();
			this.NewsgroupContextMenu_View = new System.Windows.Forms.MenuItem();
			this.NewsgroupContextMenu_Sync = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.NewsgroupContextMenu_Remove = new System.Windows.Forms.MenuItem();
			this.RssSyncTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.MainStatusPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusProgressBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusImagePanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.OperationStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DateTimePanel)).BeginInit();
			this.OutputTabs.SuspendLayout();
			this.BlogTitleArea.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.IETool)).BeginInit();
			this.ViewTabs.SuspendLayout();
			this.BlogTreeTab.SuspendLayout();
			this.ViewDescPanel.SuspendLayout();
			this.WebTreeTab.SuspendLayout();
			this.ViewDescPanel2.SuspendLayout();
			this.RssListTab.SuspendLayout();
			this.ViewDescPanel3.SuspendLayout();
			this.NewsgroupsTab.SuspendLayout();
			this.ViewDescPanel4.SuspendLayout();
			this.MainArea.SuspendLayout();
			this.DocListContainer.SuspendLayout();
			this.ToolbarPanel.SuspendLayout();
			this.ToolbarHandlePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Images16
			// 
			this.Images16.ImageSize = new System.Drawing.Size(16, 16);
			this.Images16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Images16.ImageStream")));
			this.Images16.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// sbStatusBar
			// 
			this.sbStatusBar.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sbStatusBar.Location = new System.Drawing.Point(0, 575);
			this.sbStatusBar.Name = "sbStatusBar";
			this.sbStatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																							this.MainStatusPanel,
																							this.StatusProgressBar,
																							this.StatusImagePanel,
																							this.OperationStatus,
																							this.DateTimePanel});
			this.sbStatusBar.ShowPanels = true;
			this.sbStatusBar.Size = new System.Drawing.Size(752, 22);
			this.sbStatusBar.TabIndex = 1;
			this.sbStatusBar.Text = "sbStatusBar";
			this.sbStatusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.sbStatusBar_DrawItem);
			// 
			// MainStatusPanel
			// 
			this.MainStatusPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.MainStatusPanel.Text = "PowerBlog Personal Edition";
			this.MainStatusPanel.Width = 387;
			// 
			// StatusProgressBar
			// 
			this.StatusProgressBar.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
			this.StatusProgressBar.Width = 107;
			// 
			// StatusImagePanel
			// 
			this.StatusImagePanel.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.StatusImagePanel.Icon = ((System.Drawing.Icon)(resources.GetObject("StatusImagePanel.Icon")));
			this.StatusImagePanel.Width = 32;
			// 
			// OperationStatus
			// 
			this.OperationStatus.Text = "OperationStatus";
			// 
			// DateTimePanel
			// 
			this.DateTimePanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.DateTimePanel.Icon = ((System.Drawing.Icon)(resources.GetObject("DateTimePanel.Icon")));
			this.DateTimePanel.Text = "DateTimePanel";
			this.DateTimePanel.Width = 110;
			// 
			// StatusbarTicker
			// 
			this.StatusbarTicker.Enabled = true;
			this.StatusbarTicker.Interval = 500;
			this.StatusbarTicker.Tick += new System.EventHandler(this.StatusbarTicker_Tick);
			// 
			// Images32
			// 
			this.Images32.ImageSize = new System.Drawing.Size(32, 32);
			this.Images32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Images32.ImageStream")));
			this.Images32.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// OutputTabs
			// 
			this.OutputTabs.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.OutputTabs.IDEPixelArea = true;
			this.OutputTabs.Location = new System.Drawing.Point(0, 455);
			this.OutputTabs.Name = "OutputTabs";
			this.OutputTabs.SelectedIndex = 0;
			this.OutputTabs.SelectedTab = this.LogTab;
			this.OutputTabs.ShowClose = true;
			this.OutputTabs.Size = new System.Drawing.Size(752, 120);
			this.OutputTabs.TabIndex = 3;
			this.OutputTabs.TabPages.AddRange(new Crownwood.Magic.Controls.TabPage[] {
																						 this.LogTab});
			this.OutputTabs.ClosePressed += new System.EventHandler(this.OutputTabs_ClosePressed);
			// 
			// LogTab
			// 
			this.LogTab.Control = this.txtLog;
			this.LogTab.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.LogTab.Icon = ((System.Drawing.Icon)(resources.GetObject("LogTab.Icon")));
			this.LogTab.Location = new System.Drawing.Point(0, 0);
			this.LogTab.Name = "LogTab";
			this.LogTab.Size = new System.Drawing.Size(584, 63);
			this.LogTab.TabIndex = 3;
			this.LogTab.Title = "Log";
			// 
			// txtLog
			// 
			this.txtLog.BackColor = System.Drawing.SystemColors.Control;
			this.txtLog.ContextMenu = this.LogContextMenu;
			this.txtLog.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtLog.Location = new System.Drawing.Point(0, 0);
			this.txtLog.Name = "txtLog";
			this.txtLog.ReadOnly = true;
			this.txtLog.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.txtLog.Size = new System.Drawing.Size(752, 95);
			this.txtLog.TabIndex = 4;
			this.txtLog.Text = "";
			this.txtLog.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtLog_MouseDown);
			this.txtLog.StyleChanged += new System.EventHandler(this.txtLog_StyleChanged);
			this.txtLog.Enter += new System.EventHandler(this.txtLog_Enter);
			// 
			// LogContextMenu
			// 
			this.LogContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.LogMenuCopy,
																							this.LogMenuCopyAll,
																							this.menuItem1,
																							this.LogMenuClear});
			// 
			// LogMenuCopy
			// 
			this.LogMenuCopy.Index = 0;
			this.LogMenuCopy.Text = "&Copy";
			this.LogMenuCopy.Click += new System.EventHandler(this.LogMenuCopy_Click);
			// 
			// LogMenuCopyAll
			// 
			this.LogMenuCopyAll.Index = 1;
			this.LogMenuCopyAll.Text = "Copy &All";
			this.LogMenuCopyAll.Click += new System.EventHandler(this.LogMenuCopyAll_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// LogMenuClear
			// 
			this.LogMenuClear.Index = 3;
			this.LogMenuClear.Text = "Clear";
			this.LogMenuClear.Click += new System.EventHandler(this.LogMenuClear_Click);
			// 
			// LogSplitter
			// 
			this.LogSplitter.BackColor = System.Drawing.SystemColors.Control;
			this.LogSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.LogSplitter.Location = new System.Drawing.Point(0, 451);
			this.LogSplitter.Name = "LogSplitter";
			this.LogSplitter.Size = new System.Drawing.Size(752, 4);
			this.LogSplitter.TabIndex = 22;
			this.LogSplitter.TabStop = false;
			// 
			// MainToolbar
			// 
			this.MainToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.MainToolbar.AutoSize = false;
			this.MainToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.tbuttonNewArticle,
																							this.tbuttonSep1,
																							this.tbuttonAddBlog,
																							this.tbuttonOpenBlog,
																							this.tbuttonSaveBlog,
																							this.tbuttonSep2,
																							this.tbuttonAddPlop,
																							this.tbuttonPublish,
																							this.tbuttonSep3,
																							this.tbuttonUp,
																							this.tbuttonDown,
																							this.tbuttonSep4,
																							this.tbuttonBrowse,
																							this.tbuttonSep5,
																							this.tbuttonSync,
																							this.tbuttonRefresh,
																							this.tbuttonStop,
																							this.tbuttonSep6,
																							this.tbuttonDelete});
			this.MainToolbar.Divider = false;
			this.MainToolbar.DropDownArrows = true;
			this.MainToolbar.ImageList = this.Images16;
			this.MainToolbar.Location = new System.Drawing.Point(12, 0);
			this.MainToolbar.Name = "MainToolbar";
			this.MainToolbar.ShowToolTips = true;
			this.MainToolbar.Size = new System.Drawing.Size(740, 31);
			this.MainToolbar.TabIndex = 26;
			this.MainToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.MainToolbar_ButtonClick);
			this.MainToolbar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainToolbar_MouseUp);
			// 
			// tbuttonNewArticle
			// 
			this.tbuttonNewArticle.ImageIndex = 33;
			this.tbuttonNewArticle.Tag = "NewArticle";
			this.tbuttonNewArticle.ToolTipText = "New Article";
			// 
			// tbuttonSep1
			// 
			this.tbuttonSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbuttonAddBlog
			// 
			this.tbuttonAddBlog.ImageIndex = 43;
			this.tbuttonAddBlog.Tag = "AddBlog";
			this.tbuttonAddBlog.ToolTipText = "Add Blog";
			// 
			// tbuttonOpenBlog
			// 
			this.tbuttonOpenBlog.ImageIndex = 18;
			this.tbuttonOpenBlog.Tag = "OpenBlog";
			this.tbuttonOpenBlog.ToolTipText = "Open Blog";
			this.tbuttonOpenBlog.Visible = false;
			// 
			// tbuttonSaveBlog
			// 
			this.tbuttonSaveBlog.ImageIndex = 10;
			this.tbuttonSaveBlog.Tag = "SaveBlog";
			this.tbuttonSaveBlog.ToolTipText = "Save Blog";
			// 
			// tbuttonSep2
			// 
			this.tbuttonSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbuttonAddPlop
			// 
			this.tbuttonAddPlop.ImageIndex = 44;
			this.tbuttonAddPlop.Tag = "AddPlop";
			this.tbuttonAddPlop.ToolTipText = "Add Plop";
			// 
			// tbuttonPublish
			// 
			this.tbuttonPublish.ImageIndex = 38;
			this.tbuttonPublish.Tag = "Publish";
			this.tbuttonPublish.ToolTipText = "Publish";
			// 
			// tbuttonSep3
			// 
			this.tbuttonSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbuttonUp
			// 
			this.tbuttonUp.ImageIndex = 41;
			this.tbuttonUp.Tag = "Up";
			this.tbuttonUp.ToolTipText = "Up";
			// 
			// tbuttonDown
			// 
			this.tbuttonDown.ImageIndex = 40;
			this.tbuttonDown.Tag = "Down";
			this.tbuttonDown.ToolTipText = "Down";
			// 
			// tbuttonSep4
			// 
			this.tbuttonSep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbuttonBrowse
			// 
			this.tbuttonBrowse.ImageIndex = 34;
			this.tbuttonBrowse.Tag = "Browse";
			this.tbuttonBrowse.ToolTipText = "Browse";
			// 
			// tbuttonSep5
			// 
			this.tbuttonSep5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbuttonSync
			// 
			this.tbuttonSync.ImageIndex = 56;
			this.tbuttonSync.Tag = "Synchronize";
			this.tbuttonSync.ToolTipText = "Synchronize";
			// 
			// tbuttonRefresh
			// 
			this.tbuttonRefresh.ImageIndex = 67;
			this.tbuttonRefresh.Tag = "Refresh";
			this.tbuttonRefresh.ToolTipText = "Refresh";
			// 
			// tbuttonStop
			// 
			this.tbuttonStop.ImageIndex = 68;
			this.tbuttonStop.Tag = "Stop";
			this.tbuttonStop.ToolTipText = "Stop";
			// 
			// tbuttonSep6
			// 
			this.tbuttonSep6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbuttonDelete
			// 
			this.tbuttonDelete.ImageIndex = 6;
			this.tbuttonDelete.Tag = "Delete";
			this.tbuttonDelete.ToolTipText = "Delete";
			// 
			// BlogTitleArea
			// 
			this.BlogTitleArea.BackColor = System.Drawing.SystemColors.ControlDark;
			this.BlogTitleArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.BlogTitleArea.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.IETool,
																						this.BlogTitlePic,
																						this.BlogTitle});
			this.BlogTitleArea.Dock = System.Windows.Forms.DockStyle.Top;
			this.BlogTitleArea.Location = new System.Drawing.Point(2, 2);
			this.BlogTitleArea.Name = "BlogTitleArea";
			this.BlogTitleArea.Size = new System.Drawing.Size(748, 26);
			this.BlogTitleArea.TabIndex = 27;
			// 
			// IETool
			// 
			this.IETool.ContainingControl = this;
			this.IETool.Enabled = true;
			this.IETool.Location = new System.Drawing.Point(544, 8);
			this.IETool.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("IETool.OcxState")));
			this.IETool.Size = new System.Drawing.Size(300, 150);
			this.IETool.TabIndex = 2;
			this.IETool.Visible = false;
			this.IETool.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.IETool_NavigateComplete);
			// 
			// BlogTitlePic
			// 
			this.BlogTitlePic.Image = ((System.Drawing.Image)(resources.GetObject("BlogTitlePic.Image")));
			this.BlogTitlePic.Location = new System.Drawing.Point(8, 4);
			this.BlogTitlePic.Name = "BlogTitlePic";
			this.BlogTitlePic.Size = new System.Drawing.Size(16, 16);
			this.BlogTitlePic.TabIndex = 0;
			this.BlogTitlePic.TabStop = false;
			// 
			// BlogTitle
			// 
			this.BlogTitle.BackColor = System.Drawing.Color.Transparent;
			this.BlogTitle.Font = new System.Drawing.Font("Tahoma", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.BlogTitle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.BlogTitle.Location = new System.Drawing.Point(32, 0);
			this.BlogTitle.Name = "BlogTitle";
			this.BlogTitle.Size = new System.Drawing.Size(496, 24);
			this.BlogTitle.TabIndex = 1;
			this.BlogTitle.Text = "Blog Title";
			// 
			// ViewTabs
			// 
			this.ViewTabs.Dock = System.Windows.Forms.DockStyle.Left;
			this.ViewTabs.IDEPixelArea = true;
			this.ViewTabs.ImageList = this.Images16;
			this.ViewTabs.Location = new System.Drawing.Point(2, 28);
			this.ViewTabs.Multiline = true;
			this.ViewTabs.Name = "ViewTabs";
			this.ViewTabs.PositionTop = true;
			this.ViewTabs.SelectedIndex = 0;
			this.ViewTabs.SelectedTab = this.BlogTreeTab;
			this.ViewTabs.Size = new System.Drawing.Size(222, 357);
			this.ViewTabs.TabIndex = 28;
			this.ViewTabs.TabPages.AddRange(new Crownwood.Magic.Controls.TabPage[] {
																					   this.BlogTreeTab,
																					   this.WebTreeTab,
																					   this.RssListTab,
																					   this.NewsgroupsTab});
			// 
			// BlogTreeTab
			// 
			this.BlogTreeTab.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.BlogTree,
																					  this.ViewDescPanel});
			this.BlogTreeTab.ImageIndex = 14;
			this.BlogTreeTab.ImageList = this.Images16;
			this.BlogTreeTab.Location = new System.Drawing.Point(0, 43);
			this.BlogTreeTab.Name = "BlogTreeTab";
			this.BlogTreeTab.Size = new System.Drawing.Size(222, 312);
			this.BlogTreeTab.TabIndex = 3;
			this.BlogTreeTab.Title = "My Blogs";
			// 
			// BlogTree
			// 
			this.BlogTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BlogTree.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.BlogTree.HotTracking = true;
			this.BlogTree.ImageList = this.Images16;
			this.BlogTree.Location = new System.Drawing.Point(0, 64);
			this.BlogTree.Name = "BlogTree";
			this.BlogTree.PrimaryBlog = null;
			this.BlogTree.Size = new System.Drawing.Size(222, 248);
			this.BlogTree.TabIndex = 33;
			this.BlogTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BlogTree_MouseDown);
			this.BlogTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.BlogTree_AfterExpand);
			this.BlogTree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.BlogTree_AfterCollapse);
			this.BlogTree.BlogNameChanged += new Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventHandler(this.BlogTree_BlogNameChanged);
			this.BlogTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.BlogTree_AfterSelect);
			this.BlogTree.TreeUpdated += new System.EventHandler(this.BlogTree_TreeUpdated);
			this.BlogTree.DoubleClick += new System.EventHandler(this.BlogTree_DoubleClick);
			this.BlogTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BlogTree_MouseUp);
			this.BlogTree.Enter += new System.EventHandler(this.BlogTree_Enter);
			// 
			// ViewDescPanel
			// 
			this.ViewDescPanel.BackColor = System.Drawing.SystemColors.Control;
			this.ViewDescPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.cmdHideViewDesc,
																						this.lblViewDesc,
																						this.lblBlogListTopPanel,
																						this.ViewDescAddButton});
			this.ViewDescPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.ViewDescPanel.Location = new System.Drawing.Point(0, 0);
			this.ViewDescPanel.Name = "ViewDescPanel";
			this.ViewDescPanel.Size = new System.Drawing.Size(222, 64);
			this.ViewDescPanel.TabIndex = 34;
			this.ViewDescPanel.Resize += new System.EventHandler(this.ViewDescPanel_Resize);
			// 
			// cmdHideViewDesc
			// 
			this.cmdHideViewDesc.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdHideViewDesc.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cmdHideViewDesc.ImageIndex = 51;
			this.cmdHideViewDesc.ImageList = this.Images16;
			this.cmdHideViewDesc.Location = new System.Drawing.Point(196, 4);
			this.cmdHideViewDesc.Name = "cmdHideViewDesc";
			this.cmdHideViewDesc.Size = new System.Drawing.Size(24, 20);
			this.cmdHideViewDesc.TabIndex = 3;
			this.cmdHideViewDesc.TabStop = false;
			this.cmdHideViewDesc.Click += new System.EventHandler(this.cmdHideViewDesc_Click);
			// 
			// lblViewDesc
			// 
			this.lblViewDesc.Location = new System.Drawing.Point(88, 32);
			this.lblViewDesc.Name = "lblViewDesc";
			this.lblViewDesc.Size = new System.Drawing.Size(136, 32);
			this.lblViewDesc.TabIndex = 2;
			this.lblViewDesc.Text = "This is a list of all of your current editable weblogs.";
			// 
			// lblBlogListTopPanel
			// 
			this.lblBlogListTopPanel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblBlogListTopPanel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.lblBlogListTopPanel.Location = new System.Drawing.Point(8, 8);
			this.lblBlogListTopPanel.Name = "lblBlogListTopPanel";
			this.lblBlogListTopPanel.Size = new System.Drawing.Size(80, 16);
			this.lblBlogListTopPanel.TabIndex = 0;
			this.lblBlogListTopPanel.Text = "My Blogs";
			// 
			// ViewDescAddButton
			// 
			this.ViewDescAddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ViewDescAddButton.Location = new System.Drawing.Point(8, 32);
			this.ViewDescAddButton.Name = "ViewDescAddButton";
			this.ViewDescAddButton.Size = new System.Drawing.Size(72, 24);
			this.ViewDescAddButton.TabIndex = 1;
			this.ViewDescAddButton.Text = "Add Blog";
			this.ViewDescAddButton.Click += new System.EventHandler(this.ViewDescAddButton_Click);
			// 
			// WebTreeTab
			// 
			this.WebTreeTab.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.WebTree,
																					 this.ViewDescPanel2});
			this.WebTreeTab.ImageIndex = 34;
			this.WebTreeTab.ImageList = this.Images16;
			this.WebTreeTab.Location = new System.Drawing.Point(0, 43);
			this.WebTreeTab.Name = "WebTreeTab";
			this.WebTreeTab.Selected = false;
			this.WebTreeTab.Size = new System.Drawing.Size(222, 312);
			this.WebTreeTab.TabIndex = 32;
			this.WebTreeTab.Title = "Web Sites";
			// 
			// WebTree
			// 
			this.WebTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WebTree.ImageList = this.Images16;
			this.WebTree.Location = new System.Drawing.Point(0, 64);
			this.WebTree.Name = "WebTree";
			this.WebTree.ShowRootLines = false;
			this.WebTree.Size = new System.Drawing.Size(222, 248);
			this.WebTree.Sorted = true;
			this.WebTree.TabIndex = 36;
			this.WebTree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.WebTree_AfterExpand);
			this.WebTree.Click += new System.EventHandler(this.WebTree_Click);
			this.WebTree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.WebTree_AfterCollapse);
			this.WebTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.WebTree_MouseUp);
			this.WebTree.DoubleClick += new System.EventHandler(this.WebTree_DoubleClick);
			this.WebTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.WebTree_AfterSelect);
			// 
			// ViewDescPanel2
			// 
			this.ViewDescPanel2.BackColor = System.Drawing.SystemColors.Control;
			this.ViewDescPanel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.cmdHideViewDesc2,
																						 this.lblViewDesc2,
																						 this.ViewDescAddButton2,
																						 this.lblWebsListTopPanel});
			this.ViewDescPanel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.ViewDescPanel2.Location = new System.Drawing.Point(0, 0);
			this.ViewDescPanel2.Name = "ViewDescPanel2";
			this.ViewDescPanel2.Size = new System.Drawing.Size(222, 64);
			this.ViewDescPanel2.TabIndex = 34;
			this.ViewDescPanel2.Resize += new System.EventHandler(this.ViewDescPanel_Resize);
			// 
			// cmdHideViewDesc2
			// 
			this.cmdHideViewDesc2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdHideViewDesc2.ImageIndex = 51;
			this.cmdHideViewDesc2.ImageList = this.Images16;
			this.cmdHideViewDesc2.Location = new System.Drawing.Point(196, 4);
			this.cmdHideViewDesc2.Name = "cmdHideViewDesc2";
			this.cmdHideViewDesc2.Size = new System.Drawing.Size(24, 20);
			this.cmdHideViewDesc2.TabIndex = 4;
			this.cmdHideViewDesc2.TabStop = false;
			this.cmdHideViewDesc2.Click += new System.EventHandler(this.cmdHideViewDesc_Click);
			// 
			// lblViewDesc2
			// 
			this.lblViewDesc2.Location = new System.Drawing.Point(88, 32);
			this.lblViewDesc2.Name = "lblViewDesc2";
			this.lblViewDesc2.Size = new System.Drawing.Size(136, 32);
			this.lblViewDesc2.TabIndex = 2;
			this.lblViewDesc2.Text = "This is a list of all of your favorite news sites.";
			// 
			// ViewDescAddButton2
			// 
			this.ViewDescAddButton2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ViewDescAddButton2.Location = new System.Drawing.Point(8, 32);
			this.ViewDescAddButton2.Name = "ViewDescAddButton2";
			this.ViewDescAddButton2.Size = new System.Drawing.Size(72, 24);
			this.ViewDescAddButton2.TabIndex = 1;
			this.ViewDescAddButton2.Text = "Add Site";
			this.ViewDescAddButton2.Click += new System.EventHandler(this.ViewDescAddButton2_Click);
			// 
			// lblWebsListTopPanel
			// 
			this.lblWebsListTopPanel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblWebsListTopPanel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.lblWebsListTopPanel.Location = new System.Drawing.Point(8, 8);
			this.lblWebsListTopPanel.Name = "lblWebsListTopPanel";
			this.lblWebsListTopPanel.Size = new System.Drawing.Size(80, 16);
			this.lblWebsListTopPanel.TabIndex = 0;
			this.lblWebsListTopPanel.Text = "Web Sites";
			// 
			// RssListTab
			// 
			this.RssListTab.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.RssTree,
																					 this.ViewDescPanel3});
			this.RssListTab.ImageIndex = 47;
			this.RssListTab.ImageList = this.Images16;
			this.RssListTab.Location = new System.Drawing.Point(0, 43);
			this.RssListTab.Name = "RssListTab";
			this.RssListTab.Selected = false;
			this.RssListTab.Size = new System.Drawing.Size(222, 312);
			this.RssListTab.TabIndex = 32;
			this.RssListTab.Title = "RSS Subscriptions";
			// 
			// RssTree
			// 
			this.RssTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RssTree.ImageList = this.Images16;
			this.RssTree.Location = new System.Drawing.Point(0, 64);
			this.RssTree.Name = "RssTree";
			this.RssTree.ShowRootLines = false;
			this.RssTree.Size = new System.Drawing.Size(222, 248);
			this.RssTree.TabIndex = 39;
			this.RssTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RssTree_MouseUp);
			this.RssTree.DoubleClick += new System.EventHandler(this.RssTree_DoubleClick);
			this.RssTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.RssTree_AfterSelect);
			// 
			// ViewDescPanel3
			// 
			this.ViewDescPanel3.BackColor = System.Drawing.SystemColors.Control;
			this.ViewDescPanel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.cmdHideViewDesc3,
																						 this.lblViewDesc3,
																						 this.ViewDescAddButton3,
																						 this.lblRssListTopPanel});
			this.ViewDescPanel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.ViewDescPanel3.Location = new System.Drawing.Point(0, 0);
			this.ViewDescPanel3.Name = "ViewDescPanel3";
			this.ViewDescPanel3.Size = new System.Drawing.Size(222, 64);
			this.ViewDescPanel3.TabIndex = 40;
			this.ViewDescPanel3.Resize += new System.EventHandler(this.ViewDescPanel_Resize);
			// 
			// cmdHideViewDesc3
			// 
			this.cmdHideViewDesc3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdHideViewDesc3.ImageIndex = 51;
			this.cmdHideViewDesc3.ImageList = this.Images16;
			this.cmdHideViewDesc3.Location = new System.Drawing.Point(196, 4);
			this.cmdHideViewDesc3.Name = "cmdHideViewDesc3";
			this.cmdHideViewDesc3.Size = new System.Drawing.Size(24, 20);
			this.cmdHideViewDesc3.TabIndex = 4;
			this.cmdHideViewDesc3.TabStop = false;
			this.cmdHideViewDesc3.Click += new System.EventHandler(this.cmdHideViewDesc_Click);
			// 
			// lblViewDesc3
			// 
			this.lblViewDesc3.Location = new System.Drawing.Point(88, 32);
			this.lblViewDesc3.Name = "lblViewDesc3";
			this.lblViewDesc3.Size = new System.Drawing.Size(136, 32);
			this.lblViewDesc3.TabIndex = 2;
			this.lblViewDesc3.Text = "This is a list of all of your RSS 2.0 subscriptions.";
			// 
			// ViewDescAddButton3
			// 
			this.ViewDescAddButton3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ViewDescAddButton3.Location = new System.Drawing.Point(8, 32);
			this.ViewDescAddButton3.Name = "ViewDescAddButton3";
			this.ViewDescAddButton3.Size = new System.Drawing.Size(72, 24);
			this.ViewDescAddButton3.TabIndex = 1;
			this.ViewDescAddButton3.Text = "Add RSS";
			this.ViewDescAddButton3.Click += new System.EventHandler(this.ViewDescAddButton3_Click);
			// 
			// lblRssListTopPanel
			// 
			this.lblRssListTopPanel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblRssListTopPanel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.lblRssListTopPanel.Location = new System.Drawing.Point(8, 8);
			this.lblRssListTopPanel.Name = "lblRssListTopPanel";
			this.lblRssListTopPanel.Size = new System.Drawing.Size(152, 16);
			this.lblRssListTopPanel.TabIndex = 0;
			this.lblRssListTopPanel.Text = "RSS 2.0 Subscriptions";
			// 
			// NewsgroupsTab
			// 
			this.NewsgroupsTab.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.NntpTree,
																						this.ViewDescPanel4});
			this.NewsgroupsTab.ImageIndex = 47;
			this.NewsgroupsTab.ImageList = this.Images16;
			this.NewsgroupsTab.Location = new System.Drawing.Point(0, 43);
			this.NewsgroupsTab.Name = "NewsgroupsTab";
			this.NewsgroupsTab.Selected = false;
			this.NewsgroupsTab.Size = new System.Drawing.Size(222, 312);
			this.NewsgroupsTab.TabIndex = 33;
			this.NewsgroupsTab.Title = "Newsgroups";
			// 
			// NntpTree
			// 
			this.NntpTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.NntpTree.ImageList = this.Images16;
			this.NntpTree.Location = new System.Drawing.Point(0, 64);
			this.NntpTree.Name = "NntpTree";
			this.NntpTree.ShowRootLines = false;
			this.NntpTree.Size = new System.Drawing.Size(222, 248);
			this.NntpTree.TabIndex = 43;
			this.NntpTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NewsgroupsTree_MouseUp);
			this.NntpTree.DoubleClick += new System.EventHandler(this.NntpTree_DoubleClick);
			// 
			// ViewDescPanel4
			// 
			this.ViewDescPanel4.BackColor = System.Drawing.SystemColors.Control;
			this.ViewDescPanel4.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.cmdHideViewDesc4,
																						 this.lblViewDesc4,
																						 this.ViewDescAddButton4,
																						 this.lblNgListTopPanel});
			this.ViewDescPanel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.ViewDescPanel4.Location = new System.Drawing.Point(0, 0);
			this.ViewDescPanel4.Name = "ViewDescPanel4";
			this.ViewDescPanel4.Size = new System.Drawing.Size(222, 64);
			this.ViewDescPanel4.TabIndex = 42;
			this.ViewDescPanel4.Resize += new System.EventHandler(this.ViewDescPanel_Resize);
			// 
			// cmdHideViewDesc4
			// 
			this.cmdHideViewDesc4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cmdHideViewDesc4.ImageIndex = 51;
			this.cmdHideViewDesc4.ImageList = this.Images16;
			this.cmdHideViewDesc4.Location = new System.Drawing.Point(196, 4);
			this.cmdHideViewDesc4.Name = "cmdHideViewDesc4";
			this.cmdHideViewDesc4.Size = new System.Drawing.Size(24, 20);
			this.cmdHideViewDesc4.TabIndex = 4;
			this.cmdHideViewDesc4.TabStop = false;
			this.cmdHideViewDesc4.Click += new System.EventHandler(this.cmdHideViewDesc_Click);
			// 
			// lblViewDesc4
			// 
			this.lblViewDesc4.Location = new System.Drawing.Point(88, 32);
			this.lblViewDesc4.Name = "lblViewDesc4";
			this.lblViewDesc4.Size = new System.Drawing.Size(136, 32);
			this.lblViewDesc4.TabIndex = 2;
			this.lblViewDesc4.Text = "This is a list of all of your newsgroup subscriptions.";
			// 
			// ViewDescAddButton4
			// 
			this.ViewDescAddButton4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ViewDescAddButton4.Location = new System.Drawing.Point(8, 32);
			this.ViewDescAddButton4.Name = "ViewDescAddButton4";
			this.ViewDescAddButton4.Size = new System.Drawing.Size(72, 24);
			this.ViewDescAddButton4.TabIndex = 1;
			this.ViewDescAddButton4.Text = "Add Group";
			this.ViewDescAddButton4.Click += new System.EventHandler(this.ViewDescAddButton4_Click);
			// 
			// lblNgListTopPanel
			// 
			this.lblNgListTopPanel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNgListTopPanel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.lblNgListTopPanel.Location = new System.Drawing.Point(8, 8);
			this.lblNgListTopPanel.Name = "lblNgListTopPanel";
			this.lblNgListTopPanel.Size = new System.Drawing.Size(128, 16);
			this.lblNgListTopPanel.TabIndex = 0;
			this.lblNgListTopPanel.Text = "Newsgroups";
			// 
			// MainArea
			// 
			this.MainArea.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.DocListContainer,
																				   this.ViewSplitter,
																				   this.ViewTabs,
																				   this.BlogTitleArea});
			this.MainArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainArea.DockPadding.All = 2;
			this.MainArea.Location = new System.Drawing.Point(0, 64);
			this.MainArea.Name = "MainArea";
			this.MainArea.Size = new System.Drawing.Size(752, 387);
			this.MainArea.TabIndex = 33;
			// 
			// DocListContainer
			// 
			this.DocListContainer.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.DocListContainer.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.DocList});
			this.DocListContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DocListContainer.Location = new System.Drawing.Point(228, 28);
			this.DocListContainer.Name = "DocListContainer";
			this.DocListContainer.Size = new System.Drawing.Size(522, 357);
			this.DocListContainer.TabIndex = 35;
			// 
			// DocList
			// 
			this.DocList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DocList.IDEPixelArea = true;
			this.DocList.Location = new System.Drawing.Point(0, 0);
			this.DocList.Name = "DocList";
			this.DocList.PositionTop = true;
			this.DocList.Size = new System.Drawing.Size(522, 357);
			this.DocList.TabIndex = 33;
			this.DocList.SelectionChanged += new System.EventHandler(this.DocList_SelectionChanged);
			this.DocList.ClosePressed += new System.EventHandler(this.DocList_ClosePressed);
			// 
			// ViewSplitter
			// 
			this.ViewSplitter.BackColor = System.Drawing.SystemColors.Control;
			this.ViewSplitter.Location = new System.Drawing.Point(224, 28);
			this.ViewSplitter.Name = "ViewSplitter";
			this.ViewSplitter.Size = new System.Drawing.Size(4, 357);
			this.ViewSplitter.TabIndex = 34;
			this.ViewSplitter.TabStop = false;
			// 
			// BlogsArticlesSplitter
			// 
			this.BlogsArticlesSplitter.Location = new System.Drawing.Point(0, 0);
			this.BlogsArticlesSplitter.Name = "BlogsArticlesSplitter";
			this.BlogsArticlesSplitter.Size = new System.Drawing.Size(526, 277);
			this.BlogsArticlesSplitter.TabIndex = 31;
			this.BlogsArticlesSplitter.TabStop = false;
			// 
			// ToolbarPanel
			// 
			this.ToolbarPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.MainToolbar,
																					   this.ToolbarHandlePanel});
			this.ToolbarPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.ToolbarPanel.Location = new System.Drawing.Point(0, 25);
			this.ToolbarPanel.Name = "ToolbarPanel";
			this.ToolbarPanel.Size = new System.Drawing.Size(752, 39);
			this.ToolbarPanel.TabIndex = 34;
			// 
			// ToolbarHandlePanel
			// 
			this.ToolbarHandlePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.ToolbarHandle});
			this.ToolbarHandlePanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.ToolbarHandlePanel.Location = new System.Drawing.Point(0, 0);
			this.ToolbarHandlePanel.Name = "ToolbarHandlePanel";
			this.ToolbarHandlePanel.Size = new System.Drawing.Size(12, 39);
			this.ToolbarHandlePanel.TabIndex = 27;
			// 
			// ToolbarHandle
			// 
			this.ToolbarHandle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ToolbarHandle.Image = ((System.Drawing.Image)(resources.GetObject("ToolbarHandle.Image")));
			this.ToolbarHandle.Location = new System.Drawing.Point(0, 0);
			this.ToolbarHandle.Name = "ToolbarHandle";
			this.ToolbarHandle.Size = new System.Drawing.Size(12, 39);
			this.ToolbarHandle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.ToolbarHandle.TabIndex = 28;
			this.ToolbarHandle.TabStop = false;
			// 
			// MainMenu
			// 
			this.MainMenu.AnimateStyle = Crownwood.Magic.Menus.Animation.System;
			this.MainMenu.AnimateTime = 100;
			this.MainMenu.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.MainMenu.Direction = Crownwood.Magic.Common.Direction.Horizontal;
			this.MainMenu.Dock = System.Windows.Forms.DockStyle.Top;
			this.MainMenu.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.MainMenu.HighlightTextColor = System.Drawing.SystemColors.MenuText;
			this.MainMenu.Location = new System.Drawing.Point(0, 0);
			this.MainMenu.Name = "MainMenu";
			this.MainMenu.Size = new System.Drawing.Size(752, 25);
			this.MainMenu.Style = Crownwood.Magic.Common.VisualStyle.IDE;
			this.MainMenu.TabIndex = 35;
			this.MainMenu.TabStop = false;
			this.MainMenu.Text = "menuControl1";
			this.MainMenu.Resize += new System.EventHandler(this.MainToolbar_Resize);
			this.MainMenu.Selected += new Crownwood.Magic.Menus.CommandHandler(this.MainMenu_Selected);
			// 
			// OpenDialog
			// 
			this.OpenDialog.DefaultExt = "blog";
			this.OpenDialog.Filter = "Blog files|*.blog|All files|*.*";
			// 
			// SaveDialog
			// 
			this.SaveDialog.DefaultExt = "blog";
			this.SaveDialog.FileName = "Untitled";
			this.SaveDialog.Filter = "Blog files|*.blog|All files|*.*";
			// 
			// BlogContextMenu
			// 
			this.BlogContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.mnuRemoveBlog});
			// 
			// mnuRemoveBlog
			// 
			this.mnuRemoveBlog.Index = 0;
			this.mnuRemoveBlog.Text = "Remove Blog";
			this.mnuRemoveBlog.Click += new System.EventHandler(this.mnuRemoveBlog_Click);
			// 
			// StatusProgressBarTest
			// 
			this.StatusProgressBarTest.Enabled = true;
			this.StatusProgressBarTest.Interval = 50;
			// 
			// WebsContextMenu
			// 
			this.WebsContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.WebsContextMenu_View,
																							this.WebsContextMenu_Remove});
			// 
			// WebsContextMenu_View
			// 
			this.WebsContextMenu_View.Index = 0;
			this.WebsContextMenu_View.Text = "View";
			this.WebsContextMenu_View.Click += new System.EventHandler(this.WebsContextMenu_View_Click);
			// 
			// WebsContextMenu_Remove
			// 
			this.WebsContextMenu_Remove.Index = 1;
			this.WebsContextMenu_Remove.Text = "Remove";
			this.WebsContextMenu_Remove.Click += new System.EventHandler(this.WebsContextMenu_Remove_Click);
			// 
			// RssContextMenu
			// 
			this.RssContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.RssContextMenu_View,
																						   this.RssContextMenu_Sync,
																						   this.menuItem2,
																						   this.RssContextMenu_Remove});
			// 
			// RssContextMenu_View
			// 
			this.RssContextMenu_View.Index = 0;
			this.RssContextMenu_View.Text = "View";
			this.RssContextMenu_View.Click += new System.EventHandler(this.RssContextMenu_View_Click);
			// 
			// RssContextMenu_Sync
			// 
			this.RssContextMenu_Sync.Index = 1;
			this.RssContextMenu_Sync.Text = "Synchronize";
			this.RssContextMenu_Sync.Click += new System.EventHandler(this.RssContextMenu_Sync_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// RssContextMenu_Remove
			// 
			this.RssContextMenu_Remove.Index = 3;
			this.RssContextMenu_Remove.Text = "Remove";
			this.RssContextMenu_Remove.Click += new System.EventHandler(this.RssContextMenu_Remove_Click);
			// 
			// NewsgroupContextMenu
			// 
			this.NewsgroupContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.NewsgroupContextMenu_View,
																								 this.NewsgroupContextMenu_Sync,
																								 this.menuItem4,
																								 this.NewsgroupContextMenu_Remove});
			// 
			// NewsgroupContextMenu_View
			// 
			this.NewsgroupContextMenu_View.Index = 0;
			this.NewsgroupContextMenu_View.Text = "View";
			this.NewsgroupContextMenu_View.Click += new System.EventHandler(this.NewsgroupContextMenu_View_Click);
			// 
			// NewsgroupContextMenu_Sync
			// 
			this.NewsgroupContextMenu_Sync.Index = 1;
			this.NewsgroupContextMenu_Sync.Text = "Synchronize";
			this.NewsgroupContextMenu_Sync.Click += new System.EventHandler(this.NewsgroupContextMenu_Sync_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// NewsgroupContextMenu_Remove
			// 
			this.NewsgroupContextMenu_Remove.Index = 3;
			this.NewsgroupContextMenu_Remove.Text = "Remove";
			this.NewsgroupContextMenu_Remove.Click += new System.EventHandler(this.NewsgroupContextMenu_Remove_Click);
			// 
			// RssSyncTimer
			// 
			this.RssSyncTimer.Enabled = true;
			this.RssSyncTimer.Interval = 60000;
			this.RssSyncTimer.Tick += new System.EventHandler(this.RssSyncTimer_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(752, 597);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.MainArea,
																		  this.ToolbarPanel,
																		  this.LogSplitter,
																		  this.MainMenu,
																		  this.OutputTabs,
																		  this.sbStatusBar});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "PowerBlog";
			this.WindowState = System.Windows.Forms.FormWindowState.Normal;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			((System.ComponentModel.ISupportInitialize)(this.MainStatusPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusProgressBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusImagePanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.OperationStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DateTimePanel)).EndInit();
			this.OutputTabs.ResumeLayout(false);
			this.BlogTitleArea.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.IETool)).EndInit();
			this.ViewTabs.ResumeLayout(false);
			this.BlogTreeTab.ResumeLayout(false);
			this.ViewDescPanel.ResumeLayout(false);
			this.WebTreeTab.ResumeLayout(false);
			this.ViewDescPanel2.ResumeLayout(false);
			this.RssListTab.ResumeLayout(false);
			this.ViewDescPanel3.ResumeLayout(false);
			this.NewsgroupsTab.ResumeLayout(false);
			this.ViewDescPanel4.ResumeLayout(false);
			this.MainArea.ResumeLayout(false);
			this.DocListContainer.ResumeLayout(false);
			this.ToolbarPanel.ResumeLayout(false);
			this.ToolbarHandlePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
