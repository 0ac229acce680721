/*
 * Drives the running PersonalClient2 program through its menus, dialogs and named fields to check
 * start-up, exit, workspace restore and view choices. Each test makes its blogs in a fresh folder
 * under D.Dir. Many tests leave the program by File > Exit and start it again to see what was
 * kept. Each test ends by taking its blogs out of My Blogs with Remove and asserting that D.Errors
 * is empty. Options a test changes in UserConfig or the View menu are set back before it ends,
 * because the next start reads them again.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using D = PowerBlog.Tests.ProgramDriver;
using TabControl = Crownwood.Magic.Controls.TabControl;

namespace PowerBlog.Tests
{
	public class StartViewJobTests
	{
		private static string Folder()
		{
			// Eight hex digits of a new GUID keep each test's folder apart from those of earlier
			// runs.
			string dir = Path.Combine(D.Dir, "startview-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Saves a blog holding one article titled after the blog as name.blog in dir and returns
		/// that path, which the program later opens.
		/// </summary>
		private static string NewBlog(string dir, string name)
		{
			Blog b = new Blog();
			b.Name = name;
			b.CreateArticle().Title = name + " article";
			string path = Path.Combine(dir, name + ".blog");
			b.SaveAs(path);
			return path;
		}

		/// <summary>File > Exit; between runs the user may change files; then the program is started again.</summary>
		private static MainForm Restart(Action between = null)
		{
			D.Click("&File", "E&xit");
			// Exit must have closed the main form before between runs, so file changes happen
			// while the program is down.
			Assert.True(D.Ui(() => D.Form.IsDisposed));
			if (between != null)
				between();
			return D.Start();
		}

		/// <summary>Takes blogs out of My Blogs as Blog > Remove does.</summary>
		private static void Remove(MainForm form, params Blog[] blogs)
		{
			foreach (Blog b in blogs)
			{
				// Each removal is posted and its confirmation answered with OK, one blog at a
				// time.
				D.Post(() => form.QueryRemoveBlog(b));
				D.Answer("OK");
			}
		}

		private static Blog Find(MainForm form, string path)
		{
			// Matches on SourceFile, which for a blog opened by web address is that address;
			// returns null when no loaded blog came from path.
			return D.Ui(() => form.LoadedBlogs.Cast<Blog>().FirstOrDefault(b => b.SourceFile == path));
		}

		private static T F<T>(object o, string name)
		{
			return D.Field<T>(o, name);
		}

		private static string LogText(MainForm form)
		{
			return D.Ui(() => F<RichTextBox>(form, "txtLog").Text);
		}

		/// <summary>Waits for the window with that title and presses its button; returns its labels' text.</summary>
		private static string Answer(string title, string button)
		{
			// Polls up to 400 times at 50 ms, about 20 seconds, matching the title exactly and
			// only among visible forms.
			for (int i = 0; i < 400; i++)
			{
				Form box = D.Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible));
				if (box != null)
				{
					// The text is read before the button is pressed, since pressing it may close
					// the box.
					string text = F<string>(box, "msgbox_text");
					D.Press(box, button);
					return text;
				}
				System.Threading.Thread.Sleep(50);
			}
			throw new TimeoutException(title);
		}

		/// <summary>Clicks a checked menu item when its check differs from the wanted state.</summary>
		private static void Set(bool check, params string[] path)
		{
			// A click toggles the check, so it is made only on a mismatch; the assert then
			// confirms the toggle took effect.
			if (D.Menu(path).Checked != check)
				D.Click(path);
			Assert.Equal(check, D.Menu(path).Checked);
		}

		/// <summary>Waits until the browser's first row carries its article's body (AutoPreview).</summary>
		private static bool ShowsBodies(BlogBrowser bb)
		{
			ListView rows = D.Ui(() => F<ListView>(F<Control>(bb, "ArticleList"), "List"));
			// Only the first row is checked; one of its subitems must begin with the body text of
			// the ListA or ListB blog opened in J60.
			return Until(() => rows.Items.Count > 0 && rows.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Any(x => x.Text.StartsWith("Body of List")));
		}

		private static bool Until(Func<bool> done)
		{
			// Calls D.Idle up to 100 times while the check fails, then returns one final check.
			for (int i = 0; i < 100 && !D.Ui(done); i++)
				D.Idle();
			return D.Ui(done);
		}

		private static void PressClose(TabControl tabs)
		{
			// Clicking the item labelled x in the tab control's header strip closes the selected
			// tab, which J4 checks.
			ToolStrip header = F<ToolStrip>(tabs, "header");
			D.Post(() => header.Items.Cast<ToolStripItem>().First(i => i.Text == "x").PerformClick());
			D.Idle();
		}

		[Fact]
		public void J1_J69_StartShowsTheSplashThenTheMainWindowWithTheWorkspaceRestored()
		{
			MainForm form = D.Start();
			string dir = Folder();
			string f1 = NewBlog(dir, "One"), f2 = NewBlog(dir, "Two"), gone = NewBlog(dir, "Gone");
			// Gone is opened between One and Two, and it is deleted before the next start.
			foreach (string f in new string[] { f1, gone, f2 })
				D.Ui(() => form.OpenBlog(f));
			// Primary is clicked while Two, the last blog opened, is selected; after the restart
			// Two must be PrimaryBlog.
			D.Click("&Blog", "Primary");
			// The folder name makes the web site address unique to this run.
			string site = "http://127.0.0.1:9/" + Path.GetFileName(dir);
			D.Ui(() => form.AddWebSite(site, site, false));
			System.Diagnostics.Process http = WebAndSubscriptionJobTests.Http(dir, out int port);
			string remote = "http://127.0.0.1:" + port + "/" + Path.GetFileName(NewBlog(dir, "Remote")); // a blog opened by its web address
			D.Ui(() => form.OpenBlog(remote));
			// AutoSaveBlogs is off around the restart and turned back on in finally, even when the
			// restart throws.
			UserConfig.AutoSaveBlogs = false;
			try
			{
				// Gone is deleted while the program is down, so the restart fails to load it, and
				// the log lines checked below record that failure.
				form = Restart(() => File.Delete(gone));
				Assert.NotNull(Find(form, remote));
			}
			finally
			{
				UserConfig.AutoSaveBlogs = true;
				http.Kill();
			}
			// The splash form sits in App's private static fSplash field; its status label must
			// show the loading step.
			Assert.Equal("Loading user default blogs, feeds, etc", D.Ui(() => F<Label>(typeof(App).GetField("fSplash", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null), "lblStatus").Text));
			Blog one = Find(form, f1), two = Find(form, f2);
			Assert.NotNull(one);
			Assert.Same(two, D.Ui(() => form.LoadedBlogs.PrimaryBlog));
			Assert.Null(Find(form, gone));
			Assert.Contains(site, D.Ui(() => F<TreeView>(form, "WebTree").Nodes.Cast<TreeNode>().Select(n => n.Text).ToList()));
			string log = LogText(form);
			// Line ends are brought to CRLF: an LF-only text gains a CR before each LF, while a
			// CRLF text first doubles its CR and the second Replace removes the extra one.
			Assert.StartsWith("PowerBlog Personal Client 2\r\nThe Essential Weblog Publishing Client", log.Replace("\n", "\r\n").Replace("\r\r", "\r"));
			Assert.Contains("CRITICAL ERROR: The blog could not be loaded: Could not find file", log);
			Assert.Contains(Path.GetFileName(gone) + "\" : file://" + gone, log);
			// Taking the blogs out of My Blogs keeps later starts from restoring them, as this
			// test shows a start does.
			Remove(form, one, two, Find(form, remote));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J2_FilesNamedOnTheCommandLineAreOpened()
		{
			D.Start();
			string dir = Folder();
			string blog = NewBlog(dir, "Cmd");
			// The plop file takes the folder's name so its copy under Scripted Plops does not
			// clash with copies from other runs.
			string ba = Path.Combine(dir, "a.ba"), plop = Path.Combine(dir, Path.GetFileName(dir) + ".plop");
			// The .ba file holds only the XML of the blog's first article.
			File.WriteAllText(ba, new Blog(blog).Articles[0].ArticleNode.OuterXml);
			File.WriteAllText(plop, "<plop type=\"BloggerXmlRpc\" />");
			File.WriteAllText(Path.Combine(dir, "notes.txt"), "not a blog");
			D.Click("&File", "E&xit");
			// A missing blog and a text file are named beside the real files, and the test still
			// ends with no recorded errors.
			MainForm form = D.Start(false, Path.Combine(dir, "missing.blog"), Path.Combine(dir, "notes.txt"), blog, ba, plop);
			Assert.Contains("Plop imported.", Answer("Import Successful", "OK"));
			D.Idle();
			string copy = Path.Combine(App.AppDir, "Scripted Plops", Path.GetFileName(plop));
			Assert.True(File.Exists(copy));
			// The imported copy is deleted so later starts do not see it.
			File.Delete(copy);
			Assert.Equal(blog, D.Ui(() => ((BlogBrowser)F<TabControl>(form, "DocList").SelectedTab.Control).Blog.SourceFile));
			// The .ba file opens its article in an editor, which is closed before the blog is
			// removed.
			ArticleEditor ae = D.Dialog<ArticleEditor>();
			Assert.Equal("Cmd article", D.Ui(() => ae.Article.Title));
			D.Ui(() => ae.Close());
			Remove(form, Find(form, blog));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J67_ExitIsRefusedWhileAnEditorIsOpenAndSavesTheWindowBounds()
		{
			MainForm form = D.Start();
			Blog blog = D.Ui(() => form.OpenBlog(NewBlog(Folder(), "Edited")));
			D.Ui(() => form.OpenArticle(blog.Articles[0]));
			ArticleEditor ae = D.Dialog<ArticleEditor>();
			int tabs = D.Ui(() => F<TabControl>(form, "DocList").TabPages.Count);
			D.Click("&File", "E&xit");
			// With an editor open, Exit must leave the form, the editor and every document tab as
			// they were.
			Assert.False(D.Ui(() => form.IsDisposed));
			Assert.True(D.Ui(() => ae.Visible));
			Assert.Equal(tabs, D.Ui(() => F<TabControl>(form, "DocList").TabPages.Count));
			D.Ui(() => ae.Close());
			// The bounds are set only after the editor closes; the restart must restore them
			// exactly and in the Normal state.
			D.Ui(() => form.Bounds = new System.Drawing.Rectangle(40, 30, 820, 610));
			form = Restart();
			Assert.Equal(new System.Drawing.Rectangle(40, 30, 820, 610), D.Ui(() => form.Bounds));
			Assert.Equal(FormWindowState.Normal, D.Ui(() => form.WindowState));
			Remove(form, Find(form, blog.SourceFile));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J68_ChangedBlogsAreListedForSavingAtExitOrSavedSilentlyWithAutoSave()
		{
			MainForm form = D.Start();
			string dir = Folder();
			string f1 = NewBlog(dir, "Changed"), f2 = NewBlog(dir, "Same");
			Blog changed = D.Ui(() => form.OpenBlog(f1));
			D.Ui(() => form.OpenBlog(f2));
			UserConfig.AutoSaveBlogs = false;
			try
			{
				// Only Changed is altered, so the save dialog must list it and not Same.
				D.Ui(() => changed.Description = "first");
				int tabs = D.Ui(() => F<TabControl>(form, "DocList").TabPages.Count);
				D.Click("&File", "E&xit");
				SaveItemsDialog sid = D.Dialog<SaveItemsDialog>();
				Assert.Equal(new string[] { "Blog: \"Changed\"" }, D.Ui(() => F<CheckedListBox>(sid, "lstItems").Items.Cast<string>().ToArray()));
				// Cancel aborts the exit and keeps every tab; the second Exit, answered with OK,
				// saves the blog and closes the form.
				D.Press(sid, "Cancel");
				Assert.False(D.Ui(() => form.IsDisposed));
				Assert.Equal(tabs, D.Ui(() => F<TabControl>(form, "DocList").TabPages.Count));
				D.Click("&File", "E&xit");
				D.Press(D.Dialog<SaveItemsDialog>(), "OK");
				Assert.True(D.Ui(() => form.IsDisposed));
				Assert.Equal("first", new Blog(f1).Description);
			}
			finally
			{
				UserConfig.AutoSaveBlogs = true;
			}
			form = D.Start();
			changed = Find(form, f1);
			// AutoSaveBlogs is back on here. Restart's check that the form is disposed right after
			// Exit shows that no save dialog held the program open, and the file still gets the
			// new text.
			D.Ui(() => changed.Description = "second");
			form = Restart();
			Assert.Equal("second", new Blog(f1).Description);
			Remove(form, Find(form, f1), Find(form, f2));
			Assert.Empty(D.Errors);
		}

		private static Blog OpenPlopBlog(MainForm form, string dir, string name, string url)
		{
			// Builds a blog with one BloggerXmlRpc plop at url and one article with the body
			// "<p>Body of name</p>". It saves the blog in dir and returns the Blog that OpenBlog
			// gives back.
			Blog b = new Blog();
			b.Name = name;
			b.CreatePlop("BloggerXmlRpc").Url = url;
			Article a = b.CreateArticle();
			a.Title = name + " article";
			a.Body = "<p>Body of " + name + "</p>";
			b.SaveAs(Path.Combine(dir, name + ".blog"));
			return D.Ui(() => form.OpenBlog(b.SourceFile));
		}

		[Fact]
		public void J3_MenusAndToolbarFollowTheSelection()
		{
			MainForm form = D.Start();
			string dir = Folder();
			Blog plain = D.Ui(() => form.OpenBlog(NewBlog(dir, "Plain")));
			// A blog without plops leaves the Plop menu and View In Browser disabled.
			Assert.True(D.Menu("&Blog").Enabled);
			Assert.False(D.Menu("&Plop").Enabled);
			Assert.False(D.Menu("&Blog", "View In Browser").Enabled);
			D.Click("&Blog", "Primary");
			Assert.True(D.Menu("&Blog", "Primary").Checked);
			// Opening a second blog selects it, so Primary is no longer checked and the items that
			// need a plop turn on.
			Blog withPlop = OpenPlopBlog(form, dir, "WithPlop", "http://127.0.0.1:9/");
			Assert.True(D.Menu("&Plop").Enabled);
			Assert.True(D.Menu("&Blog", "View In Browser").Enabled);
			Assert.False(D.Menu("&Blog", "Primary").Checked);
			D.Click("&Plop", "Disable");
			Assert.False(D.Ui(() => withPlop.Plops[0].PublishEnabled));
			// Passes only when Enable has no submenu commands and is enabled.
			Assert.False(D.Menu("&Plop", "Enable").MenuCommands.Count > 0 || !D.Menu("&Plop", "Enable").Enabled);
			Assert.False(D.Menu("&Plop", "Publish").Enabled);
			// With a web browser selected, AutoPreview, which J60 uses on article lists, is
			// disabled; File > Close then closes that browser.
			D.Click("&View", "New Web Browser");
			Assert.True(D.Menu("&View", "Refresh Current Browser").Enabled);
			Assert.False(D.Menu("&View", "&AutoPreview").Enabled);
			D.Click("&File", "Close");
			Remove(form, plain, withPlop);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J4_SwitchingListsAndTabsCollapsingDescriptionsAndClosingTabs()
		{
			MainForm form = D.Start();
			string dir = Folder();
			Blog a = D.Ui(() => form.OpenBlog(NewBlog(dir, "Alpha")));
			Blog b = D.Ui(() => form.OpenBlog(NewBlog(dir, "Beta")));
			TabControl docs = F<TabControl>(form, "DocList");
			// Alpha's tab is found through the blog of the BlogBrowser it holds.
			Crownwood.Magic.Controls.TabPage tabA = D.Ui(() => docs.TabPages.Cast<Crownwood.Magic.Controls.TabPage>().First(t => t.Control is BlogBrowser && ((BlogBrowser)t.Control).Blog == a));
			D.Ui(() => docs.SelectedTab = tabA);
			Assert.Equal("Alpha", D.Ui(() => F<Label>(form, "BlogTitle").Text));
			Assert.Same(a, D.Ui(() => form.SelectedBlog));
			TabControl views = F<TabControl>(form, "ViewTabs");
			D.Ui(() => views.SelectedTab = F<Crownwood.Magic.Controls.TabPage>(form, "WebTreeTab"));
			Assert.True(D.Ui(() => F<TreeView>(form, "WebTree").Visible));
			D.Ui(() => views.SelectedTab = F<Crownwood.Magic.Controls.TabPage>(form, "BlogTreeTab"));
			Button hide = F<Button>(form, "cmdHideViewDesc");
			// The hide button toggles the description panel: one press shrinks it below 64 pixels
			// and a second press restores exactly 64.
			D.Ui(() => hide.PerformClick());
			Assert.True(D.Ui(() => F<Panel>(form, "ViewDescPanel4").Height) < 64);
			D.Ui(() => hide.PerformClick());
			Assert.Equal(64, D.Ui(() => F<Panel>(form, "ViewDescPanel4").Height));
			int count = D.Ui(() => docs.TabPages.Count);
			// Alpha's tab is selected, so closing it must remove just that page.
			PressClose(docs);
			Assert.Equal(count - 1, D.Ui(() => docs.TabPages.Count));
			Assert.DoesNotContain(tabA, D.Ui(() => docs.TabPages.Cast<Crownwood.Magic.Controls.TabPage>().ToList()));
			D.Click("&File", "Close All");
			Assert.False(D.Ui(() => docs.Visible));
			D.Click("&File", "Close");
			Remove(form, a, b);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J5_StatusBarShowsTheOperationAndClockAndTheLogCanBeCopiedAndCleared()
		{
			MainForm form = D.Start();
			Blog blog = D.Ui(() => form.OpenBlog(NewBlog(Folder(), "Status")));
			// The pause and idle time let the status bar and clock update before they are read.
			System.Threading.Thread.Sleep(1200);
			D.Idle();
			Assert.Equal("Browsing Articles", D.Ui(() => F<StatusBarPanel>(form, "OperationStatus").Text));
			Assert.Equal("Status: Status article", D.Ui(() => F<StatusBarPanel>(form, "MainStatusPanel").Text));
			Assert.Equal(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(), D.Ui(() => F<StatusBarPanel>(form, "DateTimePanel").Text));
			RichTextBox log = F<RichTextBox>(form, "txtLog");
			ContextMenu menu = F<ContextMenu>(form, "LogContextMenu");
			// OnMouseDown is protected, so it is invoked by reflection to simulate a right click;
			// the first menu item's state must then follow the selection.
			System.Reflection.MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			D.Ui(() => { log.Select(0, 0); mouseDown.Invoke(log, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) }); });
			Assert.False(D.Ui(() => menu.MenuItems[0].Enabled));
			// Selecting nine characters of the banner "PowerBlog Personal Client 2" takes
			// "PowerBlog", which the first item copies; the second item copies the whole log and
			// the last one clears it.
			D.Ui(() => { log.Select(0, 9); mouseDown.Invoke(log, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) }); });
			Assert.True(D.Ui(() => menu.MenuItems[0].Enabled));
			D.Ui(() => menu.MenuItems[0].PerformClick());
			Assert.Equal("PowerBlog", D.Ui(() => Clipboard.GetText()));
			D.Ui(() => menu.MenuItems[1].PerformClick());
			string all = D.Ui(() => Clipboard.GetText());
			Assert.StartsWith("PowerBlog Personal Client 2\r\nThe Essential", all);
			D.Ui(() => menu.MenuItems.Cast<MenuItem>().Last().PerformClick());
			Assert.Equal("", D.Ui(() => log.Text));
			Remove(form, blog);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J58_OptionsDialogKeepsTheChoicesOnOkOnly()
		{
			D.Start();
			bool before = UserConfig.PlayStartupSound;
			D.Click("&Tools", "Options...");
			OptionsDialog od = D.Dialog<OptionsDialog>();
			D.Ui(() => F<CheckBox>(od, "chkPlayStartupSound").Checked = !before);
			// Cancel must discard the flipped check while OK must store it, and the old value is
			// put back afterwards.
			D.Press(od, "Cancel");
			Assert.Equal(before, UserConfig.PlayStartupSound);
			D.Click("&Tools", "Options...");
			od = D.Dialog<OptionsDialog>();
			D.Ui(() => F<CheckBox>(od, "chkPlayStartupSound").Checked = !before);
			D.Press(od, "OK");
			Assert.Equal(!before, UserConfig.PlayStartupSound);
			UserConfig.PlayStartupSound = before;
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J59_ToolbarStatusBarAndTitlePanelChoicesAreRememberedAtTheNextStart()
		{
			MainForm form = D.Start();
			// Set clicks only when needed, so these lines work whatever state earlier runs left.
			Set(true, "&View", "T&oolbar", "Icon &Size", "Large");
			Set(false, "&View", "T&oolbar", "Show &Captions");
			Set(false, "&View", "&Title Panel");
			Set(false, "&View", "&Status Bar");
			// After the restart, the large image list, hidden captions, hidden title panel and
			// hidden status bar must all come back as set.
			form = Restart();
			ToolBar bar = F<ToolBar>(form, "MainToolbar");
			Assert.Same(F<ImageList>(form, "Images32"), D.Ui(() => bar.ImageList));
			Assert.True(D.Menu("&View", "T&oolbar", "Icon &Size", "Large").Checked);
			Assert.Equal("", D.Ui(() => bar.Buttons[0].Text));
			Assert.False(D.Menu("&View", "T&oolbar", "Show &Captions").Checked);
			Assert.False(D.Ui(() => F<Panel>(form, "BlogTitleArea").Visible));
			Assert.False(D.Ui(() => F<StatusBar>(form, "sbStatusBar").Visible));
			// The choices are then set back: toolbar shown, small icons, and captions, title panel
			// and status bar all visible.
			Set(false, "&View", "T&oolbar", "Show &Toolbar");
			Assert.False(D.Ui(() => bar.Visible));
			Set(true, "&View", "T&oolbar", "Show &Toolbar");
			Set(true, "&View", "T&oolbar", "Icon &Size", "Small");
			Set(true, "&View", "T&oolbar", "Show &Captions");
			Set(true, "&View", "&Title Panel");
			Set(true, "&View", "&Status Bar");
			Assert.True(D.Ui(() => bar.Visible));
			Assert.Same(F<ImageList>(form, "Images16"), D.Ui(() => bar.ImageList));
			Assert.NotEqual("", D.Ui(() => bar.Buttons[0].Text));
			Assert.True(D.Ui(() => F<Panel>(form, "BlogTitleArea").Visible));
			Assert.True(D.Ui(() => F<StatusBar>(form, "sbStatusBar").Visible));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J60_ArticleListViewChoicesChangeEveryOpenList()
		{
			MainForm form = D.Start();
			string dir = Folder();
			Blog a = OpenPlopBlog(form, dir, "ListA", "");
			Blog b = OpenPlopBlog(form, dir, "ListB", "");
			// Only the two browsers holding this test's blogs are taken, in DocList order.
			BlogBrowser[] browsers = D.Ui(() => F<TabControl>(form, "DocList").TabPages.Cast<Crownwood.Magic.Controls.TabPage>().Select(t => t.Control).OfType<BlogBrowser>().Where(x => x.Blog == a || x.Blog == b).ToArray());
			Assert.Equal(2, browsers.Length);
			D.Ui(() => form.SelectedTabControl = browsers[1]);
			Assert.True(D.Menu("&View", "&AutoPreview").Enabled);
			// The menu states are saved first so they can be restored at the end.
			bool auto = D.Menu("&View", "&AutoPreview").Checked, pane = D.Menu("&View", "&Preview Pane").Checked, hover = D.Menu("&View", "&Highlight Hover").Checked;
			Set(true, "&View", "&AutoPreview");
			Set(false, "&View", "&Preview Pane");
			Set(true, "&View", "&Highlight Hover");
			// Each choice must reach both lists, not just the selected one.
			foreach (BlogBrowser bb in browsers)
			{
				D.Ui(() => form.SelectedTabControl = bb);
				Assert.True(ShowsBodies(bb));
				Assert.False(D.Ui(() => bb.ShowPreviewPane));
				Assert.True(D.Ui(() => bb.HoverRows));
			}
			Set(false, "&View", "&AutoPreview");
			D.Ui(() => browsers[0].AutoPreview = true); // a list's own choice outlasts its reload
			Assert.True(ShowsBodies(browsers[0]));
			Set(auto, "&View", "&AutoPreview");
			Set(pane, "&View", "&Preview Pane");
			Set(hover, "&View", "&Highlight Hover");
			Remove(form, a, b);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J61_LogPaneFileFocusAndLevel()
		{
			MainForm form = D.Start();
			// Show Log toggles the output tabs: the first click hides them and the second shows
			// them again.
			D.Click("&View", "Log", "Show Log");
			Assert.False(D.Ui(() => F<TabControl>(form, "OutputTabs").Visible));
			D.Click("&View", "Log", "Show Log");
			Assert.True(D.Ui(() => F<TabControl>(form, "OutputTabs").Visible));
			// Log To File is turned off before the restart and on again after it.
			Set(false, "&View", "Log", "Log To File");
			form = Restart();
			Set(true, "&View", "Log", "Log To File");
			D.Click("&View", "Log", "Log &Level", "&NONE");
			// At level NONE a message passed to form.Log must not reach the log pane.
			D.Ui(() => form.Log("below the level"));
			Assert.DoesNotContain("below the level", LogText(form));
			D.Click("&View", "Log", "Log &Level", "DE&TAILED");
			TreeView tree = F<TreeView>(form, "BlogTree");
			Set(true, "&View", "Log", "Focus On Log Window");
			// With Focus On Log Window on, logging must still leave focus on the blog tree.
			D.Ui(() => tree.Focus());
			D.Ui(() => form.Log("written to the file"));
			Assert.Contains("written to the file", LogText(form));
			Assert.True(D.Ui(() => tree.Focused));
			D.Click("&File", "E&xit");
			// After Exit the form's LogFile stream is closed before the log file in App.AppDir is
			// read.
			D.Field<FileStream>(form, "LogFile").Close();
			Assert.Contains("written to the file", File.ReadAllText(Path.Combine(App.AppDir, "PowerBlog.log")));
			D.Start();
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J63_HelpAboutShowsTheAboutScreen()
		{
			D.Start();
			D.Click("&Help", "About");
			SplashScreen about = D.Dialog<SplashScreen>();
			Assert.Equal("Click here or press Esc to close.", D.Ui(() => F<Label>(about, "lblStatus").Text));
			Assert.Contains("Version ", D.Ui(() => F<Label>(about, "lblVersion").Text));
			// OnClick is protected, so the label's click is raised by reflection; it must dispose
			// the about screen.
			D.Ui(() => F<Label>(about, "lblStatus").GetType().GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(F<Label>(about, "lblStatus"), new object[] { EventArgs.Empty }));
			Assert.True(D.Ui(() => about.IsDisposed));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J65_ANewerVersionAtStartOffersTheDownloadPage()
		{
			D.Start();
			string dir = Folder(), opened = Path.Combine(dir, "opened");
			// A script named xdg-open, put first on PATH, writes the address it receives into the
			// file opened, so the test can see which page the program asks to open.
			File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
			System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(dir, "xdg-open") + "\"").WaitForExit();
			string url = Environment.GetEnvironmentVariable("POWERBLOG_SERVICES_URL"), path = Environment.GetEnvironmentVariable("PATH");
			// The services script is started with a newer version, a download address and a file
			// path for its bugs argument.
			System.Diagnostics.Process newer = D.StartScript("services.py", "9.9.9.9 http://127.0.0.1:9/download " + Path.Combine(dir, "bugs"));
			try
			{
				Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
				D.Click("&File", "E&xit");
				MainForm form = D.Start(false);
				// Yes must close the program and pass the download address to xdg-open.
				Assert.Contains("CURRENT VERSION: 9.9.9.9", Answer("Update Available", "Yes"));
				Assert.True(Until(() => form.IsDisposed));
				Assert.True(Until(() => File.Exists(opened) && File.ReadAllText(opened) != ""));
				Assert.Equal("http://127.0.0.1:9/download", File.ReadAllText(opened).Trim());
				form = D.Start(false);
				Answer("Update Available", "No");
				Assert.True(Until(() => form.Initialized));
				// the version service is down: the program still loads
				Environment.SetEnvironmentVariable("POWERBLOG_SERVICES_URL", "http://127.0.0.1:1/");
				D.Click("&File", "E&xit");
				form = D.Start(false);
				Assert.True(Until(() => form.Initialized));
			}
			finally
			{
				// The services script is ended and both environment variables are put back, even
				// when an assertion fails.
				newer.Kill();
				Environment.SetEnvironmentVariable("POWERBLOG_SERVICES_URL", url);
				Environment.SetEnvironmentVariable("PATH", path);
			}
			Assert.Empty(D.Errors);
		}
	}
}
