/*
 * Works out which blog, script or browser the user is acting on, from the focused control and the
 * selected document tab. It also opens and closes article editor windows, handles toolbar buttons,
 * and manages the document and output tab strips. Each open editor is tracked in
 * App.EditorWindows, and its three handlers are stored in EditorWindowEventHandlers under the
 * editor's Id plus "_Closed", "_Closing" or "_Delete". That lets CloseArticleEditor detach the
 * same delegate instances later. The main form refuses to close while App.EditorWindows holds an
 * editor; otherwise it stops browsers, saves settings and window geometry, and removes every tab.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Web;
using System.Web.Services;

using Microsoft.Win32;

using Galvirel;
using Galvirel.Threading;
using Galvirel.Controls;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;

using Galvirel.Applications.PowerBlog.PersonalClient2;
using XPMenu = Crownwood.Magic.Menus.MenuControl;
using WebBrowser = Galvirel.Applications.PowerBlog.Controls.WebBrowser;

using System.Diagnostics;


namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using Util = Galvirel.Applications.PowerBlog.BlogObjects.Util;
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Accessors

		/// <summary>
		/// Gives a script only when the focused control's type name is "BlogTreeView" and the
		/// selected node is a script node that is neither a blog node nor an articles-type node.
		/// Any other control gives null.
		/// </summary>
		public Script SelectedScript
		{
			get
			{

				BlogObjects.Script result = null;
				switch (SelectedControl.GetType().Name)
				{
					case "BlogTreeView":
						if
							(
								BlogTree.SelectedNode != null
								&& !BlogTree.IsBlogNode(BlogTree.SelectedNode)
								&& !BlogTree.IsArticlesTypeNode(BlogTree.SelectedNode)
								&& BlogTree.IsScriptNode(BlogTree.SelectedNode)
							)
							result = BlogTree.ScriptFromNode(BlogTree.SelectedNode);
						break;
				}

				return result;

			}
		}

		#endregion

		#region Browsing Accessors

		/// <summary>
		/// Looks first at the focused control, then at the control hosted in the selected document
		/// tab. The types are compared exactly, so a subclass of WebBrowser does not match. Any
		/// exception, such as having no selected tab, is swallowed and null is returned.
		/// </summary>
		public WebBrowser SelectedWebBrowser
		{
			get
			{

				try
				{
					if (SelectedControl.GetType() == typeof(WebBrowser))
						return (WebBrowser)SelectedControl;
					else if (DocList.SelectedTab.Control.GetType() == typeof(WebBrowser))
						return (WebBrowser)DocList.SelectedTab.Control;
				}
				catch
				{ }
				return null;
			}
		}

		/// <summary>
		/// Same lookup as SelectedWebBrowser, for BlogBrowser: the focused control first, then the
		/// selected tab's control, and null on any exception.
		/// </summary>
		public BlogBrowser SelectedBlogBrowser
		{
			get
			{
				try
				{
					if (SelectedControl.GetType() == typeof(BlogBrowser))
						return (BlogBrowser)SelectedControl;
					else if (DocList.SelectedTab.Control.GetType() == typeof(BlogBrowser))
						return (BlogBrowser)DocList.SelectedTab.Control;
				}
				catch
				{ }
				return null;
			}
		}

		/// <summary>
		/// When a web browser has focus, the blog tree's selection is used instead, so Save and
		/// Publish still have a blog to act on. In the tree, a selected node maps to its blog; with
		/// no selection but at least one node, PrimaryBlog is used. Other control types give null.
		/// </summary>
		public Blog SelectedBlog
		{
			get
			{
				Control ctl = SelectedControl;
				if (SelectedControl.GetType() == typeof(WebBrowser))
					ctl = BlogTree;
				BlogObjects.Blog b = null;
				switch (ctl.GetType().Name)
				{
					case "BlogBrowser":
						b = ((BlogBrowser)ctl).Blog;
						break;
					case "BlogTreeView":
						if (BlogTree.SelectedNode != null)
							b = BlogTree.BlogFromNode(BlogTree.SelectedNode);
						else if (BlogTree.Nodes.Count > 0)
							b = BlogTree.PrimaryBlog;
						break;
				}
				return b;
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Passes fromAE as true, so CloseArticleEditor detaches the handlers and drops the editor
		/// from App.EditorWindows without calling Close on a form that has already closed.
		/// </summary>
		private void ArticleEditor_Closed(object sender, EventArgs e)
		{
			CloseArticleEditor((ArticleEditor)sender, true);
		}

		/// <summary>
		/// Runs only when nothing cancelled the close. An article whose "new" setting is true is
		/// removed from its owner blog, so a new article the editor never saved is discarded.
		/// </summary>
		private void ArticleEditor_Closing(object sender, CancelEventArgs e)
		{
			if (!e.Cancel)
			{
				Article art = ((ArticleEditor)sender).Article;
				if (art != null)
				{

					if (MiscUtil.CBln(art.Settings["new"]))
						art.OwnerBlog.RemoveArticle(art);
				}
				try
				{
					EditorWindowEventHandlers.Remove(((ArticleEditor)sender).Id + "_Closing");
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Marks the event handled before asking, so later subscribers skip it. The editor closes
		/// only when QueryDeleteArticle returns true, and the editor is used as that prompt's owner
		/// form.
		/// </summary>
		private void ArticleEditor_RequestDeleteArticle(object sender, Article.ArticleEventArgs e)
		{
			if (!e.Handled)
			{
				e.Handled = true;
				if (QueryDeleteArticle(((ArticleEditor)sender).Article, (Form)sender))
					CloseArticleEditor((ArticleEditor)sender);
			}
		}

		/// <summary>
		/// Called from outside the editor, so the overload below also closes the form.
		/// </summary>
		public void CloseArticleEditor(ArticleEditor ae)
		{ CloseArticleEditor(ae, false); }
		/// <summary>
		/// Removing a handler with -= needs the delegate that was added, so the instances stored by
		/// OpenArticle are fetched by key. Each later step sits in its own try block, so one
		/// failure does not skip removing the editor from App.EditorWindows.
		/// </summary>
		public void CloseArticleEditor(ArticleEditor ae, bool fromAE)
		{
			ae.Closing -= (CancelEventHandler)EditorWindowEventHandlers[ae.Id + "_Closing"];
			ae.Closed -= (EventHandler)EditorWindowEventHandlers[ae.Id + "_Closed"];
			ae.RequestDeleteArticle -= (Article.ArticleEventHandler)EditorWindowEventHandlers[ae.Id + "_Delete"];
			try
			{
				EditorWindowEventHandlers.Remove(ae.Id + "_Closing");
				EditorWindowEventHandlers.Remove(ae.Id + "_Closed");
				EditorWindowEventHandlers.Remove(ae.Id + "_Delete");
			}
			catch
			{ }
			try { if (!fromAE) ae.Close(); }
			catch
			{ }
			try
			{
				App.EditorWindows.Remove(ae);
			}
			catch
			{ }
		}

		/// <summary>
		/// Builds a key from the owner blog id and the article id; blog "b1" with article "42"
		/// gives "b1_42_EDITOR". If App.EditorWindows already holds an editor under that key for
		/// this same article, that editor is shown, restored from minimized and focused instead of
		/// opening a second one.
		/// </summary>
		public void OpenArticle(Article art)
		{

			try
			{
				if (art != null)
				{

					//if article is already open, then focus
					string key = art.OwnerBlog.Id + "_" + art.Id + "_EDITOR";
					{
						ArticleEditor openEditor;
						if (App.EditorWindows[key] != null && App.EditorWindows[key].Article == art)
						{
							openEditor = App.EditorWindows[key];
							openEditor.Show();
							if (openEditor.WindowState == FormWindowState.Minimized)
								openEditor.WindowState = FormWindowState.Normal;
							openEditor.Focus();
							return;
						}
					}

					//find blog collection
					BlogCollection coll = null;
					// Only checks whether the article's blog is among LoadedBlogs. If it is, the
					// editor gets the loaded collection; otherwise it is built from the article
					// alone.
					for (int i = 0; i < LoadedBlogs.Count; i++)
						if (LoadedBlogs[i] == art.OwnerBlog)
						{ coll = LoadedBlogs; break; }

					//open article editor
					ArticleEditor ae = null;
					if (coll != null)
						ae = new ArticleEditor(art, LoadedBlogs);
					else
						ae = new ArticleEditor(art);
					{
						// The handlers are stored under the new editor's Id so that
						// CloseArticleEditor can later detach exactly these instances.
						EventHandler closed = new EventHandler(ArticleEditor_Closed);
						ae.Closed += closed;
						CancelEventHandler closing = new CancelEventHandler(ArticleEditor_Closing);
						ae.Closing += closing;
						Article.ArticleEventHandler del = new Article.ArticleEventHandler(ArticleEditor_RequestDeleteArticle);
						ae.RequestDeleteArticle += del;
						EditorWindowEventHandlers.Add(ae.Id + "_Closed", closed);
						EditorWindowEventHandlers.Add(ae.Id + "_Closing", closing);
						EditorWindowEventHandlers.Add(ae.Id + "_Delete", del);
					}
					// Registered before Show, so the editor can be found by key and is counted by
					// MainForm_Closing as soon as it appears.
					App.EditorWindows.Add(ae);
					ae.Show();
				}

			}
			catch (Exception x)
			{
				// Any failure while opening is shown with its stack trace in an error box and is
				// not rethrown.
				string msg = x.Message;
				msg += "\r\n\r\n" + x.StackTrace;
				MessageBox.Show(this, msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		/// <summary>
		/// Only a selected blog browser can create an article; from anywhere else a placeholder
		/// message is shown and null returned.
		/// </summary>
		public Article CreateArticle()
		{
			if (SelectedBlogBrowser != null)
			{
				return SelectedBlogBrowser.CreateArticle();
			}
			else
			{
				MessageBox.Show("TODO: new article from non-blog browser");
				return null;
			}
		}

		private void MainToolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{

			// Dispatches on the button's Tag text; a tag that matches no case does nothing.
			switch (e.Button.Tag.ToString())
			{


				case "NewArticle":
					StartNewArticle();
					break;

				case "AddBlog":
					ShowAddBlogDialog();
					break;

				case "OpenBlog":
					ShowOpenBlogDialog();
					break;

				case "SaveBlog":
					if (SelectedBlog != null)
						SelectedBlog.Save();
					break;

				case "AddPlop":
					ShowNewPlopDialog(SelectedBlog);
					break;

				case "Publish":
					if (SelectedBlog != null)
						PublishBlog(SelectedBlog, Plop.PublishMode.NEW);
					break;

				case "Down":
					NavDown();
					break;

				case "Up":
					NavUp();
					break;

				// Tries sources in order: the selected article's URL, the selected plop's URL, and
				// then the focused control. For the focused control that means the blog browser's
				// blog URL, the tree node's blog URL, or a web or RSS tree node's Tag used as a
				// URL. Blank or whitespace-only URLs are ignored.
				case "Browse":
					if (SelectedArticle != null)
					{
						if (SelectedArticle.Url.Trim() != "")
							OpenBrowser(SelectedArticle.Url);

					}
					else if (SelectedPlop != null)
					{
						if (SelectedPlop.Url.Trim() != "")
							OpenBrowser(SelectedPlop.Url);

					}
					else if (SelectedControl != null)
						switch (SelectedControl.GetType().Name)
						{
							case "BlogBrowser":
								string url = ((BlogBrowser)SelectedControl).Blog.Url;
								if (url.Trim() != "")
									OpenBrowser(url);
								break;

							case "BlogTreeView":
								Blog b = ((BlogTreeView)SelectedControl).BlogFromNode(((BlogTreeView)SelectedControl).SelectedNode);
								if (b != null && b.Url.Trim() != "")
									OpenBrowser(b.Url);
								break;

							default:
								if (SelectedControl == WebTree)
								{
									if (IsWebSiteNode(WebTree.SelectedNode))
										OpenBrowser(WebTree.SelectedNode.Tag.ToString());
								}
								else if (SelectedControl == RssTree)
								{
									if (RssTree.SelectedNode != null)
										OpenBrowser(RssTree.SelectedNode.Tag.ToString());
								}
								break;
						}
					break;

				case "Synchronize":
					// Prefers the blog shown in the selected tab's blog browser over SelectedBlog,
					// which follows the focused control.
					Control ctl = SelectedTabControl;
					if (ctl != null && ctl.GetType() == typeof(BlogBrowser))
					{
						SynchronizeBlog(((BlogBrowser)ctl).Blog);
					}
					else if (SelectedBlog != null)
						SynchronizeBlog(SelectedBlog);
					break;

				case "Refresh":
					ctl = SelectedTabControl;
					if (ctl != null && ctl.GetType() == typeof(BlogBrowser))
						((BlogBrowser)ctl).ResetArticleList();
					else if (ctl != null && ctl.GetType() == typeof(WebBrowser))
					{
						// Refresh2 takes its level argument by reference, so a null object
						// variable is passed in.
						object locationOrNull = null;
						((WebBrowser)ctl).Browser.Refresh2(ref locationOrNull);
					}
					break;

				case "Stop":
					// Acts on whatever control the selected document tab hosts, even when focus is
					// elsewhere.
					if (DocList.SelectedTab != null)
					{
						Control c = DocList.SelectedTab.Control;
						Type t = c.GetType();
						if (t == typeof(BlogBrowser))
							((BlogBrowser)c).CancelLoad();
						else if (t == typeof(WebBrowser))
							((WebBrowser)c).Browser.Stop();
					}
					break;

				case "Delete":
					if (SelectedBlogBrowser != null)
						QueryDeleteSelectedArticle();
					break;
			}

		}

		private void cmdHideViewDesc_Click(object sender, EventArgs e)
		{
			// ImageIndex 51 on the first button marks the expanded state, and all four panels
			// toggle together from it. Collapsing sizes each panel to its button's bottom edge
			// plus 2; a button at Top 4 with Height 16 gives a height of 22. Expanding sets every
			// panel back to 64.
			if (cmdHideViewDesc.ImageIndex == 51)
			{
				cmdHideViewDesc.ImageIndex = 48;
				cmdHideViewDesc2.ImageIndex = 48;
				cmdHideViewDesc3.ImageIndex = 48;
				cmdHideViewDesc4.ImageIndex = 48;
				ViewDescPanel.Height = cmdHideViewDesc.Top + cmdHideViewDesc.Height + 2;
				ViewDescPanel2.Height = cmdHideViewDesc2.Top + cmdHideViewDesc2.Height + 2;
				ViewDescPanel3.Height = cmdHideViewDesc3.Top + cmdHideViewDesc3.Height + 2;
				ViewDescPanel4.Height = cmdHideViewDesc4.Top + cmdHideViewDesc4.Height + 2;
			}
			else
			{
				cmdHideViewDesc.ImageIndex = 51;
				cmdHideViewDesc2.ImageIndex = 51;
				cmdHideViewDesc3.ImageIndex = 51;
				cmdHideViewDesc4.ImageIndex = 51;
				ViewDescPanel.Height = 64;
				ViewDescPanel2.Height = 64;
				ViewDescPanel3.Height = 64;
				ViewDescPanel4.Height = 64;
			}
			lblViewDesc.Select();
		}

		private void ViewDescPanel_Resize(object sender, EventArgs e)
		{
			// Keeps the buttons 4 pixels from the first panel's right edge and stretches the
			// labels to its width. The other three panels copy the first panel's values rather
			// than measuring their own.
			cmdHideViewDesc.Left = ViewDescPanel.Width - cmdHideViewDesc.Width - 4;
			cmdHideViewDesc2.Left = cmdHideViewDesc.Left;
			cmdHideViewDesc3.Left = cmdHideViewDesc.Left;
			cmdHideViewDesc4.Left = cmdHideViewDesc.Left;
			lblViewDesc.Width = ViewDescPanel.Width - lblViewDesc.Left;
			lblViewDesc2.Width = lblViewDesc.Width;
			lblViewDesc3.Width = lblViewDesc.Width;
			lblViewDesc4.Width = lblViewDesc.Width;
		}

		public void CloseOutputTab(Crownwood.Magic.Controls.TabPage tab)
		{
			// Closing the log tab also unchecks View > Log > Show Log and turns off DisplayLog, so
			// the menu and saved settings match the hidden log.
			if (tab.Name == "LogTab")
			{
				MenuCmdByName("View", "Log", "Show Log").Checked = false;
				App.UserViewSettings.DisplayLog = false;
			}
			OutputTabs.TabPages.Remove(tab);
			CheckOutputTabsVisibility();
		}

		private void OutputTabs_ClosePressed(object sender, EventArgs e)
		{
			CloseOutputTab(OutputTabs.SelectedTab);
		}

		private void CheckOutputTabsVisibility()
		{
			if (OutputTabs.TabPages.Count == 0)
			{
				OutputTabs.Visible = false;
				LogSplitter.Visible = false;
			}
			else
			{
				OutputTabs.Visible = true;
				LogSplitter.Visible = true;
			}
		}

		private void txtLog_MouseDown(object sender, MouseEventArgs e)
		{
			// The first context-menu item is enabled only when some log text is selected.
			if (e.Button == MouseButtons.Right) //i.e., context menu
				LogContextMenu.MenuItems[0].Enabled = txtLog.SelectionLength > 0;
		}

		private void txtLog_StyleChanged(object sender, EventArgs e)
		{
			// Forces Courier New 8.25. The flag stops the style change raised by this font
			// assignment from running the handler again.
			if (!bLogFontResetting)
			{
				bLogFontResetting = true;
				txtLog.Font = new Font("Courier New", 8.25f);
				bLogFontResetting = false;
			}
		}

		private void DocList_SelectionChanged(object sender, EventArgs e)
		{

			if (DocList.SelectedTab != null)
			{
				// Title icon, title text and status all follow the type name of the newly selected
				// tab's control. A blog browser also selects its blog in the tree if that blog is
				// in LoadedBlogs.
				SelectedControl = DocList.SelectedTab.Control;

				if (SelectedControl != null)
					switch (SelectedControl.GetType().Name)
					{

						case "BlogBrowser":
							BlogTitle.Text = ((BlogBrowser)SelectedControl).Blog.Name;
							if (((BlogBrowser)SelectedControl).Blog.DefaultPlop != null)
								BlogTitlePic.Image = ((BlogBrowser)SelectedControl).Blog.DefaultPlop.Icon16.ToBitmap();
							else
								BlogTitlePic.Image = Images16.Images[14];

							if (((BlogBrowser)SelectedControl).CurrentView == BlogBrowser.BlogBrowserView.Article)
								CurrentStatus = StatusType.BrowsingArticles;
							else
								CurrentStatus = StatusType.EditingPlop;

							for (int i = 0; i < LoadedBlogs.Count; i++)
								if (LoadedBlogs[i] == ((BlogBrowser)SelectedControl).Blog)
								{
									BlogTree.SelectBlogNode(LoadedBlogs[i]);
									break;
								}
							break;

						case "WebBrowser":
							BlogTitlePic.Image = Images16.Images[IMG_WEB];
							BlogTitle.Text = ((WebBrowser)SelectedControl).Title;
							CurrentStatus = StatusType.BrowsingWeb;
							break;
					}
			}
		}

		private void IETool_NavigateComplete(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			// Each completed navigation in IETool replaces the document held in
			// Util.SharedHtmlDocument.
			Util.SharedHtmlDocument = (mshtml.HTMLDocument)IETool.Document;
		}

		private void MainForm_Closed(object sender, System.EventArgs e)
		{

			//abort all threads
			for (int i = AsyncCaller.Threads.Count - 1; i >= 0; i--)
			{
				if (AsyncCaller.Threads[i].IsAlive)
					AsyncCaller.Threads[i].Abort();
				AsyncCaller.Threads.RemoveAt(i);
			}

			//dispose of every tabbed document - might save memory
			for (int i = DocList.TabPages.Count - 1; i >= 0; i--)
				DocList.TabPages.RemoveAt(i);

		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			try
			{
				// While any editor window is open, the first one is brought to the front and the
				// close is cancelled, so editors must be closed first.
				if (App.EditorWindows.Count > 0)
				{
					App.EditorWindows[0].Show();
					if (App.EditorWindows[0].WindowState == FormWindowState.Minimized)
						App.EditorWindows[0].WindowState = FormWindowState.Normal;
					App.EditorWindows[0].Focus();
					e.Cancel = true;
				}
			}
			catch
			{ }

			if (e.Cancel) return;

			//close browser controls first to avoid hanging
			for (int i = DocList.TabPages.Count - 1; i >= 0; i--)
			{
				Control ctl = DocList.TabPages[i].Control;
				Type t = ctl.GetType();
				if (t == typeof(WebBrowser))
					((WebBrowser)ctl).Browser.Stop();
				if (t == typeof(BlogBrowser))
					((BlogBrowser)ctl).CancelLoad();
			}

			//save settings
			SaveUserDefaults();

			//ensure that editor windows can safely close
			if (!QueryClearBlogs())
				e.Cancel = true;

			//save window state and size
			if (!e.Cancel)
			{
				// Position and size are recorded only in the Normal state; a minimized window
				// leaves the earlier values, and a maximized one records only the flag.
				if (this.WindowState == FormWindowState.Maximized)
					ViewSettings.MainForm_Maximize = true;
				else if (this.WindowState == FormWindowState.Normal)
				{
					ViewSettings.MainForm_Maximize = false;
					ViewSettings.MainForm_Left = this.Left;
					ViewSettings.MainForm_Top = this.Top;
					ViewSettings.MainForm_Width = this.Width;
					ViewSettings.MainForm_Height = this.Height;
				}

				// dispose of every tab control, to try to close down all web browsers
				for (int i = DocList.TabPages.Count - 1; i >= 0; i--)
				{
					// Each tab is selected and pending messages are pumped with DoEvents before it
					// is removed.
					DocList.SelectedTab = DocList.TabPages[i];
					System.Windows.Forms.Application.DoEvents();
					DocList.TabPages.Remove(DocList.SelectedTab);
				}
			}
		}

		private void DocList_ClosePressed(object sender, EventArgs e)
		{
			if (DocList.SelectedTab != null)
			{
				// Clears SelectedControl when it belongs to the closing tab, so the accessors
				// above stop returning a control that is being removed.
				if (DocList.SelectedTab.Control == SelectedControl)
					SelectedControl = null;
				CloseDocListPage(DocList.SelectedTab);
			}
		}

		public void CloseDocListPage(int pageIndex)
		{
			CloseDocListPage(DocList.TabPages[pageIndex]);
		}

		public void CloseDocListPage(Crownwood.Magic.Controls.TabPage tb)
		{
			// Unloads the hosted browser and detaches the control from the page before removing
			// it. When the last tab goes, the status set for that control's kind is reverted; the
			// view is then refreshed.
			DocList.SelectedTab = tb;
			Control ctl = tb.Control;

			if (ctl.GetType() == typeof(WebBrowser))
				((WebBrowser)ctl).Unload();
			if (ctl.GetType() == typeof(BlogBrowser))
				((BlogBrowser)ctl).Unload();

			tb.Control = null;
			DocList.TabPages.Remove(tb);

			CheckDocListVisibility();

			if (DocList.TabPages.Count == 0)
			{
				if (ctl.GetType() == typeof(BlogBrowser))
					RevertStatus(StatusType.BrowsingArticles);
				if (ctl.GetType() == typeof(WebBrowser))
					RevertStatus(StatusType.BrowsingWeb);
			}
			UpdateView();
		}


		private void LogMenuCopyAll_Click(object sender, EventArgs e)
		{
			// Strips every CR and then turns each LF into CRLF, so "a\r\nb\nc" becomes
			// "a\r\nb\r\nc" with no doubled CRs. The same is done for the selection below.
			System.Windows.Forms.Clipboard.SetDataObject(txtLog.Text.Replace("\r", "").Replace("\n", "\r\n"), true);
		}

		private void LogMenuCopy_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Clipboard.SetDataObject(txtLog.SelectedText.Replace("\r", "").Replace("\n", "\r\n"), true);
		}

		private void ViewDescAddButton_Click(object sender, EventArgs e)
		{
			ShowAddBlogDialog();
		}

		private void ViewDescAddButton2_Click(object sender, EventArgs e)
		{
			ShowAddWebSiteDialog();
		}

		private void ViewDescAddButton3_Click(object sender, EventArgs e)
		{
			ShowAddRssDialog();
		}

		private void ViewDescAddButton4_Click(object sender, EventArgs e)
		{
			ShowAddNewsgroupDialog();
		}

		#endregion

		#region Misc

		/// <summary>
		/// Walks the path one level at a time, looking up each name among the previous result's
		/// children, as in ("View", "Log", "Show Log"). A null parent means the main menu, so a
		/// level that is not found makes the next name be looked up from the root.
		/// </summary>
		private Crownwood.Magic.Menus.MenuCommand MenuCmdByName(params string[] NameTree)
		{

			Crownwood.Magic.Menus.MenuCommand result = null;
			for (int i = 0; i < NameTree.Length; i++)
				result = MenuCmdByName(result, NameTree[i]);
			return result;

		}

		/// <summary>
		/// Tries three passes. First, exact text. Second, ignoring mnemonic ampersands while
		/// keeping "&amp;&amp;" as a literal "&amp;": "Save &amp;&amp; &amp;Close" becomes "Save *_
		/// &amp;Close", then "Save *_ Close", then "Save &amp; Close". Third, dropping every
		/// ampersand and collapsing double spaces. Returns null when nothing matches.
		/// </summary>
		private Crownwood.Magic.Menus.MenuCommand MenuCmdByName(Crownwood.Magic.Menus.MenuCommand ParentCommand, string name)
		{
			Crownwood.Magic.Collections.MenuCommandCollection col = null;
			if (ParentCommand == null) //root
				col = MainMenu.MenuCommands;
			else
				col = ParentCommand.MenuCommands;

			Crownwood.Magic.Menus.MenuCommand result = null;
			for (int i = 0; i < col.Count; i++)
				if (col[i].Text == name)
				{
					result = col[i];
					break;
				}
			if (result == null)
				for (int i = 0; i < col.Count; i++)
					if (col[i].Text.Replace("&&", "*_").Replace("&", "").Replace("*_", "&") == name.Replace("&&", "*_").Replace("&", "").Replace("*_", "&"))
					{
						result = col[i];
						break;
					}
			if (result == null)
				for (int i = 0; i < col.Count; i++)
					if (col[i].Text.Replace("&", "").Replace("  ", " ") == name.Replace("&", "").Replace("  ", " "))
					{
						result = col[i];
						break;
					}
			return result;
		}


		public void UpdateWebSiteTree()
		{
			ArrayList al = new ArrayList();
			for (int i = 0; i < WebSites.Count; i++)
			{
				string name = WebSites[i];
				// Adds nodes only for indices past the current node count, so existing nodes are
				// left alone. WebSites[i] becomes the URL and GetKey(i) the display name.
				if (WebTree.Nodes.Count <= i)
				{
					TreeNode node = CreateWebSiteNode(WebSites[i], WebSites.GetKey(i));
					WebTree.Nodes.Add(node);
					al.Add(node);
				}
			}
		}

		public TreeNode CreateWebSiteNode(string url, string name)
		{
			// The node text is the name and the Tag holds the URL, which the Browse button later
			// opens.
			TreeNode node = new TreeNode(name, IMG_WEB, IMG_WEB);
			node.Tag = url;
			return node;
		}

		public TreeNode CreateWebSiteFolder(string name)
		{
			TreeNode node = new TreeNode(name, 64, 64);
			// The Tag gets a "_FOLDER" suffix, and image 64 is used for both states.
			node.Tag = name + "_FOLDER";
			return node;
		}

		#endregion

		#region Blog Tree

		public void UpdateBlogTree()
		{
			BlogTree.UpdateTree();
		}

		#endregion

		#region PlopEditorControl

		public void ShowPlopConfigUI(Plop plop)
		{
			// The editor-request handlers are attached only for the duration of ShowConfigUI. They
			// are detached afterwards even when it throws, because the catch does not rethrow. An
			// exception whose message starts with "Specified method" and contains "not supported"
			// is reported as the plop having no configuration window.
			DescribedEventHandler Plop_ShowScriptEditorDel = new DescribedEventHandler(Plop_ShowScriptEditor);
			plop.ShowScriptEditor += Plop_ShowScriptEditorDel;
			DescribedEventHandler Plop_ShowTemplateEditorDel = new DescribedEventHandler(Plop_ShowTemplateEditor);
			plop.ShowTemplateEditor += Plop_ShowTemplateEditorDel;
			try
			{
				plop.ShowConfigUI(true, this);
			}
			catch (Exception x)
			{
				if (x.Message.IndexOf("Specified method") == 0 && x.Message.IndexOf("not supported") > -1)
					MessageBox.Show(this, "This plop type (" + plop.GetType().Name + ") doesn't have a configuration window.", "Cannot configure", MessageBoxButtons.OK, MessageBoxIcon.Information);
				else
					MessageBox.Show(this, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

			}
			plop.ShowTemplateEditor -= Plop_ShowTemplateEditorDel;
			plop.ShowScriptEditor -= Plop_ShowScriptEditorDel;
		}

		private void Plop_ShowScriptEditor(object sender, DescribedEventArgs e)
		{
			Plop plop = (Plop)sender;
			ScriptEditor s = ShowScriptEditor(plop);
			// A non-empty Description names a script to select. A failed lookup is ignored,
			// leaving the editor on whatever it shows by default.
			if (e.Description != "")
			{
				try { s.CurrentScript = plop.Scripts[e.Description]; }
				catch
				{ }
			}
		}

		private void Plop_ShowTemplateEditor(object sender, DescribedEventArgs e)
		{
			Plop plop = (Plop)sender;
			TemplateEditor t = ShowTemplateEditor(plop);
			// A non-empty Description names a template to select. A failed lookup is ignored, as
			// with scripts.
			if (e.Description != "")
			{
				try { t.CurrentTemplate = plop.Templates[e.Description]; }
				catch
				{ }
			}
		}

		#endregion


	}





}
