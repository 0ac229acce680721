/*
 * Handles the main window's menu commands, its logging and its start-up sequence, and exports
 * plops, synchronizes blogs and routes publish queue events. Most menu handlers find a plop,
 * article or blog from the current selection or the selected blog tree node, do nothing when none
 * is found, and pass it to a helper. Log filters by level, adds a prefix by severity, can write to
 * a log file kept open in LogFileWriter, and appends to txtLog. MainForm_Load checks for updates,
 * sets up the view, loads user defaults, sets Initialized, then starts background synchronization
 * and opens files given as startup arguments.
 */
namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;
	using System.IO;
	using Galvirel.Applications.PowerBlog.BlogObjects;
	using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
	using Galvirel.Applications.PowerBlog.Controls;
	using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
	using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
	using Galvirel.Applications.PowerBlog.PersonalClient2.net.powerblog.services.version;
	using AxSHDocVw;

	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Main Menu Event Handlers

		//
		// Plop Menu actions
		//

		//
		// Import all articles from the remote blog
		//
		public void MainMenuPlopImport_All_Articles_Click(object sender, System.EventArgs e)
		{
			// The plop comes from the selection first; when only a blog is selected, its
			// DefaultPlop is used, and with neither nothing is imported.
			Plop p = null;

			if (SelectedPlop != null)
				p = SelectedPlop;
			else if (SelectedBlog != null)
				p = SelectedBlog.DefaultPlop;

			if (p != null)
				p.ImportAllPosts();
		}

		public void MainMenuPlopImport_Templates_Click(object sender, System.EventArgs e)
		{
			// The plop is found the same way as for importing articles: the selected plop, else
			// the selected blog's DefaultPlop.
			Plop p = null;

			if (SelectedPlop != null)
				p = SelectedPlop;
			else if (SelectedBlog != null)
				p = SelectedBlog.DefaultPlop;


			if (p != null)
				ImportRemoteTemplates(p);
		}

		public void MainMenuPlopRename_Click(object sender, System.EventArgs e)
		{
			Plop p = SelectedPlop;
			if (p != null)
			{
				InputBox InputForm = new InputBox();
				InputForm.Caption = "Rename Plop";
				InputForm.Message = "Enter the plop name below:";
				InputForm.Value = p.Name;
				if (InputForm.ShowDialog() != DialogResult.Cancel)
				{
					// A blank or whitespace-only entry keeps the old name; a non-blank entry is
					// stored as typed, without trimming.
					if (InputForm.Value.Trim() != "")
						p.Name = InputForm.Value;
				}
			}
		}

		public void MainMenuPlopConfiguration_Click(object sender, System.EventArgs e)
		{
			Plop p;
			// Unlike the rename and import handlers, this resolves the plop from the selected blog
			// tree node rather than SelectedPlop.
			p = BlogTree.PlopFromNode(BlogTree.SelectedNode);
			if (p != null)
				ShowPlopConfigUI(p);
		}

		public void MainMenuPlopDescription_Click(object sender, System.EventArgs e)
		{
			Plop p;
			p = BlogTree.PlopFromNode(BlogTree.SelectedNode);

			if (p != null)
				ShowPlopDescriptionDialog(p);
		}

		public void MainMenuPlopTemplatesTemplate_Editor_Click(object sender, System.EventArgs e)
		{
			Plop p;
			p = BlogTree.PlopFromNode(BlogTree.SelectedNode);

			if (p != null)
			{
				ShowTemplateEditor(p);
			};
		}

		public void MainMenuPlopTemplatesNew_Template_Click(object sender, System.EventArgs e)
		{
			Plop p;
			p = BlogTree.PlopFromNode(BlogTree.SelectedNode);

			if (p != null)
			{
				// The editor returned by ShowTemplateEditor is the one that starts the new
				// template, so the editor opens for this plop first.
				TemplateEditor te = ShowTemplateEditor(p);
				te.StartNewTemplate();
			};

		}

		public void MainMenuPlopTemplatesEdit_Template_Click(object sender, System.EventArgs e)
		{
			if (BlogTree.IsTemplateNode(BlogTree.SelectedNode))
				ShowTemplateEditor(BlogTree.SelectedNode);
		}

		public void MainMenuPlopTemplatesDelete_Template_Click(object sender, System.EventArgs e)
		{
			// Both the template and its plop are read from the same selected node; the template is
			// removed only when both resolve.
			var t = BlogTree.TemplateFromNode(BlogTree.SelectedNode);
			Plop p = BlogTree.PlopFromNode(BlogTree.SelectedNode);
			if ((t != null) && (p != null))
				p.Templates.Remove(t);

		}
		public void MainMenuPlopScriptsScript_Editor_Click(object sender, System.EventArgs e)
		{
			Plop p;
			p = BlogTree.PlopFromNode(BlogTree.SelectedNode);

			if (p != null)
				ShowScriptEditor(p);
		}

		public void MainMenuPlopDisable_Click(object sender, System.EventArgs e)
		{
			Plop p = SelectedPlop;

			if (p != null)
			{
				// The flag is toggled, so this handler serves both the Enable and the Disable menu
				// items.
				p.PublishEnabled = !p.PublishEnabled;

				if (p.PublishEnabled)
				{
					// After enabling, the item still captioned "Enable" is looked up and renamed
					// "Disable"; after disabling, the reverse happens, so the caption always names
					// the next action.
					Crownwood.Magic.Menus.MenuCommand mc = MenuCmdByName(new string[]{"Plop", "Enable"});
					if (mc != null)
						mc.Text = "Disable";
				}
				else
				{
					Crownwood.Magic.Menus.MenuCommand mc = MenuCmdByName(new string[] { "Plop", "Disable" });
					if (mc != null)
						mc.Text = "Enable";
				}
				UpdateView();
			}
		}

		public void MainMenuPlopEnable_Click(object sender, System.EventArgs e)
		{
			// Enabling is the same toggle as disabling, so the Disable handler does the work.
			MainMenuPlopDisable_Click(sender, e);
		}

		public void MainMenuPlopRemove_Plop_Click(object sender, System.EventArgs e)
		{
			int i;
			Plop plop;
			plop = SelectedPlop;
			if ((plop != null))
			{
				switch (MessageBox.Show(this, "Are you sure you want to remove the plop \"" + plop.Name + " (" + plop.Id + ")\"?", "Remove Plop?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
				{
					case DialogResult.No:
						return;
					case DialogResult.Cancel:
						return;
				}

				// Only the first BlogBrowser tab showing the plop's owner blog unloads the plop's
				// configuration; the loop stops there.
				for (i = 0; i < DocList.TabPages.Count; i++)
				{
					if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
					{
						if (((BlogBrowser)DocList.TabPages[i].Control).Blog == plop.OwnerBlog)
						{
							((BlogBrowser)DocList.TabPages[i].Control).UnloadPlopConfig(plop);
							break;
						}
					}
				}
                // The plop is taken out of its owner blog only after any open browser has unloaded
                // its configuration.
                plop.OwnerBlog.Plops.Remove(plop);
			}
		}

		public void MainMenuArticlePublish_Article_Click(object sender, System.EventArgs e)
		{
			Article a;
			a = SelectedArticle;
			if (a != null)
				PostArticle(a, true);
		}

		public void MainMenuArticleEdit_Article_Click(object sender, System.EventArgs e)
		{
			if (SelectedArticle != null)
				OpenArticle(SelectedArticle);
		}

		public void MainMenuArticlePrevious_Article_Click(object sender, System.EventArgs e)
		{
		    // SelectedBlog is checked before SelectedBlogBrowser is used; the move happens only
		    // when the browser reports a previous article exists.
		    if ((SelectedBlog != null) && SelectedBlogBrowser.CanSelectPreviousArticle)
				SelectedBlogBrowser.SelectPreviousArticle();
		}

		public void MainMenuArticleNext_Article_Click(object sender, System.EventArgs e)
		{
			if ((SelectedBlog != null) && SelectedBlogBrowser.CanSelectNextArticle)
				SelectedBlogBrowser.SelectNextArticle();
		}

		public void MainMenuArticleDelete_Article_Click(object sender, System.EventArgs e)
		{
			if (SelectedArticle != null)
				QueryDeleteSelectedArticle();
		}

		public void MainMenuArticleView_In_Browser_Click(object sender, System.EventArgs e)
		{
			if (SelectedArticle != null)
				OpenBrowser(SelectedArticle.Url);
		}

		public void MainMenuArticleView_In_External_Browser_Click(object sender, System.EventArgs e)
		{
			if (SelectedArticle != null)
				App.OpenExternalBrowser(SelectedArticle.Url);
		}

		public void MainMenuToolsOptions_Click(object sender, System.EventArgs e)
		{
			ShowOptionsDialog();
		}

		public void MainMenuToolsDownload_More_Plops_Click(object sender, System.EventArgs e)
		{
			// The current product version is URL-encoded into the query string of the page that is
			// opened.
			OpenBrowser("http://www.publisher.example/plops/?inApp=true&version=" + Util.UrlEncode(Application.ProductVersion));
		}

		public void MainMenuToolsSelect_A_Blog_Host_Click(object sender, System.EventArgs e)
		{
			OpenBrowser("http://www.publisher.example/hosts/?inApp=true&version=" + Util.UrlEncode(Application.ProductVersion));
		}

		public void MainMenuHelpContents_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("TODO: MainMenuHelpContents");
		}

		public void MainMenuHelpSearch_For_Help_On_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("TODO: MainMenuHelpSearch_For_Help_On");
		}

		public void MainMenuHelpDiscussion_Click(object sender, System.EventArgs e)
		{
			OpenNewsgroup("news://news.publisher.example/publisher.discussion");
		}

		public void MainMenuHelpAbout_Click(object sender, System.EventArgs e)
		{
			// The splash screen is reused as the About box and shown modeless, so the main window
			// stays usable.
			SplashScreen SS = new SplashScreen();
			SS.ShowingAbout = true;
			SS.Show();
		}

		public void MainMenuHelpReport_a_Bug_Click(object sender, System.EventArgs e)
		{
			ShowBugReport();
		}
		#endregion

		#region PowerBlog Methods
		public void Log(string Text, LogLevel Level, LogEventSeverity Severity)
		{
			// Messages whose level is above the configured LogLevel are dropped before any focus
			// change or file write.
			if (Level > LogLevel)
			{
				return;
			}


			bool lost_focus = false;
            // The active control is captured before the log takes focus, so focus can be handed
            // back to it when FocusLogWindow moved focus to the log tab.
            Control previousControl = ActiveControl;

			// Because == binds tighter than &, the log tab is brought forward only when
			// FocusLogWindow is on and LogTab is visible.
			if (App.UserViewSettings.FocusLogWindow & LogTab.Visible == true)
			{

				lost_focus = true;
				OutputTabs.SelectedTab = LogTab;
				LogTab.Focus();
				txtLog.Focus();
			}

			// Messages of MajorError severity or higher focus the log and beep, whether or not
			// FocusLogWindow is set.
			if (Severity >= LogEventSeverity.MajorError)
			{
				txtLog.Focus();
				App.Beep();
			}

			// Only Error, MajorError and CriticalError get a prefix; for example, severity Error
			// with text "timeout" is written as "Error: timeout", while other severities are
			// written unchanged.
			switch (Severity)
			{
				case LogEventSeverity.Error:
					Text = "Error: " + Text;
					break;
				case LogEventSeverity.MajorError:
					Text = "Major Error: " + Text;
					break;
				case LogEventSeverity.CriticalError:
					Text = "CRITICAL ERROR: " + Text;
					break;
			}

			// The file copy receives the prefixed text but not the line break that txtLog gets.
			if (App.UserViewSettings.LogToFile)
			{
				if (LogFileWriter == null)
				{
					// The writer is made on the first message written while LogToFile is on (the
					// file too, if LogToFile was off at start); the header lines are written once
					// per writer, and each entry is flushed at once so the file stays current.
					if (LogFile == null) LogFile = File.Open(App.AppDir + @"\PowerBlog.log", FileMode.Create, FileAccess.Write);
					LogFileWriter = new StreamWriter(LogFile);
					LogFileWriter.WriteLine(Application.ProductName + " " + Application.ProductVersion + " Log File created on " + DateTime.Now.ToString());
					LogFileWriter.WriteLine("_____________________________________________________________________\r\n");
				}

				LogFileWriter.WriteLine(Text);
				LogFileWriter.Flush();
			}
            // The caret is moved to the end and scrolled there before appending, so the new line
            // is added at the bottom in view.
            txtLog.SelectionLength = 0;
			txtLog.SelectionStart = txtLog.Text.Length;
			txtLog.ScrollToCaret();
			txtLog.AppendText(Text + "\r\n");
			// Focus goes back only when this call moved it to the log tab; a beep-only focus
			// change for major errors is not undone.
			if (lost_focus && previousControl != null)
			{
				previousControl.Focus();
			}

		}
		public void Log(string Text, LogLevel Level)
		{
			// Messages logged with only a level get Normal severity, so no prefix.
			Log(Text, Level, LogEventSeverity.Normal);
		}

		public void Log(string Text)
		{
			// Plain messages use LogNormal level and Normal severity.
			Log(Text, LogLevel.LogNormal, LogEventSeverity.Normal);
		}

		private void txtLog_Enter(object sender, EventArgs e)
		{
			txtLog.Focus();
			// Whenever the log gains focus, the caret goes to the end of the text and the view
			// scrolls to it.
			txtLog.Select(txtLog.TextLength, 0);
			txtLog.ScrollToCaret();

		}

		public void OpenNewsgroup(string groupUrl)
		{
			App.OpenNewsgroup(groupUrl);
		}

		private bool CBln(object expr)
		{
			return App.CBln(expr);
		}

		#endregion PowerBlog Methods

		#region ControlEvents
		/// <summary>
		/// Method that's called to exec the auto save option.
		/// </summary>
		public void ExecAutoSaveBlog(Blog blog)
		{
			// Nothing is saved or logged when AutoSaveBlogs is off; otherwise the blog is saved to
			// its SourceFile, logged at verbose level.
			if (UserConfig.AutoSaveBlogs)
			{
				Log("Autosaving blog \"" + blog.Name + "\" (" + blog.Id + ")  to file " + blog.SourceFile + "...", LogLevel.LogVerbose);
				blog.Save();
			}
		}
		#endregion

		#region LoadEvents
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			#region Version Checking
			// The numbers passed to RaiseLoadStatusUpdate rise through loading: 40, 50, 60, 65,
			// 70, 80, 90.
			RaiseLoadStatusUpdate("Checking for PowerBlog updates", 40);

			if (UserConfig.AutoUpdate)
			{
				// Offline, or with the version service unavailable, the check is logged as failed and
				// loading goes on.
				try
				{
					var versionSvc = new VersionSvc();
					// The latest version is only fetched when the service reports that the running
					// ProductVersion is not current.
					if (!versionSvc.isCurrentVersion("YOUR_VERSION_SERVICE_KEY", "PowerBlog.PersonalClient.2", Application.ProductVersion))
					{
						string currentVer = versionSvc.getCurrentVersion("YOUR_VERSION_SERVICE_KEY", "PowerBlog.PersonalClient.2");
						// An empty or null version string skips the prompt. A non-empty string that is
						// not in System.Version form throws here and is logged by the catch below.
						if (currentVer != "" && currentVer != null)
						{
							System.Version version = new System.Version(currentVer);
							string currentURL = versionSvc.getCurrentDownloadURL("YOUR_VERSION_SERVICE_KEY", "PowerBlog.PersonalClient.2");
							// Choosing Yes opens the download page, closes the form and returns,
							// so none of the rest of the load runs.
							if (MessageBox.Show(this, "There is a newer version of PowerBlog available for download.\r\n\r\nCURRENT VERSION: " + currentVer + "\r\n\r\nINSTALLED VERSION: " + Application.ProductVersion + "\r\n\r\nDo you wish to download and install this version?", "Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								App.OpenExternalBrowser(currentURL);
								Close();
								return;
							}
						}
					}
				}
				catch (Exception x)
				{
					Log("The check for PowerBlog updates failed: " + x.Message, LogLevel.Normal, LogEventSeverity.Error);
				}
			}

			RaiseLoadStatusUpdate("Checking for plop updates", 50);

			if (UserConfig.AutoInstallPlopUpdates)
			{
				// Remote plop types are set to load only if the local plop types loaded; otherwise
				// an error is shown and loading continues.
				if (Globals.PlopTypesLoaded)
				{
					Globals.AutoLoadRemotePlopTypes = true;
				}
				else
				{
                    MessageBox.Show(this, "Plop types not loaded. Please reinstall PowerBlog.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			#endregion

			object nullParam = null;
            // The embedded browser is sent to a blank page; the four null arguments leave
            // Navigate's optional settings unset.
            IETool.Navigate("about:blank", ref nullParam, ref nullParam, ref nullParam, ref nullParam);

			RaiseLoadStatusUpdate("Loading", 60);
        
			ConfigToolbar();
			ConfigMenu();
			AddMouseMoveEventHandlers(); 
			RaiseLoadStatusUpdate("Retrieving Font List", 65);

			App.SystemFonts = System.Drawing.FontFamily.Families;

			RaiseLoadStatusUpdate("Initializing Scripter", 70);
			Util.ResetScriptControl();

			RaiseLoadStatusUpdate("Setting up view", 80);
			// The toolbar resize handler is called once by hand so the toolbar is laid out before
			// the window is shown.
			MainToolbar_Resize(this, new EventArgs());
			DocList.Appearance =  Crownwood.Magic.Controls.TabControl.VisualAppearance.MultiDocument;
			

			Log("PowerBlog Personal Client 2\r\nThe Essential Weblog Publishing Client\r\n");

            OpenDialog.InitialDirectory = App.UserDir;
            SaveDialog.InitialDirectory = App.UserDir;

			Crownwood.Magic.Menus.MenuCommand mc = null;

			// The View menu check marks are set from the saved view settings so they match the
			// current state.
			mc = MenuCmdByName(new string[]{"View", "AutoPreview"});
			mc.Checked = App.UserViewSettings.AutoPreview;

			mc = MenuCmdByName(new string[]{"View", "Preview Pane"});
			mc.Checked = App.UserViewSettings.DisplayPreviewPane;

			mc = MenuCmdByName(new string[]{"View", "Highlight Hover"});
			mc.Checked = App.UserViewSettings.ArticleListHoverRows;

			

			RaiseLoadStatusUpdate("Loading user default blogs, feeds, etc", 90);
			// User defaults are loaded before the sync loops below, which go through LoadedBlogs,
			// RssBlogs and NntpBlogs.
			LoadUserDefaults(); 

			ViewTabs.SelectedTab = WebTreeTab;
			ViewTabs.SelectedTab = BlogTreeTab;

    #region Resize View
			// A maximized window ignores the saved bounds; otherwise each saved value of zero
			// counts as unset and keeps the default, so a saved Top or Left of exactly 0 is not
			// restored.
			if (ViewSettings.MainForm_Maximize)
			{
				WindowState = FormWindowState.Maximized;
			}
			else
			{
				if (ViewSettings.MainForm_Top != 0)
					this.Top = ViewSettings.MainForm_Top;

				if (ViewSettings.MainForm_Left != 0)
					this.Left = ViewSettings.MainForm_Left;

				if (ViewSettings.MainForm_Height != 0)
					this.Height = ViewSettings.MainForm_Height;

				if (ViewSettings.MainForm_Width != 0)
					this.Width = ViewSettings.MainForm_Width;

			}
    #endregion
			// Initialized is set after the view and defaults are ready and before background
			// synchronization starts.
			Initialized = true;

			#region Sync Blogs
			int i, j;
			// Each plop with SynchronizeOnLoad set is logged and started with Async_Synchronize;
			// the same is done for RSS and NNTP blogs below.
			for (i = 0; i < LoadedBlogs.Count; i++)
			{
				for (j = 0; j < LoadedBlogs[i].Plops.Count; j++)
				{
					if (LoadedBlogs[i].Plops[j].SynchronizeOnLoad)
					{
						Log("Synchronizing " + LoadedBlogs[i].Name + " : " + LoadedBlogs[i].Plops[j].Name + " in the background.");
						LoadedBlogs[i].Plops[j].Async_Synchronize();
					}
				}
			}

			for (i = 0; i < RssBlogs.Count; i++)
			{
				for (j = 0; j < RssBlogs[i].Plops.Count; j++)
				{
					if (RssBlogs[i].Plops[j].SynchronizeOnLoad)
					{
						Log("Synchronizing " + RssBlogs[i].Name + " : " + RssBlogs[i].Plops[j].Name + " in the background.");
						RssBlogs[i].Plops[j].Async_Synchronize();
					}
				}
			}


			for (i = 0; i < NntpBlogs.Count; i++)
			{
				for (j = 0; j < NntpBlogs[i].Plops.Count; j++)
				{
					if (NntpBlogs[i].Plops[j].SynchronizeOnLoad)
					{
						Log("Synchronizing " + NntpBlogs[i].Name + " : " + NntpBlogs[i].Plops[j].Name + " in the background.");
						NntpBlogs[i].Plops[j].Async_Synchronize();
					}
				}
			}
 
			#endregion

			#region StartupArgs support
			// Only startup arguments that are existing files are handled; the extension is
			// lowercased and trimmed, so ".BLOG " matches ".blog", and other extensions are
			// ignored.
			foreach (string startArg in App.StartupArgs)
			{
				if (File.Exists(startArg))
				{
					switch (Galvirel.MiscUtil.GetFileExtension(startArg).ToLower().Trim())
					{
						case ".blog":
							OpenBlog(startArg);
							break;
						case ".ba":
							XmlDocument x = new XmlDocument();
							// With XmlResolver set to null, external resources referenced by the
							// article file are not fetched while it loads.
							x.XmlResolver = null;
							x.Load(startArg);
							var b = new Blog();
							// The "/article" root element is imported into a new, unsaved Blog
							// with a fresh article id, and that blog's first article is opened.
							b.ImportArticles(true, Blog.ImportDuplicateIdOption.GenerateNewArticleId, new XmlNode[] { x.SelectSingleNode("/article") });
							OpenArticle(b.Articles[0]);
							break;
						case ".plop":
							ShowImportPlopDialog(startArg);
							break;
					}
				}
			}
			#endregion

        }
		#endregion

		#region Plops

		#region Plop Exporting
		public bool ExportSelectedPlop()
		{
			Plop plop = this.SelectedPlop;
			if (plop == null)
				return false;

			return ExportPlop(plop);

		}

		public bool ExportPlop(Plop plop)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Title = "Export Plop: " + plop.Name;
			sfd.Filter = "Plop files (*.plop)|*.plop";
			// Characters not allowed in Windows file names are removed from the suggested name;
			// for example "News: Daily?" becomes "News Daily.plop".
			sfd.FileName = plop.Name.Replace(":", "").Replace(@"\", "").Replace("/", "").Replace("*", "").Replace("\"", "").Replace("?", "").Replace(">", "").Replace("<", "").Replace("|", "") + ".plop";

			if (sfd.ShowDialog(this) == DialogResult.Cancel)
				return false;

			return ExportPlop(plop, sfd.FileName);

		}

		public bool ExportPlop(Plop plop, string destFile)
		{
			try
			{
				XmlDocument x = new XmlDocument();
				// The plop's XML is reparsed into a new document so it can be saved as a
				// standalone file.
				x.LoadXml(plop.PlopNode.OuterXml);
				x.Save(destFile);
				return true;
			}
			catch (Exception ex)
			{
                // Any load or save error is shown to the user and turns into a false result rather
                // than an exception.
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		public bool ExportSelectedBlogPlops()
		{
			Blog blog = this.SelectedBlog;

			if (blog == null)
				return false;

			// A blog without plops counts as a failed export.
			if (blog.Plops.Count == 0)
				return false;

			PlopList Plops = blog.Plops;
			bool Success = true;
			int i;

			// Each plop gets its own save dialog; a cancel or failure marks the result false but
			// the remaining plops are still offered.
			for (i = 0; i < Plops.Count; i++)
			{
				Plop plop = Plops[i];
				if (!(ExportPlop(plop)))
					Success = false;
			}

			return Success;
		}
		#endregion

		#endregion

		#region StatusBarProgress Code
		public short Progress
		{
			get
			{
				return progress;
			}
			set
			{
				// The value is written to the status bar text and to the publish queue's Progress,
				// and PaintStatusProgressBar uses it as the bar width in pixels.
				progress = value;
				StatusProgressBar.Text = value.ToString();
				App.PublishQueue.Progress = value;
			}
		}


		private void PaintStatusProgressBar(System.Windows.Forms.StatusBarDrawItemEventArgs sbdevent)
		{
			
			Graphics g;
			g = sbdevent.Graphics;
			// The bar starts 5 pixels right of the first panel and is 12 pixels tall; with a
			// 200-pixel panel and progress 50 it fills x 205 to 255 at y 6.
			g.FillRectangle(ProgressPen.Brush, sbStatusBar.Panels[0].Width + 5, 6, progress, 12);

		}
		#endregion StatusBarProgress Code

		#region SynchronizeBlog
		public void SynchronizeBlog(Blog blog)
		{
			if (blog == null)
				return;

			Plop.PlopEventHandler handlePlopSynchronizeStarted = new Plop.PlopEventHandler(Blog_PlopSynchronizeStarted);
			// The three handlers are attached only for the length of Synchronize and removed
			// afterwards, so repeated calls do not pile up duplicate handlers on the blog.
			blog.PlopSynchronizeStarted += handlePlopSynchronizeStarted;

			StatusUpdateEventHandler handlePlopSynchronizeProgress = new StatusUpdateEventHandler(Blog_PlopSynchronizeProgress);
			blog.PlopSynchronizeProgress += handlePlopSynchronizeProgress;

			Plop.PlopEventHandler handlePlopSynchronizeSyncFinished = new Plop.PlopEventHandler(Blog_PlopSynchronizeStopped);
			blog.PlopSynchronizeStopped += handlePlopSynchronizeSyncFinished;

			blog.Synchronize();

			blog.PlopSynchronizeStarted -= handlePlopSynchronizeStarted;
			blog.PlopSynchronizeProgress -= handlePlopSynchronizeProgress;
			blog.PlopSynchronizeStopped -= handlePlopSynchronizeSyncFinished;

			int i;
			// Every BlogBrowser tab showing this blog resets its article list; unlike plop removal
			// there is no break, so all matching tabs are refreshed.
			for (i = 0; i < DocList.TabPages.Count; i++)
			{
				if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
				{
					if (((BlogBrowser)DocList.TabPages[i].Control).Blog == blog)
					{
						((BlogBrowser)DocList.TabPages[i].Control).ResetArticleList();
					} 
				}
			} 
		}
		#endregion SynchronizeBlog

		#region PublishQueue Event Handlers

		private void PublishQueue_StartingQueueItem(object sender, PublishQueue.QueueEventArgs e)
		{
			PublishQueueItem qi = e.Item;

			// The class and action select which events are wired; any pair not listed here is
			// started without wiring.
			switch	(qi.Class)
			{
				case QueueItemClass.Plop:
					switch (qi.Action)
					{
					case QueueItemAction.PublishBlog:
						WirePlopPublishBlog(qi);
						break;
					}
					break;
				case QueueItemClass.Blog:
					switch (qi.Action)
					{
						case QueueItemAction.PublishBlog:
							WireBlogPublishBlog(qi);
							break;
					}
					break;
				case QueueItemClass.Article:
					switch (qi.Action)
					{
						case QueueItemAction.PublishArticle:
						// Publishing and updating an article share the same wiring.
						case QueueItemAction.UpdateArticle:
							WireArticlePostArticle(qi);
							break;
					}
					break;
			}
		}

		private void PublishQueue_StoppedQueueItem(object sender, PublishQueue.QueueEventArgs e)
		{
			PublishQueueItem qi = e.Item;

			// This mirrors the start handler case by case, so each pair wired when an item starts
			// is unwired when it stops; a pair added to one handler must be added to the other
			// too.
			switch	(qi.Class)
			{
				case QueueItemClass.Plop:
					switch (qi.Action)
					{
					case QueueItemAction.PublishBlog:
						UnwirePlopPublishBlog(qi);
						break;
					}
					break;
				case QueueItemClass.Blog:
					switch (qi.Action)
					{
						case QueueItemAction.PublishBlog:
							UnwireBlogPublishBlog(qi);
							break;
					}
					break;
				case QueueItemClass.Article:
					switch (qi.Action)
					{
						case QueueItemAction.PublishArticle:
						case QueueItemAction.UpdateArticle:
							UnwireArticlePostArticle(qi);
							break;
					}
					break;
			}
		}

		#endregion PublishQueue Event Handlers
	}
}
