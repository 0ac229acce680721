/*
 * Exercises the main form's web tabs, its external-browser commands, the web-site list, the RSS
 * and newsgroup subscription lists, the help menu and the bug report dialog. These run against
 * local helpers: a python3 http.server for each site or feed folder, the stub news server script
 * for groups, and an xdg-open on PATH that records the URLs it is given. Tests record the document
 * tab count first and close back to it with CloseTabs. They also unsubscribe what they subscribed,
 * so the next test in the same running form starts from the same state. Feed ties a served feed
 * folder to its subscribe and unsubscribe steps and kills its server on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TabControl = Crownwood.Magic.Controls.TabControl;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using D = PowerBlog.Tests.ProgramDriver;
using WebBrowser = Galvirel.Applications.PowerBlog.Controls.WebBrowser;

namespace PowerBlog.Tests
{
	/// <summary>Web tabs and the system browser, the web-site list, RSS and newsgroup subscriptions, help and bug reports.</summary>
	public class WebAndSubscriptionJobTests
	{
		[Fact]
		public void J48_NewWebBrowserNavigatesGoesBackAndExternalOpensSystemBrowser()
		{
			MainForm form = D.Start();
			string dir = Folder();
			string a = Page(dir, "a.html", "Page A"), b = Page(dir, "b.html", "Page B"), c = Page(dir, "c.html", "Page C");
			// Installed before any external command, so the recorded URL can be read back with
			// Wait.
			string opened = FakeOpener(dir);
			int n = D.Ui(() => Docs(form).TabPages.Count);
			D.Click("&View", "New Web Browser");
			WebBrowser wb = D.Ui(() => (WebBrowser)Docs(form).SelectedTab.Control);
			D.Click("&View", "New Web Browser");
			// A second New Web Browser brings the existing tab forward instead of adding one.
			Assert.Same(wb, D.Ui(() => Docs(form).SelectedTab.Control));
			Assert.StartsWith("http://www.blogclient.example/?inApp=true", D.Ui(() => wb.CurrentUrl));
			Go(wb, a);
			Go(wb, b);
			Assert.Equal("Page B", D.Ui(() => Docs(form).SelectedTab.Title));
			// Back returns to page A, and the tab title follows the page.
			D.Ui(() => D.Field<Button>(wb, "cmdBack").PerformClick());
			D.Idle();
			Assert.Equal(a, D.Ui(() => wb.CurrentUrl));
			Assert.Equal("Page A", D.Ui(() => Docs(form).SelectedTab.Title));
			Go(wb, c); // a typed address wins over the forward history
			Assert.Equal(c, D.Ui(() => wb.CurrentUrl));
			D.Ui(() => D.Field<Button>(wb, "cmdBack").PerformClick());
			D.Idle();
			// Focus moves to the blog tree, and the toolbar's Refresh button must still be
			// enabled.
			D.Ui(() => D.Field<Control>(form, "BlogTree").Focus());
			D.Idle();
			Assert.True(D.Ui(() => Button(form, "Refresh").Enabled));
			for (int i = 0; i < 2; i++)
				D.Ui(() => D.Field<Button>(wb, "cmdBack").PerformClick());
			D.Idle();
			Assert.StartsWith("http://www.blogclient.example/", D.Ui(() => wb.CurrentUrl));
			D.Click("&View", "New External Web Browser");
			// The external command hands the external home page, with the inApp flag, to the
			// system opener.
			Assert.StartsWith("http://www.journalwriter.example/?inApp=true", Wait(opened));
			CloseTabs(form, n);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J49_ViewInBrowserOpensTheArticleAndBlogPages()
		{
			MainForm form = D.Start();
			string dir = Folder();
			string opened = FakeOpener(dir);
			Blog blog = new Blog();
			blog.Name = "Browse";
			blog.Url = Page(dir, "blog.html", "Blog Page");
			blog.CreatePlop("BloggerXmlRpc").Url = Page(dir, "plop.html", "Plop Page");
			Article a = blog.CreateArticle();
			a.Title = "With page";
			a.Url = Page(dir, "post.html", "Post Page");
			blog.CreateArticle().Title = "Without page";
			blog.SaveAs(Path.Combine(dir, "browse.blog"));
			int n = D.Ui(() => Docs(form).TabPages.Count);
			D.Ui(() => form.OpenBlog(Path.Combine(dir, "browse.blog")));
			Loaded(form);
			Pick(form, "With page");
			D.Click("&Article", "View In Browser");
			Assert.Equal("Post Page", D.Ui(() => Docs(form).SelectedTab.Title));
			// Returns to the blog tab at index n, so the Article menu acts on its selected article
			// again.
			D.Ui(() => Docs(form).SelectedTab = Docs(form).TabPages[n]);
			D.Click("&Article", "View In External Browser");
			Assert.Equal(a.Url, Wait(opened));
			D.Click("&Blog", "View In Browser");
			Assert.Equal("Blog Page", D.Ui(() => Docs(form).SelectedTab.Title));
			D.Ui(() => Docs(form).SelectedTab = Docs(form).TabPages[n]);
			D.Click("&Blog", "View In External Browser");
			Assert.Equal(blog.Url, Wait(opened));
			Pick(form, "Without page");
			// An article without a URL disables both view commands.
			Assert.False(D.Menu("&Article", "View In Browser").Enabled);
			Assert.False(D.Menu("&Article", "View In External Browser").Enabled);
			CloseTabs(form, n);
			// The blog was opened directly rather than subscribed, so it is taken off LoadedBlogs
			// and the tree is rebuilt here.
			D.Ui(() =>
			{
				form.LoadedBlogs.Remove(form.LoadedBlogs[blog.Id]);
				form.UpdateBlogTree();
			});
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J50_WebSitesAreAddedOpenedRemovedAndRemembered()
		{
			MainForm form = D.Start();
			string dir = Folder();
			Page(dir, "a.html", "Site A");
			Page(dir, "b.html", "Site B");
			Page(dir, "c.html", "Site C");
			int port;
			Process http = Http(dir, out port);
			try
			{
				string root = "http://127.0.0.1:" + port + "/";
				TreeView tree = D.Field<TreeView>(form, "WebTree");
				int n = D.Ui(() => Docs(form).TabPages.Count), nodes = D.Ui(() => tree.Nodes.Count);
				// Adding a site also opens it in a tab titled with the page title.
				AddUrl(form, "WebTreeTab", "ViewDescAddButton2", root + "a.html");
				Assert.Equal("Site A", D.Ui(() => Docs(form).SelectedTab.Title));
				AddUrl(form, "WebTreeTab", "ViewDescAddButton2", root + "b.html");
				AddUrl(form, "WebTreeTab", "ViewDescAddButton2", null);
				AddUrl(form, "WebTreeTab", "ViewDescAddButton2", "http://");
				Assert.Equal(nodes + 2, D.Ui(() => tree.Nodes.Count));
				CloseTabs(form, n);
				Select(tree, root + "a.html");
				D.Ui(() => D.Field<MenuItem>(form, "WebsContextMenu_Remove").PerformClick());
				AddUrl(form, "WebTreeTab", "ViewDescAddButton2", root + "c.html");
				// Urls sorts the addresses, so the check does not depend on tree order.
				Assert.Equal(new string[] { root + "b.html", root + "c.html" }, D.Ui(() => Urls(tree, root)));
				Select(tree, root + "b.html");
				D.Ui(() => D.Field<MenuItem>(form, "WebsContextMenu_View").PerformClick());
				D.Idle();
				Assert.Equal("Site B", D.Ui(() => Docs(form).SelectedTab.Title));
				// SaveUserDefaults writes the list into DefaultWebs, where the removed site must
				// not appear.
				D.Ui(() => form.SaveUserDefaults());
				Assert.Contains(root + "c.html", App.UserConfig.DefaultWebs);
				Assert.DoesNotContain(root + "a.html", App.UserConfig.DefaultWebs);
				// The two remaining sites are removed so the tree ends as it began.
				foreach (string url in new string[] { root + "b.html", root + "c.html" })
				{
					Select(tree, url);
					D.Ui(() => D.Field<MenuItem>(form, "WebsContextMenu_Remove").PerformClick());
				}
				CloseTabs(form, n);
			}
			finally
			{
				http.Kill();
			}
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J51_SubscribingToAFeedListsItWithAReadOnlyTabAndALocalCopy()
		{
			MainForm form = D.Start();
			Feed feed = new Feed(2);
			try
			{
				int n = D.Ui(() => Docs(form).TabPages.Count);
				Blog blog = feed.Subscribe(form);
				Assert.Equal(feed.Title, D.Ui(() => Node(form, "RssTree", blog.Id).Text));
				Assert.Same(blog, D.Ui(() => form.SelectedBlogBrowser.Blog));
				Assert.Equal(2, D.Ui(() => D.Field<AxPBGrid6.AxPBGrid>(form.SelectedBlogBrowser, "ArticleList").Rows));
				// Showing a known feed again must not add it to LoadedBlogs.
				D.Ui(() => form.OpenRssBlog(blog, false, true)); // the known feed shown again
				Assert.DoesNotContain(blog, D.Ui(() => form.LoadedBlogs).Cast<Blog>());
				// Each feed subscription is stored as Rss/<id>.blog under the user directory.
				Assert.True(File.Exists(Path.Combine(App.UserDir, "Rss", blog.Id + ".blog")));
				AddUrl(form, "RssListTab", "ViewDescAddButton3", feed.Root + "missing.xml");
				// The server answers 404 for the missing file, and the message box reports it.
				Assert.Contains("404", D.Answer("OK"));
				CloseTabs(form, n);
				feed.Unsubscribe(form, blog);
			}
			finally
			{
				feed.Dispose();
			}
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J52_ClickingAFeedOpensOrBringsForwardItsTab()
		{
			MainForm form = D.Start();
			Feed feed = new Feed(3);
			try
			{
				int n = D.Ui(() => Docs(form).TabPages.Count);
				Blog blog = feed.Subscribe(form);
				CloseTabs(form, n);
				Click(form, "RssTree", blog.Id);
				Loaded(form);
				Assert.Equal(3, D.Ui(() => D.Field<AxPBGrid6.AxPBGrid>(form.SelectedBlogBrowser, "ArticleList").Rows));
				D.Ui(() => Docs(form).SelectedTab = Docs(form).TabPages[0]);
				// Clicking the node after another tab is selected brings the feed tab forward
				// without adding one, so the count is n + 1.
				Click(form, "RssTree", blog.Id);
				Assert.Same(blog, D.Ui(() => form.SelectedBlogBrowser.Blog));
				Assert.Equal(n + 1, D.Ui(() => Docs(form).TabPages.Count));
				CloseTabs(form, n);
				feed.Unsubscribe(form, blog);
			}
			finally
			{
				feed.Dispose();
			}
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J53_TheSyncTimerRefreshesFeedsWhoseIntervalHasPassed()
		{
			MainForm form = D.Start();
			Feed feed = new Feed(2);
			try
			{
				int n = D.Ui(() => Docs(form).TabPages.Count);
				Blog blog = feed.Subscribe(form);
				Timer timer = D.Field<Timer>(form, "RssSyncTimer");
				MethodInfo tick = typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance);
				// OnTick is invoked by reflection to run the timer's handler at once.
				D.Ui(() => tick.Invoke(timer, new object[] { EventArgs.Empty }));
				feed.Write(3);
				D.Ui(() => tick.Invoke(timer, new object[] { EventArgs.Empty }));
				// Just after subscribing the interval has not passed, so the rewritten three-item
				// feed is not fetched and the count stays 2.
				Assert.Equal(2, blog.Articles.Count);
				// Backdating lastSynchronized by 61 minutes is enough for the next tick to refresh
				// this feed.
				blog.Plops[0].Settings["lastSynchronized"] = Galvirel.MiscUtil.DateToRFC822String(DateTime.Now.AddMinutes(-61), true);
				D.Ui(() => tick.Invoke(timer, new object[] { EventArgs.Empty }));
				Assert.Equal(3, blog.Articles.Count);
				Assert.Contains("Synchronization ended for " + feed.Title, D.Ui(() => form.txtLog.Text));
				CloseTabs(form, n);
				feed.Unsubscribe(form, blog);
			}
			finally
			{
				feed.Dispose();
			}
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J54_RemovingAFeedAsksAndTakesItOffTheList()
		{
			MainForm form = D.Start();
			Feed feed = new Feed(1);
			try
			{
				int n = D.Ui(() => Docs(form).TabPages.Count);
				Blog blog = feed.Subscribe(form);
				CloseTabs(form, n);
				Menu(form, "RssTree", blog.Id, "RssContextMenu_Remove");
				// Cancel keeps the subscription; Unsubscribe then removes it with OK.
				Assert.Contains("Remove RSS subscription \"" + feed.Title + "\"?", D.Answer("Cancel"));
				Assert.Contains(blog, D.Ui(() => form.RssBlogs).Cast<Blog>());
				feed.Unsubscribe(form, blog);
				Assert.DoesNotContain(blog, D.Ui(() => form.RssBlogs).Cast<Blog>());
				Assert.Null(D.Ui(() => Node(form, "RssTree", blog.Id)));
				D.Ui(() => form.SaveUserDefaults());
				// After saving, the feed's blog file is no longer among DefaultRssSubscriptions.
				Assert.DoesNotContain(blog.SourceFile, App.UserConfig.DefaultRssSubscriptions);
			}
			finally
			{
				feed.Dispose();
			}
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J55_SubscribingToANewsgroupListsItWithATabOfItsMessages()
		{
			MainForm form = D.Start();
			string group = Group("First", "Second");
			int n = D.Ui(() => Docs(form).TabPages.Count);
			Blog blog = Subscribe(form, "news://127.0.0.1/" + group);
			Assert.Equal(group, D.Ui(() => Node(form, "NntpTree", blog.Id).Text));
			Assert.Equal(2, D.Ui(() => D.Field<AxPBGrid6.AxPBGrid>(form.SelectedBlogBrowser, "ArticleList").Rows));
			// Group subscriptions are stored as Nntp/<id>.blog under the user directory.
			Assert.True(File.Exists(Path.Combine(App.UserDir, "Nntp", blog.Id + ".blog")));
			// A news URL without a group name is rejected with a format hint.
			AddUrl(form, "NewsgroupsTab", "ViewDescAddButton4", "news://127.0.0.1/");
			Assert.Contains("An NNTP URL should look like this", D.Answer("OK"));
			CloseTabs(form, n);
			Unsubscribe(form, blog);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J56_ClickingAGroupShowsItsMessagesAndSynchronizeBringsNewOnes()
		{
			MainForm form = D.Start();
			string group = Group("One");
			int n = D.Ui(() => Docs(form).TabPages.Count);
			Blog blog = Subscribe(form, "news://127.0.0.1/" + group);
			CloseTabs(form, n);
			Click(form, "NntpTree", blog.Id);
			Loaded(form);
			Assert.Same(blog, D.Ui(() => form.SelectedBlogBrowser.Blog));
			// A message posted after subscribing shows up only after the Sync context command.
			Post(group, "Two");
			Menu(form, "NntpTree", blog.Id, "NewsgroupContextMenu_Sync");
			Loaded(form);
			Assert.Equal(2, D.Ui(() => D.Field<AxPBGrid6.AxPBGrid>(form.SelectedBlogBrowser, "ArticleList").Rows));
			CloseTabs(form, n);
			Unsubscribe(form, blog);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J57_RemovingAGroupAsksAndTakesItOffTheList()
		{
			MainForm form = D.Start();
			string group = Group("Only");
			int n = D.Ui(() => Docs(form).TabPages.Count);
			Blog blog = Subscribe(form, "news://127.0.0.1/" + group);
			CloseTabs(form, n);
			Menu(form, "NntpTree", blog.Id, "NewsgroupContextMenu_Remove");
			Assert.Contains("Remove newsgroup subscription \"" + group + "\"?", D.Answer("Cancel"));
			Assert.Contains(blog, D.Ui(() => form.NntpBlogs).Cast<Blog>());
			Unsubscribe(form, blog);
			Assert.DoesNotContain(blog, D.Ui(() => form.NntpBlogs).Cast<Blog>());
			Assert.Null(D.Ui(() => Node(form, "NntpTree", blog.Id)));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J62_HelpContentsAndSearchShowTheirPlaceholders()
		{
			D.Start();
			D.Click("&Help", "Contents");
			Assert.Contains("TODO: MainMenuHelpContents", D.Answer("OK"));
			D.Click("&Help", "Search For Help On...");
			Assert.Contains("TODO: MainMenuHelpSearch_For_Help_On", D.Answer("OK"));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J64_ABugReportIsPostedAndItsAnswerPageOpens()
		{
			MainForm form = D.Start();
			int n = D.Ui(() => Docs(form).TabPages.Count);
			D.Ui(() => form.Log("Before the bug"));
			D.Click("&Help", "Report a Bug");
			BugReport br = D.Dialog<BugReport>();
			D.Ui(() =>
			{
				D.Field<TextBox>(br, "txtEmail").Text = "ann@example.com";
				D.Field<TextBox>(br, "txtName").Text = "Ann";
				D.Field<TextBox>(br, "txtShortDesc").Text = "Crash on save";
				D.Field<CheckBox>(br, "chkIncludeLog").Checked = true;
				D.Field<CheckBox>(br, "chkIncludeCapture").Checked = true;
			});
			string services = Environment.GetEnvironmentVariable("POWERBLOG_SERVICES_URL");
			// The first post goes to port 1 and is expected to fail; Box finds the error as the
			// last visible window other than the dialog and the main form.
			Environment.SetEnvironmentVariable("POWERBLOG_SERVICES_URL", "http://127.0.0.1:1/");
			D.Post(() => D.Field<Button>(br, "cmdPost").PerformClick());
			Assert.Contains("Could not report bug", Box(br, "OK"));
			// The failed post leaves the dialog open with its fields intact.
			Assert.Equal("Crash on save", D.Ui(() => D.Field<TextBox>(br, "txtShortDesc").Text));
			Environment.SetEnvironmentVariable("POWERBLOG_SERVICES_URL", services);
			D.Press(br, "Post");
			Assert.False(D.Ui(() => br.Visible));
			WebBrowser wb = D.Ui(() => (WebBrowser)Docs(form).SelectedTab.Control);
			Assert.StartsWith(services + "bugs/", D.Ui(() => wb.CurrentUrl));
			// Skipping the services URL and the five characters of "bugs/" leaves the report name,
			// whose .json and .png files are checked.
			string report = Path.Combine(D.Dir, "bugs", D.Ui(() => wb.CurrentUrl).Substring(services.Length + 5));
			Assert.Contains("\"shortDesc\": \"Crash on save\"", File.ReadAllText(report + ".json"));
			Assert.Contains("Before the bug", File.ReadAllText(report + ".json"));
			Assert.True(File.Exists(report + ".png"));
			CloseTabs(form, n);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J66_DiscussionOpensTheGroupOnTheLocalNewsHostExternallyOrInTheReader()
		{
			MainForm form = D.Start();
			string opened = FakeOpener(Folder());
			// Creates the fixed discussion group with one Welcome message.
			Group(null);
			int n = D.Ui(() => Docs(form).TabPages.Count);
			D.Click("&Help", "Discussion");
			// OK sends the group to the external opener.
			D.Answer("OK");
			Assert.Equal("news://127.0.0.1/publisher.discussion", Wait(opened));
			int groups = D.Ui(() => form.NntpBlogs.Count);
			D.Click("&Help", "Discussion");
			// Cancel opens the group in the reader instead, subscribing it and raising the
			// no-configuration notice the first time.
			D.Answer("Cancel");
			Assert.Contains("doesn't have a configuration window", D.Answer("OK"));
			Loaded(form);
			CloseTabs(form, n);
			D.Click("&Help", "Discussion");
			// A third Cancel reuses the subscription without a notice, so the group count has
			// grown by exactly one.
			D.Answer("Cancel");
			Loaded(form);
			Assert.Equal(groups + 1, D.Ui(() => form.NntpBlogs.Count));
			Blog blog = D.Ui(() => form.SelectedBlogBrowser.Blog);
			Assert.Equal("publisher.discussion", blog.Name);
			Assert.NotEmpty(blog.Articles.Cast<Article>());
			CloseTabs(form, n);
			Unsubscribe(form, blog);
			Assert.Empty(D.Errors);
		}

		/// <summary>Answers the message box shown over owner; returns its text.</summary>
		private static string Box(Form owner, string button)
		{
			Form box = null;
			for (int i = 0; i < 200 && box == null; i++)
			{
				// Picks the last visible open form that is neither owner nor the main form,
				// polling up to 200 times 50 ms apart.
				box = D.Ui(() => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f != owner && f != D.Form));
				System.Threading.Thread.Sleep(50);
			}
			string text = D.Ui(() => (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
			D.Press(box, button);
			return text;
		}

		/// <summary>Add Group with url, answering the subscription plop's no-configuration notice.</summary>
		private static Blog Subscribe(MainForm form, string url)
		{
			AddUrl(form, "NewsgroupsTab", "ViewDescAddButton4", url);
			Assert.Contains("doesn't have a configuration window", D.Answer("OK"));
			Loaded(form);
			// The new subscription is taken as the last entry of NntpBlogs.
			return D.Ui(() => form.NntpBlogs[form.NntpBlogs.Count - 1]);
		}

		private static void Unsubscribe(MainForm form, Blog blog)
		{
			Menu(form, "NntpTree", blog.Id, "NewsgroupContextMenu_Remove");
			D.Answer("OK");
		}

		/// <summary>A new group on the local INN2 (publisher.discussion for null) with one message per subject.</summary>
		private static string Group(params string[] subjects)
		{
			// Any non-null subjects get a Ticks-based name, unique per run.
			string group = subjects == null ? "publisher.discussion" : "local.web.t" + DateTime.Now.Ticks;
			Process p = Process.Start("bash", "\"" + D.Stub("newsserver.sh") + "\" " + group);
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
			foreach (string subject in subjects ?? new string[] { "Welcome" })
				Post(group, subject);
			return group;
		}

		private static void Post(string group, string subject)
		{
			using (System.Net.Sockets.TcpClient tcp = new System.Net.Sockets.TcpClient("127.0.0.1", 119))
			{
				StreamReader r = new StreamReader(tcp.GetStream());
				StreamWriter w = new StreamWriter(tcp.GetStream());
				w.NewLine = "\r\n";
				w.AutoFlush = true;
				r.ReadLine();
				w.WriteLine("MODE READER");
				r.ReadLine();
				w.WriteLine("POST");
				// The 340 reply is read but not checked; only the final 240 acceptance is
				// asserted.
				r.ReadLine();
				w.WriteLine("From: Ann <ann@example.com>\r\nNewsgroups: " + group + "\r\nSubject: " + subject + "\r\n\r\nHello.\r\n.");
				Assert.StartsWith("240", r.ReadLine());
			}
		}

		/// <summary>An RSS 2.0 feed served by python3 -m http.server on 127.0.0.1, with a title of its own.</summary>
		private class Feed : IDisposable
		{
			/// <summary>
			/// The random Title gives each feed a unique node text and guid prefix; Root is set
			/// once the server port is known.
			/// </summary>
			public string Dir = Folder(), Title = "Feed " + Guid.NewGuid().ToString("N").Substring(0, 6), Root;
			private Process http;

			public Feed(int items)
			{
				// feed.xml is written before the server starts, so the first request finds it.
				Write(items);
				int port;
				http = Http(Dir, out port);
				Root = "http://127.0.0.1:" + port + "/";
			}

			public void Write(int n)
			{
				string items = "";
				for (int i = n; i > 0; i--)
					items += "<item><title>Item " + i + "</title><link>http://127.0.0.1/" + i + "</link><guid>urn:" + Title + ":" + i + "</guid><description>Text " + i + "</description></item>";
				// The channel link is the file URI of a generated index.html page titled like the
				// feed.
				File.WriteAllText(Path.Combine(Dir, "feed.xml"), "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>" + Title + "</title><link>" + Page(Dir, "index.html", Title) + "</link><description>Test</description>" + items + "</channel></rss>");
			}

			/// <summary>Add RSS with the feed's URL; the subscription plop has no configuration window, so its notice is answered.</summary>
			public Blog Subscribe(MainForm form)
			{
				AddUrl(form, "RssListTab", "ViewDescAddButton3", Root + "feed.xml");
				Assert.Contains("doesn't have a configuration window", D.Answer("OK"));
				Loaded(form);
				// The new subscription is taken as the last entry of RssBlogs.
				return D.Ui(() => form.RssBlogs[form.RssBlogs.Count - 1]);
			}

			/// <summary>Right-click > Remove on the feed's node, answered OK.</summary>
			public void Unsubscribe(MainForm form, Blog blog)
			{
				Menu(form, "RssTree", blog.Id, "RssContextMenu_Remove");
				D.Answer("OK");
			}

			public void Dispose()
			{
				http.Kill();
			}
		}

		private static TreeNode Node(MainForm form, string tree, string tag)
		{
			// Only top-level nodes are searched; null is returned when none matches.
			foreach (TreeNode node in D.Field<TreeView>(form, tree).Nodes)
				if (node.Tag != null && node.Tag.ToString() == tag)
					return node;
			return null;
		}

		/// <summary>A left click on the node tagged tag, which the tree selects on mouse down.</summary>
		private static void Click(MainForm form, string tree, string tag)
		{
			D.Ui(() =>
			{
				TreeView t = D.Field<TreeView>(form, tree);
				TreeNode node = Node(form, tree, tag);
				t.SelectedNode = node;
				// After selecting the node, the mouse-up is raised through Control.OnMouseUp by
				// reflection, at a point two pixels inside the node's bounds.
				typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t, new object[] { new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0) });
			});
			D.Idle();
		}

		/// <summary>Clicks an item of a tree's context menu on the node tagged tag (the popup itself runs a modal loop, so the node is selected and the item clicked).</summary>
		private static void Menu(MainForm form, string tree, string tag, string item)
		{
			D.Ui(() => D.Field<TreeView>(form, tree).SelectedNode = Node(form, tree, tag));
			MenuItem mi = D.Field<MenuItem>(form, item);
			D.Post(() => mi.PerformClick());
			D.Idle();
		}

		/// <summary>Waits until the selected blog tab has loaded its article list.</summary>
		private static void Loaded(MainForm form)
		{
			// Ready means a blog browser exists and its Status is non-empty and does not start
			// with Loading; after 200 × 50 ms the loop gives up without failing.
			for (int i = 0; i < 200 && !D.Ui(() => form.SelectedBlogBrowser != null && form.SelectedBlogBrowser.Status != "" && !form.SelectedBlogBrowser.Status.StartsWith("Loading")); i++)
				System.Threading.Thread.Sleep(50);
			D.Idle();
		}

		/// <summary>Selects the row of the article with that title in the selected blog tab.</summary>
		private static void Pick(MainForm form, string title)
		{
			D.Ui(() =>
			{
				foreach (Article a in form.SelectedBlogBrowser.Blog.Articles)
					if (a.Title == title)
						form.SelectedBlogBrowser.SelectedArticle = a;
			});
			D.Idle();
		}

		/// <summary>Presses a left-pane Add button and answers its URL dialog with url, or Cancel for null.</summary>
		private static void AddUrl(MainForm form, string tab, string button, string url)
		{
			// Selects the pane tab that holds the add button before clicking it.
			D.Ui(() => D.Field<Crownwood.Magic.Controls.TabPage>(form, tab).Selected = true);
			Button add = D.Field<Button>(form, button);
			D.Post(() => add.PerformClick());
			UrlDialog ud = D.Dialog<UrlDialog>();
			// null cancels the dialog and returns without waiting for the form to settle.
			if (url == null)
			{
				D.Press(ud, "Cancel");
				return;
			}
			D.Ui(() => D.Field<TextBox>(ud, "txtNetUrl").Text = url);
			D.Press(ud, "OK");
			D.Idle();
		}

		/// <summary>Selects the node whose Tag is tag, as a left click does.</summary>
		private static void Select(TreeView tree, string tag)
		{
			D.Ui(() =>
			{
				foreach (TreeNode node in tree.Nodes)
					if (node.Tag != null && node.Tag.ToString() == tag)
						tree.SelectedNode = node;
			});
		}

		private static string[] Urls(TreeView tree, string root)
		{
			System.Collections.Generic.List<string> urls = new System.Collections.Generic.List<string>();
			foreach (TreeNode node in tree.Nodes)
				if (node.Text.StartsWith(root))
					urls.Add(node.Text);
			urls.Sort();
			return urls.ToArray();
		}

		/// <summary>python3 -m http.server serving dir on a free 127.0.0.1 port.</summary>
		internal static Process Http(string dir, out int port)
		{
			// Listening on port 0 makes the system choose a free port, which is read and released
			// for the python server to bind.
			System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			l.Start();
			port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			ProcessStartInfo psi = new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + dir + "\"");
			psi.UseShellExecute = false;
			// Both streams are redirected and drained asynchronously, so the server's request log
			// cannot fill a pipe and stall it.
			psi.RedirectStandardOutput = psi.RedirectStandardError = true;
			Process p = Process.Start(psi);
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
			// Tries to connect up to 100 times, 100 ms apart, until the server accepts.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new System.Net.Sockets.TcpClient("127.0.0.1", port).Close();
					break;
				}
				catch (System.Net.Sockets.SocketException)
				{
					System.Threading.Thread.Sleep(100);
				}
			}
			return p;
		}

		private static ToolBarButton Button(MainForm form, string tag)
		{
			foreach (ToolBarButton b in D.Field<ToolBar>(form, "MainToolbar").Buttons)
				if (b.Tag != null && b.Tag.ToString() == tag)
					return b;
			return null;
		}

		private static TabControl Docs(MainForm form)
		{
			// DocList is private, so it is read by reflection.
			return (TabControl)typeof(MainForm).GetField("DocList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>Closes the document tabs after the first n with the tab's close button handler.</summary>
		private static void CloseTabs(MainForm form, int n)
		{
			D.Ui(() =>
			{
				while (Docs(form).TabPages.Count > n)
				{
					// The last tab is selected before the close handler is invoked, and the loop
					// repeats until only n tabs remain.
					Docs(form).SelectedTab = Docs(form).TabPages[Docs(form).TabPages.Count - 1];
					typeof(MainForm).GetMethod("DocList_ClosePressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { Docs(form), EventArgs.Empty });
				}
			});
			D.Idle();
		}

		/// <summary>Types a URL in the tab's address box and presses Enter.</summary>
		private static void Go(WebBrowser wb, string url)
		{
			D.Ui(() =>
			{
				ComboBox box = D.Field<ComboBox>(wb, "txtNavigation");
				box.Text = url;
				// Invokes the private KeyDown handler with Enter, as if typed in the box.
				typeof(WebBrowser).GetMethod("txtNavigation_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wb, new object[] { box, new KeyEventArgs(Keys.Enter) });
			});
			D.Idle();
		}

		private static string Folder()
		{
			string dir = Path.Combine(D.Dir, "web-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		private static string Page(string dir, string name, string title)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, "<html><head><title>" + title + "</title></head><body>" + title + "</body></html>");
			// Returns the file URI of the page just written.
			return new Uri(path).AbsoluteUri;
		}

		/// <summary>Puts an xdg-open on PATH that writes the URL it gets to a file; returns that file.</summary>
		private static string FakeOpener(string dir)
		{
			string bin = Path.Combine(dir, "bin");
			Directory.CreateDirectory(bin);
			string script = Path.Combine(bin, "xdg-open");
			// The script appends its first argument as one line to the opened file.
			File.WriteAllText(script, "#!/bin/sh\necho \"$1\" >> '" + Path.Combine(dir, "opened") + "'\n");
			Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
			// Putting bin first makes this xdg-open win over any other on PATH for the whole test
			// process.
			Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
			return Path.Combine(dir, "opened");
		}

		/// <summary>The URL the fake opener got, waiting a while for it.</summary>
		private static string Wait(string file)
		{
			for (int i = 0; i < 100 && !File.Exists(file); i++)
				System.Threading.Thread.Sleep(100);
			// The extra pause lets the writer finish; the file is then read, trimmed and deleted,
			// so the next Wait sees only the next URL.
			System.Threading.Thread.Sleep(100);
			string url = File.ReadAllText(file).Trim();
			File.Delete(file);
			return url;
		}
	}
}
