/*
 * Main window of the blogging client. The constructor opens a log file when the user settings ask
 * for one, subscribes to the shared publish queue, builds the controls and makes the blog tree the
 * selected control. Much of the state is created lazily or falls back to the blog tree: the
 * loaded-blog collection, the web-site list and the selected control are each resolved the first
 * time they are read. Changing the selected control or the log level updates the status text, the
 * view or the menu check marks, and the log level is also written back to the user settings.
 * Disposal clears the blog collections before releasing the designer components.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using System.Web;
using System.Web.Services.Protocols;
using System.IO;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Menus;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2 {
	public partial class MainForm : System.Windows.Forms.Form	{
		public const int ICON_BLOG_CLOSED = 61;
		public const int ICON_BLOG_OPEN = 62;
		private const int IMG_BLOG = 45;
		private const int IMG_WEB = 37;

		/// <summary>
		/// Backing delegate for the LoadStatusUpdate event. It stays null until a handler is added,
		/// which is why RaiseLoadStatusUpdate tests it before invoking.
		/// </summary>
		private LoadStatusUpdateEventHandler loadStatusUpdate;

		private AxSHDocVw.AxWebBrowser IETool;
		private System.Windows.Forms.ContextMenu BlogContextMenu;
		private System.Windows.Forms.MenuItem mnuRemoveBlog;
		private System.Windows.Forms.Label lblWebsListTopPanel;
		private System.Windows.Forms.Label lblRssListTopPanel;
		private System.Windows.Forms.Label lblNgListTopPanel;
		private System.Windows.Forms.ContextMenu PlopContextMenu;
		private System.Windows.Forms.ContextMenu TemplateContextMenu;
		private System.Windows.Forms.ContextMenu ScriptContextMenu;
		private System.Windows.Forms.StatusBarPanel StatusProgressBar;
		private System.Windows.Forms.Timer StatusProgressBarTest;
		private System.Windows.Forms.ContextMenu WebsContextMenu;
		private System.Windows.Forms.ContextMenu RssContextMenu;
		private System.Windows.Forms.ContextMenu NewsgroupContextMenu;
		private System.Windows.Forms.MenuItem WebsContextMenu_Remove;
		private System.Windows.Forms.MenuItem RssContextMenu_Remove;
		private System.Windows.Forms.MenuItem NewsgroupContextMenu_Remove;
		private System.Windows.Forms.TreeView RssTree;
		private System.Windows.Forms.TreeView NntpTree;
		private System.Windows.Forms.MenuItem WebsContextMenu_View;
		private System.Windows.Forms.MenuItem RssContextMenu_View;
		private System.Windows.Forms.MenuItem NewsgroupContextMenu_View;
		private System.Windows.Forms.ToolBarButton tbuttonSep5;
		private System.Windows.Forms.ToolBarButton tbuttonBrowse;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem LogMenuClear;
		private System.Windows.Forms.Timer RssSyncTimer;
		private System.Windows.Forms.ToolBarButton tbuttonSep6;
		private System.Windows.Forms.ToolBarButton tbuttonSync;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem RssContextMenu_Sync;
		private System.Windows.Forms.MenuItem NewsgroupContextMenu_Sync;
		private System.Windows.Forms.MenuItem menuItem4;
		private Crownwood.Magic.Controls.TabPage RssListTab;
		private System.Windows.Forms.ToolBarButton tbuttonRefresh;
		private System.Windows.Forms.ToolBarButton tbuttonStop;
		public System.Windows.Forms.RichTextBox txtLog;
		private System.Windows.Forms.StatusBar sbStatusBar;
		private System.Windows.Forms.StatusBarPanel MainStatusPanel;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusBarPanel DateTimePanel;
		private System.Windows.Forms.StatusBarPanel StatusImagePanel;
		private System.Windows.Forms.ImageList Images16;
		private System.Windows.Forms.StatusBarPanel OperationStatus;
		private System.Windows.Forms.Timer StatusbarTicker;
		private System.Windows.Forms.ImageList Images32;
		private Crownwood.Magic.Controls.TabControl OutputTabs;
		private Crownwood.Magic.Controls.TabPage LogTab;
		private Crownwood.Magic.Controls.TabControl ViewTabs;
		private System.Windows.Forms.PictureBox BlogTitlePic;
		private System.Windows.Forms.Label BlogTitle;
		private System.Windows.Forms.ToolBar MainToolbar;
		private System.Windows.Forms.Panel BlogTitleArea;
		private System.Windows.Forms.Panel MainArea;
		private System.Windows.Forms.ToolBarButton tbuttonNewArticle;
		private System.Windows.Forms.ToolBarButton tbuttonSep1;
		private System.Windows.Forms.ToolBarButton tbuttonAddBlog;
		private System.Windows.Forms.ToolBarButton tbuttonOpenBlog;
		private System.Windows.Forms.ToolBarButton tbuttonSaveBlog;
		private System.Windows.Forms.ToolBarButton tbuttonSep2;
		private System.Windows.Forms.ToolBarButton tbuttonAddPlop;
		private System.Windows.Forms.ToolBarButton tbuttonPublish;
		private System.Windows.Forms.ToolBarButton tbuttonSep3;
		private System.Windows.Forms.ToolBarButton tbuttonUp;
		private System.Windows.Forms.ToolBarButton tbuttonDown;
		private System.Windows.Forms.ToolBarButton tbuttonSep4;
		private System.Windows.Forms.ToolBarButton tbuttonDelete;
		private System.Windows.Forms.Splitter LogSplitter;
		private System.Windows.Forms.Panel ToolbarPanel;
		private System.Windows.Forms.PictureBox ToolbarHandle;
		private System.Windows.Forms.Panel ToolbarHandlePanel;
		private Crownwood.Magic.Controls.TabPage WebTreeTab;
		private Crownwood.Magic.Controls.TabPage BlogTreeTab;
		private Crownwood.Magic.Controls.TabPage NewsgroupsTab;
		private BlogTreeView BlogTree;
		private System.Windows.Forms.Label lblBlogListTopPanel;
		private System.Windows.Forms.TreeView WebTree;
		private System.Windows.Forms.Button cmdHideViewDesc;
		private System.Windows.Forms.Button cmdHideViewDesc2;
		private System.Windows.Forms.Button cmdHideViewDesc3;
		private System.Windows.Forms.Button cmdHideViewDesc4;
		private System.Windows.Forms.Panel ViewDescPanel;
		private System.Windows.Forms.Button ViewDescAddButton;
		private System.Windows.Forms.Panel ViewDescPanel2;
		private System.Windows.Forms.Panel ViewDescPanel3;
		private System.Windows.Forms.Panel ViewDescPanel4;
		private System.Windows.Forms.Button ViewDescAddButton2;
		private System.Windows.Forms.Button ViewDescAddButton3;
		private System.Windows.Forms.Button ViewDescAddButton4;
		private System.Windows.Forms.Label lblViewDesc;
		private System.Windows.Forms.Label lblViewDesc2;
		private System.Windows.Forms.Label lblViewDesc3;
		private System.Windows.Forms.Label lblViewDesc4;
		internal Crownwood.Magic.Controls.TabControl DocList;
		private System.Windows.Forms.Splitter ViewSplitter;
		private Crownwood.Magic.Menus.MenuControl MainMenu;
		private System.Windows.Forms.ContextMenu LogContextMenu;
		private System.Windows.Forms.MenuItem LogMenuCopy;
		private System.Windows.Forms.MenuItem LogMenuCopyAll;
		private System.Windows.Forms.Panel DocListContainer;
		private System.Windows.Forms.OpenFileDialog OpenDialog;
		private System.Windows.Forms.SaveFileDialog SaveDialog;
		private System.Windows.Forms.Splitter BlogsArticlesSplitter;

		private Hashtable QueueItems = new Hashtable();
		private Hashtable QueueEventHandlers = new Hashtable();
		/// <summary>
		/// Cache for the LoadedBlogs property, filled from BlogTree on its first read.
		/// </summary>
		private BlogCollection clnLoadedBlogs = null;
		/// <summary>
		/// Backing field for WebSites. It is created empty on first access, so callers of the
		/// property never see null.
		/// </summary>
		private System.Collections.Specialized.NameValueCollection clnWebSites = null;
		private System.Windows.Forms.Control ctrlSelectedControl = null;
		/// <summary>
		/// Public and created at construction, so other code can add feeds before any tree is
		/// filled.
		/// </summary>
		public BlogCollection RssBlogs = new BlogCollection();
		public BlogCollection NntpBlogs = new BlogCollection();
		/// <summary>
		/// Read from the user settings when the form is constructed. The LogLevel setter keeps this
		/// field and the setting in step afterwards.
		/// </summary>
		private LogLevel llLogLevel = App.UserViewSettings.LogLevel;
		private string RealStatusText = "";
		/// <summary>
		/// The current status, followed by five earlier status slots. All start as Idle.
		/// </summary>
		private MainForm.StatusType stCurrentStatus = MainForm.StatusType.Idle;
		private MainForm.StatusType stPreviousStatus0 = MainForm.StatusType.Idle;
		private MainForm.StatusType stPreviousStatus1 = MainForm.StatusType.Idle;
		private MainForm.StatusType stPreviousStatus2 = MainForm.StatusType.Idle;
		private MainForm.StatusType stPreviousStatus3 = MainForm.StatusType.Idle;
		private MainForm.StatusType stPreviousStatus4 = MainForm.StatusType.Idle;
		internal int bStatus_OpeningBlog = 0;
		internal int bStatus_OpeningPost = 0;
		internal int bStatus_OpeningPlop = 0;
		internal int bStatus_SavingBlog = 0;
		internal int bStatus_EditingPost = 0;
		internal int bStatus_EditingPlop = 0;
		internal int bStatus_PublishingBlog = 0;
		internal int bStatus_PublishingPost = 0;
		internal int bStatus_Finding = 0;
		internal int bStatus_FindingReplacing = 0;
		private int iStatusIconToggle = 0;
		/// <summary>
		/// Stays null unless LogToFile is set when the constructor runs.
		/// </summary>
		private FileStream LogFile = null;
		private StreamWriter LogFileWriter = null;
		public bool Initialized = false;
		private short progress = 0;
		private Pen ProgressPen = new Pen(SystemColors.ControlDark);
		private bool bMenuToggle = false;
		private int iBlogEnumerator = 0;
		public Hashtable OpenedTemplateEditors = new Hashtable();
		public Hashtable OpenedScriptEditors = new Hashtable();
		private Hashtable EditorWindowEventHandlers = new Hashtable();
		private bool bLogFontResetting = false;

		public MainForm() {
			// FileMode.Create replaces any log left from an earlier run, so each start begins with
			// an empty PowerBlog.log in the application folder.
			if ( App.UserViewSettings.LogToFile ) LogFile = File.Open(App.AppDir + @"\PowerBlog.log", FileMode.Create, FileAccess.Write);

			// These handlers attach to the application-wide publish queue, so its queue events
			// reach this form instance.
			App.PublishQueue.RequestExit += new EventHandler(PublishQueue_RequestExit);
			App.PublishQueue.StartingQueueItem += new PublishQueue.QueueEventHandler(PublishQueue_StartingQueueItem);
			App.PublishQueue.StoppedQueueItem += new PublishQueue.QueueEventHandler(PublishQueue_StoppedQueueItem);

			InitializeComponent();

			// This runs after InitializeComponent, so BlogTree already exists when the setter
			// refreshes the status text and the view.
			SelectedControl = BlogTree;
		}

		// Program-defined events

		public event LoadStatusUpdateEventHandler LoadStatusUpdate {
			// Both accessors are synchronized on this form instance, so handlers can be added or
			// removed from other threads without losing an update to the delegate field loadStatusUpdate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { loadStatusUpdate += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { loadStatusUpdate -= value; }
		}

		/// <summary>
		/// Passes this form as the sender and an empty argument array. Nothing happens when no
		/// handler is attached.
		/// </summary>
		private void RaiseLoadStatusUpdate(string Status, short Progress1to100) {
			if ( loadStatusUpdate != null ) loadStatusUpdate(this, new StatusUpdateEventArgs(Status, Progress1to100, new object[0]));
		}

		/// <summary>
		/// The first read stores a reference to BlogTree's own collection, so later reads return
		/// that same object rather than a copy. Dispose clears it through BlogTree.LoadedBlogs,
		/// which empties this cached collection too.
		/// </summary>
		public BlogCollection LoadedBlogs {
			get {
				if ( clnLoadedBlogs == null ) clnLoadedBlogs = BlogTree.LoadedBlogs;
				return clnLoadedBlogs;
			}
		}

		public System.Collections.Specialized.NameValueCollection WebSites {
			get {
				if ( clnWebSites == null ) clnWebSites = new System.Collections.Specialized.NameValueCollection();
				return clnWebSites;
			}
		}

		/// <summary>
		/// Returns the shared settings object itself, so changes made through this property change
		/// App.UserViewSettings.
		/// </summary>
		public ViewConfig ViewSettings {
			get { return App.UserViewSettings; }
		}

		/// <summary>
		/// Gives the control hosted in the active document tab.
		/// </summary>
		public System.Windows.Forms.Control SelectedTabControl {
			get {
				// Any exception, for example when no tab is selected and SelectedTab cannot be
				// read, is turned into a null result instead of being passed to the caller.
				try {
					return DocList.SelectedTab.Control;
				} catch {
					return null;
				}
			}
			set {
				// Tabs are compared by reference and the first tab hosting the given control wins.
				// If the control is in tab 2 of 3, SelectedIndex becomes 2 and the loop stops.
				for ( int i = 0; i < DocList.TabPages.Count; i++ ) {
					if ( DocList.TabPages[i].Control == value ) {
						DocList.SelectedIndex = i;
						return;
					}
				}
				// Reached when no tab hosts the given control, for example a control that was
				// never added to DocList.
				throw new Exception("Specified control not found.");
			}
		}

		public System.Windows.Forms.Control SelectedControl {
			get {
				System.Windows.Forms.Control ctrl = ctrlSelectedControl;
				// Falls back to the blog tree while nothing is stored, so assigning null makes
				// BlogTree the effective selection again.
				if ( ctrl == null ) ctrl = BlogTree;
				return ctrl;
			}
			set {
				// The status text and the view are refreshed on every assignment, even when the
				// same control is assigned again.
				ctrlSelectedControl = value;
				ResetStatusText();
				UpdateView();
			}
		}

		public LogLevel LogLevel {
			get { return llLogLevel; }
			// Keeps the field, the stored user setting and the Log Level menu in step.
			set {
				llLogLevel = value;
				App.UserViewSettings.LogLevel = value;
				// The lookup keys must match the menu captions exactly, including the &
				// accelerator markers. The four comparisons check exactly the menu item that
				// matches the new level and uncheck the other three.
				MainMenu.MenuCommands["&View"].MenuCommands["Log"].MenuCommands["Log &Level"].MenuCommands["&NONE"].Checked = ( value == LogLevel.NONE );
				MainMenu.MenuCommands["&View"].MenuCommands["Log"].MenuCommands["Log &Level"].MenuCommands["&BASIC"].Checked = ( value == LogLevel.BASIC );
				MainMenu.MenuCommands["&View"].MenuCommands["Log"].MenuCommands["Log &Level"].MenuCommands["DE&TAILED"].Checked = ( value == LogLevel.DETAILED );
				MainMenu.MenuCommands["&View"].MenuCommands["Log"].MenuCommands["Log &Level"].MenuCommands["DE&BUG"].Checked = ( value == LogLevel.DEBUG );
			}
		}

		/// <summary>
		/// The collections are cleared only on an explicit dispose (disposing is true), and this
		/// happens before the components container releases the controls it owns.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if ( disposing ) {
				// Empties the collection that BlogTree owns, which is also the object cached in
				// clnLoadedBlogs.
				BlogTree.LoadedBlogs.Clear();
				RssBlogs.Clear();
				if ( components != null ) components.Dispose();
			}
			base.Dispose(disposing);
		}
	}

}
