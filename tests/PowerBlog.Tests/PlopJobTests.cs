/*
 * Drives the running program through ProgramDriver to create, configure, enable, remove, publish,
 * import, export and synchronize plops. Each test instance runs its own Python blog server on a
 * free port. Results are checked on the server's page, in the blog files, in the tree and log
 * controls, and in the publish queue. The constructor reuses or starts the main window, closes
 * leftover modal dialogs, starts the server and clears Errors. Dispose closes dialogs and all
 * blogs, then kills the server, and every test ends by asserting that no exception reached the UI
 * thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.Magic.Menus;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using static PowerBlog.Tests.ProgramDriver;

namespace PowerBlog.Tests
{
	/// <summary>
	/// The plop jobs (J25-J32, J34, J35) in the running program, publishing to stubs/blogserver.py.
	/// </summary>
	public class PlopJobTests : IDisposable
	{
		private MainForm form;
		/// <summary>
		/// The stub server for this test instance; Dispose kills it.
		/// </summary>
		private Process server;
		/// <summary>
		/// The free port StartScript picked; Url builds the server address from it.
		/// </summary>
		private int port;
		/// <summary>
		/// A directory under the shared test directory with a GUID suffix, so blog files from
		/// different instances never collide.
		/// </summary>
		private string dir = Path.Combine(ProgramDriver.Dir, "plops-" + Guid.NewGuid().ToString("N"));

		public PlopJobTests()
		{
			// Start returns the main window that is still open, so every test in the class works
			// in one shared window.
			form = Start();
			// A modal dialog left open by an earlier test would otherwise be the first window that
			// Dialog<T> finds.
			CloseDialogs();
			// The arguments are the login and password the server accepts; OpenBlog gives its
			// plops the same pair.
			server = StartScript("blogserver.py", "user secret", out port);
			Directory.CreateDirectory(dir);
			// Errors is a static list shared by all tests, so it is emptied before this test's
			// final Assert.Empty.
			Errors.Clear();
		}

		public void Dispose()
		{
			CloseDialogs();
			// Close All closes this test's blogs so they do not stay open in the shared window.
			Click("&File", "Close All");
			server.Kill();
			// The wait makes sure the server has ended before the next instance starts its own.
			server.WaitForExit();
		}

		private static void CloseDialogs()
		{
			Ui(() =>
			{
				// The open forms are copied into an ArrayList first, because closing a form
				// changes Application.OpenForms during the loop.
				foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
					if (f.Modal)
						f.Close();
			});
			// Idle lets the queued closes be handled before the caller goes on.
			Idle();
		}

		private string Url
		{
			get { return "http://127.0.0.1:" + port + "/"; }
		}

		private BlogTreeView Tree
		{
			// BlogTree is a private field of the main window, read by reflection on the UI thread.
			get { return Field<BlogTreeView>(form, "BlogTree"); }
		}

		/// <summary>A blog file with the articles (and a plop logged in to the server), opened in the program.</summary>
		private Blog OpenBlog(string name, bool withPlop, params string[] titles)
		{
			// The name is also the file name, so each test passes a distinct name.
			string path = Path.Combine(dir, name + ".blog");
			// The model is built on the UI thread. form.OpenBlog opens the saved file and returns
			// its Blog, which the tests then change further.
			return Ui(() =>
			{
				Blog b = new Blog();
				b.Name = name;
				if (withPlop)
				{
					// The plop points at this instance's server with the credentials the server
					// was started with.
					Plop p = b.CreatePlop("BloggerXmlRpc");
					p.Name = name + " server";
					p.Url = Url;
					p.LoginId = "user";
					p.Password.DecodedValue = "secret";
				}
				foreach (string t in titles)
				{
					Article a = b.CreateArticle();
					a.Title = t;
					a.Body = "<p>" + t + "</p>";
				}
				// The blog is saved first because form.OpenBlog takes a path.
				b.SaveAs(path);
				return form.OpenBlog(path);
			});
		}

		/// <summary>Clicks the blog's (or plop's) node in My Blogs.</summary>
		private void Select(Blog b, Plop p = null)
		{
			Ui(() =>
			{
				// Focus is given to the tree before selecting, as a user's click would do.
				Tree.Focus();
				Tree.SelectBlogNode(b);
				// The plop's node then replaces the blog node as the selection, so Plop menu
				// commands act on that plop.
				if (p != null)
					Tree.SelectedNode = Tree.FindPlopNode(p);
			});
			Idle();
		}

		/// <summary>Clicks a menu command whose work asks through a dialog from the queue's thread (no Idle, whose DoEvents would hold that dialog).</summary>
		private static void ClickAsking(params string[] path)
		{
			MenuCommand cmd = Menu(path);
			// No Idle follows; the caller waits for the dialog with Dialog or Answer.
			Post(() => cmd.PerformClick());
		}

		private static void Tick(AddPlopDialog d, string item)
		{
			Ui(() =>
			{
				// An item that is not in the list gives index -1, which SetItemChecked rejects
				// with an exception.
				CheckedListBox l = (CheckedListBox)d.Controls["lstPlopTypes"];
				l.SetItemChecked(l.Items.IndexOf(item), true);
			});
		}

		private static void Type(Control parent, string name, string text)
		{
			// Find searches all descendants and [0] takes the first match; a missing name throws
			// IndexOutOfRangeException.
			Ui(() => parent.Controls.Find(name, true)[0].Text = text);
		}

		/// <summary>Waits until the publish queue has run everything queued.</summary>
		private static void WaitQueue()
		{
			// Polls at most 300 times at 100 ms, about 30 seconds, and then returns even if items
			// remain unfinished.
			for (int i = 0; i < 300 && Ui(() => App.PublishQueue.UnfinishedCount) > 0; i++)
				System.Threading.Thread.Sleep(100);
			Idle();
		}

		private string Log()
		{
			// txtLog is read as object and cast to Control, so only its Text matters here.
			return Ui(() => ((Control)Field<object>(form, "txtLog")).Text);
		}

		private static void Toolbar(Form f, string tag)
		{
			ToolBar tb = Field<ToolBar>(f, "MainToolbar");
			// The button is found by its Tag and pressed through the protected OnButtonClick,
			// which raises ButtonClick as a real press would. The press is posted because its
			// handler may open a modal dialog.
			Post(() =>
			{
				foreach (ToolBarButton b in tb.Buttons)
					if (b.Tag != null && b.Tag.ToString() == tag)
						typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tb, new object[] { new ToolBarButtonClickEventArgs(b) });
			});
			Idle();
		}

		private bool SynchronizeEnabled()
		{
			return Ui(() =>
			{
				foreach (ToolBarButton t in Field<ToolBar>(form, "MainToolbar").Buttons)
					if ("Synchronize".Equals(t.Tag))
						return t.Enabled;
				// No button carries the Synchronize tag.
				return false;
			});
		}

		private string Page()
		{
			return new WebClient().DownloadString(Url);
		}

		private int Posts()
		{
			// Counts posts on the server's page by their class="post" markup.
			return System.Text.RegularExpressions.Regex.Matches(Page(), "class=\"post\"").Count;
		}

		[Fact]
		public void NewPlopIsNamedConfiguredAndListedUnderPlops()
		{
			// The blog starts without a plop, so b.Plops[0] below is the new one.
			Blog b = OpenBlog("J25", false);
			Select(b);
			// Answers three dialogs in order: the plop type, then name and description, then the
			// type's configuration form.
			Click("&Blog", "New Plop (Publishing Mechanism)");
			AddPlopDialog d = Dialog<AddPlopDialog>();
			Tick(d, "BloggerXmlRpc");
			Press(d, "OK");
			DescriptionDialog desc = Dialog<DescriptionDialog>();
			Type(desc, "txtName", "Server");
			Press(desc, "OK");
			// The configuration window is found as any Form, because its class depends on the plop
			// type.
			Form config = Dialog<Form>();
			Type(config, "txtUrl", Url);
			Type(config, "txtLoginId", "user");
			Type(config, "txtPassword", "secret");
			Type(config, "txtBlogId", "7");
			Press(config, "Save");
			Plop p = Ui(() => b.Plops[0]);
			Assert.Equal("Server", Ui(() => Tree.FindPlopNode(p).Text));
			// The four typed fields must land in Url, LoginId, the decoded password and the blogId
			// setting.
			Assert.Equal(new string[] { Url, "user", "secret", "7" }, Ui(() => new string[] { p.Url, p.LoginId, p.Password.DecodedValue, p.Settings["blogId"] }));

			// Cancel in the new plop's configuration window takes the plop away again.
			Click("&Plop", "New Plop");
			d = Dialog<AddPlopDialog>();
			Tick(d, "BloggerXmlRpc");
			Press(d, "OK");
			Press(Dialog<DescriptionDialog>(), "OK");
			Press(Dialog<Form>(), "Cancel");
			Assert.Equal(1, Ui(() => b.Plops.Count));
			Assert.Empty(Errors);
		}

		[Fact]
		public void PlopSettingsAreEditedInTheirWindowAndOnThePlopsPage()
		{
			Blog b = OpenBlog("J26", true);
			Plop p = Ui(() => b.Plops[0]);
			Select(b, p);
			// Configuration opens with the plop's saved values, and the id saved here must show on
			// the next opening.
			Click("&Plop", "Configuration...");
			Form config = Dialog<Form>();
			Assert.Equal(Url, Ui(() => config.Controls.Find("txtUrl", true)[0].Text));
			Type(config, "txtBlogId", "42");
			Press(config, "Save");
			Click("&Plop", "Configuration...");
			config = Dialog<Form>();
			Assert.Equal("42", Ui(() => config.Controls.Find("txtBlogId", true)[0].Text));
			Press(config, "Cancel");

			// The blog tab's Plops page hosts the same settings; Save keeps them in the blog file.
			BlogBrowser bb = Ui(() => form.SelectedBlogBrowser);
			// The Plop view with a selected plop shows the settings controls that Type then finds
			// under bb.
			Ui(() =>
			{
				bb.CurrentView = BlogBrowser.BlogBrowserView.Plop;
				bb.SelectedPlop = p;
			});
			Type(bb, "txtBlogId", "43");
			Ui(() => ((Button)bb.Controls.Find("cmdSave", true)[0]).PerformClick());
			// A fresh Blog is read from SourceFile, so the value is checked on disk rather than in
			// the open blog.
			Assert.Equal("43", Ui(() => new Blog(b.SourceFile).Plops[0].Settings["blogId"]));
			// After Save, the browser is expected to return to its Article view.
			Assert.Equal(BlogBrowser.BlogBrowserView.Article, Ui(() => bb.CurrentView));
			Assert.Empty(Errors);
		}

		[Fact]
		public void BlogEnabledAndPlopDisableSwitchPublishingOffAndOn()
		{
			Blog b = OpenBlog("J27", true, "One");
			Plop p = Ui(() => b.Plops[0]);
			Select(b);
			// The click toggles the blog's PublishEnabled; UpdateView refreshes menu states before
			// they are checked.
			Click("&Blog", "Enabled");
			Ui(() => form.UpdateView());
			Assert.False(Ui(() => b.PublishEnabled));
			// The caption holds a doubled ampersand, and the lookup key is written the same way.
			Assert.False(Menu("&Blog", "Publish New && Updated (default)").Enabled);
			// The Enabled item stays usable while publishing is off, so it can be switched back
			// on.
			Assert.True(Menu("&Blog", "Enabled").Enabled);
			Click("&Blog", "Enabled");
			Ui(() => form.UpdateView());
			Assert.True(Ui(() => b.PublishEnabled));
			Assert.True(Menu("&Blog", "Enabled").Checked);

			// A disabled plop publishes nothing; Enable (the same item) switches it back on.
			Select(b, p);
			Click("&Plop", "Disable");
			Assert.False(Ui(() => p.PublishEnabled));
			Assert.False(Menu("&Plop", "Publish").Enabled);
			Select(b);
			// WaitQueue lets the queued publish finish before the page and the log are read.
			Click("&Blog", "Publish New && Updated (default)");
			WaitQueue();
			Assert.DoesNotContain("class=\"post\"", Page());
			Assert.Contains("No plop of this blog is enabled for publishing.", Log());
			Select(b, p);
			// After Enable the same item reads Disable again, which is why the next check looks it
			// up by that text.
			Click("&Plop", "Enable");
			Assert.True(Ui(() => p.PublishEnabled));
			Assert.Equal("Disable", Menu("&Plop", "Disable").Text);
			Assert.Empty(Errors);
		}

		[Fact]
		public void RemovePlopAsksAndRemovesThePlopPickedOnThePlopsPage()
		{
			Blog b = OpenBlog("J28", true);
			// The second plop has no server settings; only its name and id matter for the prompt.
			Plop second = Ui(() =>
			{
				Plop p = b.CreatePlop("BloggerXmlRpc");
				p.Name = "Second";
				return p;
			});
			// Opening a second blog means the right tab must be chosen; the loop selects the tab
			// whose BlogBrowser holds b.
			OpenBlog("J28 other", false);
			BlogBrowser bb = null;
			Ui(() =>
			{
				for (int i = 0; i < form.DocList.TabPages.Count; i++)
					if (form.DocList.TabPages[i].Control is BlogBrowser && ((BlogBrowser)form.DocList.TabPages[i].Control).Blog == b)
						form.DocList.SelectedIndex = i;
				bb = form.SelectedBlogBrowser;
				bb.CurrentView = BlogBrowser.BlogBrowserView.Plop;
				bb.SelectedPlop = second;
			});
			Click("&Plop", "Remove Plop");
			// The prompt names the plop as "Name (Id)"; Cancel must leave both plops.
			Assert.Contains("\"Second (" + second.Id + ")\"?", Answer("Cancel"));
			Assert.Equal(2, Ui(() => b.Plops.Count));
			Click("&Plop", "Remove Plop");
			Answer("OK");
			// Only the first plop remains, and the tree has no node left for the removed one.
			Assert.Equal(new string[] { "J28 server" }, Ui(() => new string[] { b.Plops[0].Name }));
			Assert.Null(Ui(() => Tree.FindPlopNode(second)));
			Assert.Empty(Errors);
		}

		[Fact]
		public void PublishInEachModeSendsPostsAndTemplatesAndReports()
		{
			Blog b = OpenBlog("J29", true, "One", "Two");
			Plop p = Ui(() => b.Plops[0]);
			Select(b);
			// Publishing runs through the publish queue, so WaitQueue comes before the server page
			// is read.
			Click("&Blog", "Publish New && Updated (default)");
			WaitQueue();
			Assert.Equal(2, Posts());
			Assert.Contains("Blog \"J29\" (" + b.Id + ") publish completed successfully.", Log());
			// The queue's private list view gets a row per job; its last row is this publish, with
			// the status in the second column.
			ListView queue = Field<ListView>(App.PublishQueue, "lvwItems");
			Assert.Contains("Publish Blog: J29 [" + b.Id + "]", Ui(() => queue.Items[queue.Items.Count - 1].Text));
			Assert.Equal("Done", Ui(() => queue.Items[queue.Items.Count - 1].SubItems[1].Text));

			// New only sends the new article, not the edit; All sends the edit; the toolbar publishes new and updated.
			Ui(() =>
			{
				b.Articles[0].Title = "One, edited";
				b.CreateArticle().Title = "Three";
			});
			Click("&Blog", "Publish", "New articles only");
			WaitQueue();
			Assert.Equal(3, Posts());
			// New only raises the post count to three but leaves the first article's old title on
			// the page.
			Assert.DoesNotContain("One, edited", Page());
			Select(b, p);
			Click("&Plop", "Publish", "All articles (update all)");
			WaitQueue();
			Assert.Contains("One, edited", Page());
			Assert.Contains("Publishing ended for blog \"J29\" (" + b.Id + ") on plop \"J29 server\"", Log());
			Ui(() => b.CreateArticle().Title = "Four");
			Toolbar(form, "Publish");
			WaitQueue();
			Assert.Equal(4, Posts());

			// Remotely must upload the templates; the server's main template is fetched and
			// compared with the local one.
			Click("&Plop", "Publish", "Remotely (no article updates)");
			WaitQueue();
			Assert.Equal(Ui(() => p.Templates["main"].Value), p.GetRemoteTemplate("main").Value);
			Assert.Empty(Errors);
		}

		[Fact]
		public void PublishArticleAndEditorPostSendOneArticleAndEditItsPost()
		{
			Blog b = OpenBlog("J30", true, "One", "Two");
			Article one = Ui(() => b.Articles[0]);
			// Publish Article acts on the form's selected article.
			Ui(() => form.SelectedArticle = one);
			Click("&Article", "Publish Article");
			WaitQueue();
			Assert.Equal(1, Posts());
			Assert.Contains("Article \"One\" (" + one.Id + ") post and publish completed successfully.", Log());
			Ui(() => one.Title = "One, edited");
			Click("&Article", "Publish Article");
			WaitQueue();
			// Republishing the edited article replaces its post instead of adding one, so the
			// count stays at 1.
			Assert.Equal(1, Posts());
			Assert.Contains("One, edited", Page());
			// Exactly one log line for the edited title shows the article was published once.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(Log(), "Publishing article \"One, edited\""));

			// The editor's Post, then Post & Close, send the edited article.
			Article two = Ui(() => b.Articles[1]);
			// OpenArticle opens an editor; the window is found in App.EditorWindows by its
			// article, and null comes back when none matches.
			ArticleEditor ae = Ui(() =>
			{
				form.OpenArticle(two);
				for (int i = 0; i < App.EditorWindows.Count; i++)
					if (App.EditorWindows[i].Article == two)
						return App.EditorWindows[i];
				return null;
			});
			Type(ae, "txtTitle", "Two, posted");
			// The title typed before each press is what must show on the page, and the second
			// article keeps a single post.
			Toolbar(ae, "Post");
			WaitQueue();
			Assert.Contains("Two, posted", Page());
			Type(ae, "txtTitle", "Two, closed");
			Toolbar(ae, "PostClose");
			WaitQueue();
			Assert.Contains("Two, closed", Page());
			Assert.Equal(2, Posts());
			Assert.True(Ui(() => ae.IsDisposed || !ae.Visible));
			Assert.Empty(Errors);
		}

		[Fact]
		public void MissingOrWrongLoginAsksThroughTheLoginDialog()
		{
			Blog b = OpenBlog("J31", true, "One");
			Plop p = Ui(() => b.Plops[0]);
			// An empty password makes publishing ask for a login.
			Ui(() => p.Password.DecodedValue = "");
			Select(b);
			ClickAsking("&Blog", "Publish New && Updated (default)");
			Login login = Dialog<Login>();
			Assert.Equal("user", Ui(() => login.Username));
			Type(login, "txtPassword", "secret");
			// chkSave keeps the typed password in the plop, which the last check reads back.
			Ui(() => ((CheckBox)login.Controls["chkSave"]).Checked = true);
			Press(login, "OK");
			WaitQueue();
			Assert.Equal(1, Posts());
			Assert.Equal("secret", Ui(() => p.Password.DecodedValue));

			// Publishing through the plop alone asks too; Cancel stops it.
			Ui(() =>
			{
				// With the wrong password the server rejects the login, and the dialog shows that.
				// Article Two must stay unpublished after Cancel.
				p.Password.DecodedValue = "wrong";
				b.CreateArticle().Title = "Two";
			});
			Select(b, p);
			ClickAsking("&Plop", "Publish New && Updated (default)");
			Assert.Contains("Wrong user name or password.", Answer("Cancel"));
			WaitQueue();
			Assert.Equal(1, Posts());
			Assert.Contains("Login cancelled.", Log());
			Assert.Empty(Errors);
		}

		[Fact]
		public void ImportRecentAndAllArticlesBringTheServersPostsIn()
		{
			// The source blog is never opened in the program; it publishes A, B and C to the
			// server directly from the test thread.
			Blog source = new Blog();
			Plop sp = source.CreatePlop("BloggerXmlRpc");
			sp.Url = Url;
			sp.LoginId = "user";
			sp.Password.DecodedValue = "secret";
			foreach (string t in new string[] { "A", "B", "C" })
				source.CreateArticle().Title = t;
			source.Publish(Plop.PublishMode.NEW);

			Blog b = OpenBlog("J34", true);
			Plop p = Ui(() => b.Plops[0]);
			Select(b, p);
			Click("&Plop", "Import Recent Articles");
			// The imported posts are expected newest first, so C is first.
			Assert.Equal(new string[] { "C", "B", "A" }, Ui(() => new string[] { b.Articles[0].Title, b.Articles[1].Title, b.Articles[2].Title }));
			Assert.Contains("Import completed for plop \"J34 server\" (" + p.Id + "). 3 post(s) imported.", Log());
			source.CreateArticle().Title = "D";
			source.Publish(Plop.PublishMode.NEW);
			Select(b);
			// Import All adds only D, the post the blog lacks, and it ends up last.
			Click("&Blog", "Import All Articles");
			Assert.Equal(4, Ui(() => b.Articles.Count));
			Assert.Equal("D", Ui(() => b.Articles[3].Title));
			Assert.Empty(Errors);
		}

		[Fact]
		public void PlopsAreExportedToPlopFilesAndImportedForNewPlops()
		{
			Blog b = OpenBlog("J35", true);
			Plop p = Ui(() => b.Plops[0]);
			// With a second plop, All Plops asks for two files in turn, one per plop.
			Ui(() => b.CreatePlop("BloggerXmlRpc").Name = "Second");
			string file = Path.Combine(dir, "J35-" + Guid.NewGuid().ToString("N") + ".plop");
			Select(b, p);
			Click("&File", "Export", "Selected Plop");
			FileDialog(file);
			// The exported file's root element must be plop.
			Assert.Equal("plop", new System.Xml.XmlDocument() { InnerXml = File.ReadAllText(file) }.DocumentElement.Name);
			Click("&File", "Export", "All Plops");
			FileDialog(Path.Combine(dir, "first.plop"));
			FileDialog(Path.Combine(dir, "second.plop"));
			Assert.Contains("<name>Second</name>", File.ReadAllText(Path.Combine(dir, "second.plop")));

			// Import copies the file into the program's Scripted Plops folder, and a second import
			// of the same file asks before overwriting.
			Click("&File", "Import", "Plop");
			FileDialog(file);
			Assert.Contains("Plop imported.", Answer("OK"));
			string copy = Path.Combine(App.AppDir, "Scripted Plops", Path.GetFileName(file));
			Assert.True(File.Exists(copy));
			Click("&File", "Import", "Plop");
			FileDialog(file);
			Assert.Contains("Do you wish to overwrite?", Answer("Cancel"));

			// The imported file is offered when adding a plop to a blog.
			Blog other = OpenBlog("J35 other", false);
			Select(other);
			Click("&Blog", "New Plop (Publishing Mechanism)");
			AddPlopDialog d = Dialog<AddPlopDialog>();
			// An imported file is listed as "Scripted plop: " followed by its file name without
			// extension.
			Tick(d, "Scripted plop: " + Path.GetFileNameWithoutExtension(file));
			Press(d, "OK");
			// The copy is removed at once so the shared folder does not keep it for later tests.
			File.Delete(copy);
			// The new plop takes the exported plop's name and url.
			Assert.Equal(new string[] { "J35 server", Url }, Ui(() => new string[] { other.Plops[0].Name, other.Plops[0].Url }));
			Assert.NotNull(Ui(() => Tree.FindPlopNode(other.Plops[0])));
			Assert.Empty(Errors);
		}

		[Fact]
		public void SynchronizeNowPullsTheFeedsNewItemsIntoTheBlog()
		{
			string feed = Path.Combine(dir, "feed.xml");
			string item = "<item><title>{0}</title><guid>{0}</guid><description>Text {0}</description></item>";
			File.WriteAllText(feed, "<rss version=\"2.0\"><channel><title>Feed</title>" + string.Format(item, "First") + string.Format(item, "Second") + "</channel></rss>");
			Blog b = OpenBlog("J32", false);
			// Synchronize stays disabled while the blog has no subscription plop.
			Assert.False(SynchronizeEnabled());
			Ui(() =>
			{
				Plop p = b.CreatePlop("RssSubscription");
				p.Name = "Feed";
				// The feed is reached through a file URI built from the local path.
				p.Url = new Uri(feed).AbsoluteUri;
			});
			Assert.True(SynchronizeEnabled());
			Toolbar(form, "Synchronize");
			Assert.Equal(2, Ui(() => b.Articles.Count));
			Assert.Contains("Blog J32 synchronization with plop Feed progress (100%): 2 new item(s)", Log());
			// The new feed keeps First and adds Third; a count of three, not four, shows that an
			// item already pulled is not added again.
			File.WriteAllText(feed, "<rss version=\"2.0\"><channel><title>Feed</title>" + string.Format(item, "Third") + string.Format(item, "First") + "</channel></rss>");
			Toolbar(form, "Synchronize");
			Assert.Equal(3, Ui(() => b.Articles.Count));
			Assert.Empty(Errors);
		}
	}
}
