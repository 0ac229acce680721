/*
 * Runs the blog jobs of the PowerBlog main form end to end. Each test starts from a form with no
 * blogs loaded and works menus, toolbar buttons and dialogs through ProgramDriver. It then checks
 * the My Blogs tree, the document tabs, the selected tab's article rows and the .blog files on
 * disk. WriteBlog and PlopBlog write blog files as raw XML into a fresh folder for each test, and
 * Open waits for the tab's list to load before any row is read. Tree, tab and row contents are
 * flattened into pipe-separated strings, so one Contains or Equal check covers a whole list, and
 * most tests end with Leave so the next test starts empty.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Crownwood.Magic.Menus;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using D = PowerBlog.Tests.ProgramDriver;

namespace PowerBlog.Tests
{
	/// <summary>Blog jobs J6-J16: new, open, save, describe, configure, primary, remove, the blog tab and its editors.</summary>
	public class BlogJobTests
	{
		[Fact]
		public void J6_AddNewBlogIsNamedSavedAndShownInMyBlogsWithATab()
		{
			MainForm form = Start();
			string dir = Folder();
			// The toolbar's AddBlog button and File > Add New Blog are each cancelled first, at
			// different dialogs, and the count check shows neither cancel left a blog behind.
			Toolbar(form, "AddBlog");
			D.Press(D.Dialog<NewOrOpenBlogDialog>(), "Cancel");
			D.Click("&File", "Add New Blog");
			D.Press(D.Dialog<DescriptionDialog>(), "Cancel");
			Assert.Equal(0, D.Ui(() => form.LoadedBlogs.Count));
			Toolbar(form, "AddBlog");
			D.Press(D.Dialog<NewOrOpenBlogDialog>(), "OK");
			DescriptionDialog dd = D.Dialog<DescriptionDialog>();
			D.Ui(() => dd.Value_Name = "Test Blog");
			D.Press(dd, "OK");
			// The new blog is written to the file named in the save dialog, and the AddPlopDialog
			// that follows is cancelled before the tree, tab and file are checked.
			D.FileDialog(Path.Combine(dir, "test.blog"));
			D.Press(D.Dialog<AddPlopDialog>(), "Cancel");
			Assert.Contains("|Test Blog|", Nodes(form));
			Assert.Contains("|Test Blog|", Tabs(form));
			Assert.Contains("<name>Test Blog</name>", File.ReadAllText(Path.Combine(dir, "test.blog")));
			// A new blog has no articles, so its tab's list is empty.
			Assert.Equal("", Rows(form));
			Leave(form);
		}

		[Fact]
		public void J6_FileNewBlogFirstClosesEveryLoadedBlogAndItsTab()
		{
			MainForm form = Start();
			string dir = Folder();
			Open(WriteBlog(dir, "one.blog", "One", "A1"));
			Open(WriteBlog(dir, "two.blog", "Two", "B1"));
			// Two blogs are loaded so the check covers every loaded blog, not only the selected
			// one; both are gone even though the DescriptionDialog is then cancelled.
			D.Click("&File", "New Blog");
			D.Press(D.Dialog<DescriptionDialog>(), "Cancel");
			Assert.Equal(0, D.Ui(() => form.LoadedBlogs.Count));
			Assert.DoesNotContain("|One|", Tabs(form));
			Assert.DoesNotContain("|Two|", Tabs(form));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J7_OpenBlogShowsItInMyBlogsAndATabListingItsArticles()
		{
			MainForm form = Start();
			string dir = Folder();
			// one.blog is opened twice, and the counts of 1 below show the second open reuses its
			// node and tab instead of adding copies.
			string one = WriteBlog(dir, "one.blog", "One", "A1", "A2");
			Open(one);
			D.Click("&File", "Add Blog");
			D.FileDialog(WriteBlog(dir, "two.blog", "Two", "B1"));
			Loaded(form);
			// WriteBlog dates each article a day after the one before, and the list shows the
			// newest first, so A2 comes before A1.
			Assert.Equal("B1|", Rows(form));
			Open(one);
			Assert.Equal("A2|A1|", Rows(form));
			Assert.Equal(1, Count(Nodes(form), "|One [one.blog]|"));
			Assert.Equal(1, Count(Tabs(form), "|One|"));
			Assert.Contains("|Two [two.blog]|", Nodes(form));
			File.WriteAllText(Path.Combine(dir, "x.txt"), "text");
			D.Click("&File", "Open Blog");
			D.FileDialog(Path.Combine(dir, "x.txt"));
			// A file that is not blog XML is refused with a message whose text starts this way.
			Assert.StartsWith("File type not recognized", D.Answer("OK"));
			D.Click("&File", "Open Blog");
			// For a missing file the path is typed into the open dialog's editable file-name box
			// and its Open button clicked, so the error appears over the file dialog, which stays
			// open and is cancelled afterwards.
			Form fd = Top();
			D.Ui(() => NameBox(fd).Text = Path.Combine(dir, "missing.blog"));
			D.Post(() => ((Button)Find(fd, "Open")).PerformClick());
			// Polls up to 100 times at 50 ms, about five seconds, for a new window to cover the
			// file dialog.
			for (int i = 0; i < 100 && Top() == fd; i++)
				Thread.Sleep(50);
			Assert.NotSame(fd, Top());
			D.Press(Top(), "OK");
			D.Press(fd, "Cancel");
			// Neither failed open adds a blog; the count stays at the two opened earlier.
			Assert.Equal(2, D.Ui(() => form.LoadedBlogs.Count));
			Assert.Empty(D.Errors);
			Leave(form);
		}

		[Fact]
		public void J8_SaveBlogSaveAsAndSaveAllWriteFilesThatReopenTheSame()
		{
			MainForm form = Start();
			string dir = Folder();
			string one = WriteBlog(dir, "one.blog", "One", "A1");
			string two = WriteBlog(dir, "two.blog", "Two", "B1", "B2");
			Open(one);
			Open(two);
			// two.blog was opened last and is the selected blog, so the description change and
			// Save Blog go to two.blog.
			Describe("&Blog", "Description...", "Two", "Changed");
			D.Click("&File", "Save Blog");
			Assert.Equal("Changed", new Blog(two).Description);
			D.Click("&File", "Save Blog As...");
			// Cancelling Save Blog As must leave SourceFile on the original file.
			D.Press(Top(), "Cancel");
			Assert.Equal(two, D.Ui(() => form.SelectedBlog.SourceFile));
			D.Click("&File", "Save Blog As...");
			D.FileDialog(Path.Combine(dir, "copy.blog"));
			Blog copy = new Blog(Path.Combine(dir, "copy.blog"));
			Assert.Equal(Path.Combine(dir, "copy.blog"), D.Ui(() => form.SelectedBlog.SourceFile));
			Assert.Equal("Changed", copy.Description);
			// Articles keep the file's order: B1, written first, is Articles[0].
			Assert.Equal("B1", copy.Articles[0].Title);
			Assert.Equal(2, copy.Articles.Count);
			TreeView tree = D.Field<TreeView>(form, "BlogTree");
			// tree.Nodes[0] is One, opened first; Describe then changes One, and Save All must
			// write it even though only Two was saved before.
			Select(tree, () => tree.Nodes[0]);
			Describe("&Blog", "Description...", "One", "All");
			D.Click("&File", "Save All");
			Assert.Equal("All", new Blog(one).Description);
			Assert.Empty(D.Errors);
			Leave(form);
		}

		[Fact]
		public void J9_DescribeBlogAndRenamePlopShowInTreeAndTabAndAreSaved()
		{
			MainForm form = Start();
			string dir = Folder();
			string path = PlopBlog(dir);
			Open(path);
			TreeView tree = D.Field<TreeView>(form, "BlogTree");
			Describe("&Blog", "Description...", "Renamed", "About");
			// The new name shows in the node as "name [file]", in the tab title and in the
			// BlogTitle label.
			Assert.Contains("|Renamed [plops.blog]|", Nodes(form));
			Assert.Contains("|Renamed|", Tabs(form));
			Assert.Equal("Renamed", D.Ui(() => D.Field<Label>(form, "BlogTitle").Text));
			D.Click("&Blog", "Description...");
			D.Press(D.Dialog<DescriptionDialog>(), "Cancel");
			// PlopNode(tree, 1) is PB, the second plop of the first blog.
			Select(tree, () => PlopNode(tree, 1));
			Rename("Main", "OK");
			// A blank name with OK and a rename cancelled with "Other" must both leave the name
			// "Main", as the next assert checks.
			Rename("  ", "OK");
			Rename("Other", "Cancel");
			Assert.Equal("Main", D.Ui(() => PlopNode(tree, 1).Text));
			Describe("&Plop", "Description...", "Mainly", "Posts");
			Assert.Equal("Mainly", D.Ui(() => PlopNode(tree, 1).Text));
			D.Click("&File", "Save All");
			Blog saved = new Blog(path);
			Assert.Equal("About", saved.Description);
			// Plops[1] is still the renamed plop, so the saved file keeps the plop order.
			Assert.Equal("Mainly", saved.Plops[1].Name);
			Assert.Equal("Posts", saved.Plops[1].Description);
			Assert.Empty(D.Errors);
			Leave(form);
		}

		[Fact]
		public void J10_BlogConfigurationChangesAreKept()
		{
			MainForm form = Start();
			string dir = Folder();
			string path = PlopBlog(dir);
			Open(path);
			D.Click("&Blog", "Configuration...");
			BlogConfig bc = D.Dialog<BlogConfig>();
			Assert.Equal("Blog Configuration - Plopped", D.Ui(() => bc.Text));
			D.Ui(() =>
			{
				// Item 0 of lstPlops is PA, the first plop, whose PublishEnabled is checked false
				// after OK.
				D.Field<CheckedListBox>(bc, "lstPlops").SetItemChecked(0, false);
				D.Field<ComboBox>(bc, "cboDefaultPlop").SelectedIndex = 2;
			});
			D.Press(bc, "OK");
			Blog b = D.Ui(() => form.SelectedBlog);
			Assert.False(b.Plops[0].PublishEnabled);
			Assert.Equal("PB", b.DefaultPlop.Name);
			// Reopening the dialog shows it reads the stored default back; Cancel then leaves
			// everything as it was.
			D.Click("&Blog", "Configuration...");
			bc = D.Dialog<BlogConfig>();
			Assert.Equal("PB", D.Ui(() => D.Field<ComboBox>(bc, "cboDefaultPlop").Text));
			D.Press(bc, "Cancel");
			D.Click("&File", "Save Blog");
			Assert.Equal("PB", new Blog(path).DefaultPlop.Name);
			Assert.Empty(D.Errors);
			Leave(form);
		}

		[Fact]
		public void J11_PrimaryBlogIsBoldAndRememberedAndPrimaryPlopBecomesTheDefault()
		{
			MainForm form = Start();
			string dir = Folder();
			string path = PlopBlog(dir);
			Open(path);
			Open(WriteBlog(dir, "q.blog", "Q", "Q1"));
			TreeView tree = D.Field<TreeView>(form, "BlogTree");
			// The last top-level node is Q, opened after the plop blog.
			Select(tree, () => tree.Nodes[tree.Nodes.Count - 1]);
			D.Click("&Blog", "Primary");
			// "(b)" marks Q's node as drawn in bold.
			Assert.Contains("|Q [q.blog](b)|", Nodes(form));
			Assert.True(D.Ui(() => D.Menu("&Blog", "Primary").Checked));
			Select(tree, () => PlopNode(tree, 1));
			Assert.False(D.Ui(() => D.Menu("&Plop", "Primary").Checked));
			D.Click("&Plop", "Primary");
			// LoadedBlogs[Count - 2] is Plopped, loaded just before Q; making PB primary makes it
			// Plopped's DefaultPlop.
			Assert.Equal("PB", D.Ui(() => form.LoadedBlogs[form.LoadedBlogs.Count - 2].DefaultPlop.Name));
			Assert.True(D.Ui(() => D.Menu("&Plop", "Primary").Checked));
			// the session ends and the next one starts
			D.Click("&File", "E&xit");
			// A new Start after Exit must bring both blogs back, with Q still bold and PB still
			// Plopped's default.
			form = D.Start();
			Assert.Contains("|Plopped [plops.blog]|Q [q.blog](b)|", Nodes(form));
			Assert.Equal("PB", D.Ui(() => form.LoadedBlogs[form.LoadedBlogs.Count - 2].DefaultPlop.Name));
			Assert.Empty(D.Errors);
			Leave(form);
			// The user defaults are saved after Leave has cleared the blogs, so a later Start does
			// not get these two back.
			D.Ui(() => form.SaveUserDefaults());
		}

		[Fact]
		public void J12_RemoveTakesAChangedBlogOutAfterTheSavePrompt()
		{
			MainForm form = Start();
			string path = WriteBlog(Folder(), "one.blog", "One", "A1");
			Open(path);
			Describe("&Blog", "Description...", "One", "Changed");
			// Auto-save is off so Remove asks about saving; UserConfig is used through the type,
			// so the finally block turns it back on for later tests.
			UserConfig.AutoSaveBlogs = false;
			try
			{
				D.Click("&Blog", "Remove");
				// First Remove is cancelled at the confirm prompt; the second confirms but cancels
				// the save prompt, which keeps the blog and its tab; the third confirms and saves
				// with Yes.
				Assert.Contains("Remove this blog from your list?", D.Answer("Cancel"));
				D.Click("&Blog", "Remove");
				D.Answer("OK");
				Assert.Contains("Save blog before removing it?", D.Answer("Cancel"));
				Assert.Contains("|One|", Tabs(form));
				D.Click("&Blog", "Remove");
				D.Answer("OK");
				D.Answer("Yes");
			}
			finally
			{
				UserConfig.AutoSaveBlogs = true;
			}
			Assert.DoesNotContain("|One", Nodes(form));
			Assert.DoesNotContain("|One|", Tabs(form));
			// Answering Yes saved the changed description before the blog was removed.
			Assert.Equal("Changed", new Blog(path).Description);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J13_BlogTabListsPreviewsNavigatesMarksReadAndShowsDeletedArticles()
		{
			MainForm form = Start();
			// "-C3" is written as deleted: it is left out of the main list and shown only under
			// the blog's second child node.
			Open(WriteBlog(Folder(), "three.blog", "Three", "C1", "C2", "-C3"));
			BlogBrowser bb = D.Ui(() => form.SelectedBlogBrowser);
			AxPBGrid6.AxPBGrid grid = D.Field<AxPBGrid6.AxPBGrid>(bb, "ArticleList");
			Assert.Equal("C2|C1|", Rows(form));
			// SelectedRow counts from 1: at load row 1 is C2, and after Down and two Ups it is row
			// 1 again, so Next Article moves to C1.
			Assert.Equal(1, D.Ui(() => grid.SelectedRow));
			D.Ui(() => ((ListView)grid.Controls[0]).Items[1].Selected = true);
			D.Idle();
			// The preview pane shows the body of the row just selected.
			Assert.Contains("Body of C1", D.Ui(() => ((mshtml.HTMLDocument)D.Field<AxSHDocVw.AxWebBrowser>(bb, "ArticlePreview").Document).body.innerHTML));
			Toolbar(form, "Down");
			Assert.Equal(2, D.Ui(() => grid.SelectedRow));
			Toolbar(form, "Up");
			Toolbar(form, "Up");
			Assert.Equal(1, D.Ui(() => grid.SelectedRow));
			D.Click("&Article", "Next Article");
			Assert.Equal("C1", D.Ui(() => bb.SelectedArticle.Title));
			// The read state is only checked after this 5.5 second pause with C1 selected.
			Thread.Sleep(5500);
			D.Idle();
			Assert.True(D.Ui(() => bb.SelectedArticle.ReadState));
			TreeView tree = D.Field<TreeView>(form, "BlogTree");
			// The blog's child node 1 lists only deleted C3, child node 0 brings back the live
			// list, and the tab count shows both views share one tab.
			Select(tree, () => tree.Nodes[tree.Nodes.Count - 1].Nodes[1]);
			Assert.Equal("C3|", Rows(form));
			Select(tree, () => tree.Nodes[tree.Nodes.Count - 1].Nodes[0]);
			Assert.Equal("C2|C1|", Rows(form));
			Assert.Equal(1, Count(Tabs(form), "|Three|"));
			Assert.Empty(D.Errors);
			Leave(form);
		}

		[Fact]
		public void J13_ANewBlogTabFollowsAPreviewPaneTurnedOff()
		{
			MainForm form = Start();
			// The preview pane is turned off before the blog opens; the finally block toggles it
			// again so later tests see it as it was.
			D.Click("&View", "&Preview Pane");
			try
			{
				Open(WriteBlog(Folder(), "one.blog", "One", "A1"));
				Assert.False(D.Ui(() => form.SelectedBlogBrowser.ShowPreviewPane));
			}
			finally
			{
				D.Click("&View", "&Preview Pane");
			}
			Leave(form);
		}

		[Fact]
		public void J14_StopHaltsALoadAndRefreshListsReloadsIt()
		{
			MainForm form = Start();
			// 300 articles give the load enough rows that Stop, posted right after Refresh, lands
			// before the list is full.
			string[] titles = new string[300];
			for (int i = 0; i < titles.Length; i++)
				titles[i] = "T" + i;
			Open(WriteBlog(Folder(), "big.blog", "Big", titles));
			ToolBar bar = D.Field<ToolBar>(form, "MainToolbar");
			D.Post(() => Press(bar, "Refresh"));
			D.Post(() => Press(bar, "Stop"));
			D.Idle();
			Assert.True(D.Ui(() => ((ListView)D.Field<Control>(form.SelectedBlogBrowser, "ArticleList").Controls[0]).Items.Count) < 300);
			D.Click("&View", "Refresh Lists");
			Loaded(form);
			// Splitting "T0|...|T299|" on '|' gives 301 parts, the last one empty, so 300 rows.
			Assert.Equal(300, Rows(form).Split('|').Length - 1);
			Assert.Empty(D.Errors);
			Leave(form);
		}

		[Fact]
		public void J15_NewArticleOpensAnEditorAndIsRemovedWhenClosedUnsaved()
		{
			MainForm form = Start();
			Open(WriteBlog(Folder(), "one.blog", "One", "A1"));
			Blog b = D.Ui(() => form.SelectedBlog);
			D.Click("&File", "New Blog Article");
			ArticleEditor ae = D.Dialog<ArticleEditor>();
			string title = D.Ui(() => ae.Article.Title);
			Assert.StartsWith("Untitled", title);
			Assert.Equal("One: " + title, D.Ui(() => ae.Text));
			// The new untitled article is listed first at once and is already in b.Articles,
			// making two.
			Assert.Equal(title + "|A1|", Rows(form));
			Assert.Equal(2, b.Articles.Count);
			// Closing the editor without saving takes the article out of both the list and
			// b.Articles and leaves no editor window.
			D.Post(() => ae.Close());
			D.Idle();
			Assert.Equal("A1|", Rows(form));
			Assert.Equal(1, b.Articles.Count);
			Assert.Equal(0, D.Ui(() => App.EditorWindows.Count));
			Assert.Empty(D.Errors);
			Leave(form);
		}

		[Fact]
		public void J16_EditArticleOpensOneEditorPerArticleAndCloseOpenArticlesClosesThem()
		{
			MainForm form = Start();
			Open(WriteBlog(Folder(), "two.blog", "Two", "A1", "A2"));
			ListView list = (ListView)D.Field<Control>(D.Ui(() => form.SelectedBlogBrowser), "ArticleList").Controls[0];
			D.Ui(() => list.Items[0].Selected = true);
			D.Click("&Article", "Edit Article");
			ArticleEditor ae = D.Dialog<ArticleEditor>();
			// Items[0] is A2, the newest, so Edit Article opens A2.
			Assert.Equal("A2", D.Ui(() => ae.Article.Title));
			MenuCommand save = D.Ui(() => D.Field<MenuControl>(ae, "EditorMenu").MenuCommands["&File"].MenuCommands["&Save"]);
			D.Ui(() => save.PerformClick());
			// Editing the same article again reuses its editor, so there is still one window.
			D.Click("&Article", "Edit Article");
			Assert.Equal(1, D.Ui(() => App.EditorWindows.Count));
			D.Ui(() => list.Items[1].Selected = true);
			// The double-click is raised by invoking the protected OnDoubleClick through
			// reflection, posted and followed by D.Idle because it opens a second editor.
			D.Post(() => typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty }));
			D.Idle();
			Assert.Equal(2, D.Ui(() => App.EditorWindows.Count));
			D.Ui(() => list.Items[1].Selected = false);
			D.Ui(() => typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { new KeyEventArgs(Keys.Enter) })); // Enter with no row selected
			Assert.Equal(2, D.Ui(() => App.EditorWindows.Count));
			D.Click("&Blog", "Close Open Articles");
			Assert.Equal(0, D.Ui(() => App.EditorWindows.Count));
			Assert.Empty(D.Errors);
			Leave(form);
		}

		/// <summary>The running program with no blogs loaded.</summary>
		private static MainForm Start()
		{
			// Clears whatever was loaded at startup, so each test begins with an empty My Blogs.
			MainForm form = D.Start();
			Leave(form);
			return form;
		}

		/// <summary>Takes every blog out of My Blogs, closing their tabs, as File > New Blog does before its dialog.</summary>
		private static void Leave(MainForm form)
		{
			D.Ui(() => form.QueryClearBlogs());
			D.Idle();
		}

		private static void Open(string path)
		{
			D.Click("&File", "Open Blog");
			D.FileDialog(path);
			// Without this wait, rows read right after Open could come from a list still loading.
			Loaded(D.Form);
		}

		/// <summary>Waits until the selected blog tab has filled its article list.</summary>
		private static void Loaded(MainForm form)
		{
			// Polls up to 200 times at 50 ms, about ten seconds, until a tab is selected and not
			// Loading; it returns after that even if loading is unfinished, leaving any failure to
			// the caller's asserts.
			for (int i = 0; i < 200 && D.Ui(() => form.SelectedBlogBrowser == null || form.SelectedBlogBrowser.Loading); i++)
				Thread.Sleep(50);
			D.Idle();
		}

		private static void Describe(string menu, string item, string name, string description)
		{
			D.Click(menu, item);
			DescriptionDialog dd = D.Dialog<DescriptionDialog>();
			D.Ui(() =>
			{
				// Name and description are both set before OK, so one dialog pass changes both.
				dd.Value_Name = name;
				dd.Value_Description = description;
			});
			D.Press(dd, "OK");
		}

		private static void Rename(string name, string button)
		{
			D.Click("&Plop", "Rename...");
			InputBox ib = D.Dialog<InputBox>();
			// The InputBox closes with the given button, so Cancel tests a rename that is dropped.
			D.Ui(() => ib.Value = name);
			D.Press(ib, button);
		}

		/// <summary>Selects a tree node the way a click does: on the My Blogs list, the tree taking the focus first.</summary>
		private static void Select(TreeView tree, Func<TreeNode> node)
		{
			Crownwood.Magic.Controls.TabControl views = D.Field<Crownwood.Magic.Controls.TabControl>(D.Form, "ViewTabs");
			Crownwood.Magic.Controls.TabPage page = D.Field<Crownwood.Magic.Controls.TabPage>(D.Form, "BlogTreeTab");
			D.Ui(() =>
			{
				// The tree tab is shown, the form activated and the tree focused before the node
				// is set, as a click would do, and the assert checks the form now reports the tree
				// as its SelectedControl.
				views.SelectedTab = page;
				D.Form.Activate();
				D.Form.ActiveControl = tree;
				tree.SelectedNode = node();
			});
			D.Idle();
			Assert.Same(tree, D.Ui(() => D.Form.SelectedControl));
		}

		/// <summary>Plop number i under the Plops node of the first blog.</summary>
		private static TreeNode PlopNode(TreeView tree, int i)
		{
			// Nodes[0] is the first top-level blog, so callers must open the plop blog before any
			// other.
			return tree.Nodes[0].Nodes[2].Nodes[i];
		}

		private static void Toolbar(MainForm form, string tag)
		{
			ToolBar bar = D.Field<ToolBar>(form, "MainToolbar");
			// Posted rather than run directly, so a dialog the button opens can be handled by the
			// calls that follow.
			D.Post(() => Press(bar, tag));
			D.Idle();
		}

		private static void Press(ToolBar bar, string tag)
		{
			// Raises the protected OnButtonClick through reflection for each button whose Tag text
			// matches; an unknown tag clicks nothing.
			foreach (ToolBarButton b in bar.Buttons)
				if (b.Tag != null && b.Tag.ToString() == tag)
					typeof(ToolBar).GetMethod("OnButtonClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(b) });
		}

		/// <summary>The newest open window other than the main window (a message box over a file dialog).</summary>
		private static Form Top()
		{
			return D.Ui(() =>
			{
				Form top = null;
				// Later entries in Application.OpenForms replace earlier ones, so the last visible
				// window other than the main form is returned, or null if there is none.
				foreach (Form f in Application.OpenForms)
					if (f != D.Form && f.Visible)
						top = f;
				return top;
			});
		}

		private static Control NameBox(Control c)
		{
			// An editable combo box is taken as the file-name field; DropDownList combos are
			// skipped, and the first match in a depth-first search wins.
			if (c is ComboBox && ((ComboBox)c).DropDownStyle != ComboBoxStyle.DropDownList)
				return c;
			foreach (Control d in c.Controls)
				if (NameBox(d) != null)
					return NameBox(d);
			return null;
		}

		private static Control Find(Control c, string text)
		{
			// Buttons match on their text with "&" removed, so "Open" finds "&Open".
			if (c is Button && c.Text.Replace("&", "") == text)
				return c;
			foreach (Control d in c.Controls)
				if (Find(d, text) != null)
					return Find(d, text);
			return null;
		}

		private static int Count(string s, string part)
		{
			// Counts matches by how much removing them shortens s: "|One|Two|One|" has 13
			// characters, "Two" is left, and 10 divided by the 5 of "|One|" gives 2.
			return (s.Length - s.Replace(part, "").Length) / part.Length;
		}

		/// <summary>Top-level node texts as "|A|B(b)|", (b) marking a bold node.</summary>
		private static string Nodes(MainForm form)
		{
			TreeView tree = D.Field<TreeView>(form, "BlogTree");
			return D.Ui(() =>
			{
				string s = "|";
				foreach (TreeNode n in tree.Nodes)
					s += n.Text + (n.NodeFont != null && n.NodeFont.Bold ? "(b)" : "") + "|";
				return s;
			});
		}

		private static string Tabs(MainForm form)
		{
			Crownwood.Magic.Controls.TabControl tabs = D.Field<Crownwood.Magic.Controls.TabControl>(form, "DocList");
			return D.Ui(() =>
			{
				string s = "|";
				foreach (Crownwood.Magic.Controls.TabPage p in tabs.TabPages)
					s += p.Title + "|";
				return s;
			});
		}

		/// <summary>The titles listed in the selected blog tab, as "A|B|".</summary>
		private static string Rows(MainForm form)
		{
			return D.Ui(() =>
			{
				string s = "";
				foreach (ListViewItem i in ((ListView)D.Field<Control>(form.SelectedBlogBrowser, "ArticleList").Controls[0]).Items)
					s += i.SubItems[4].Text + "|";
				return s;
			});
		}

		private static string Folder()
		{
			// Eight hex digits of a new GUID name the folder under D.Dir, so each test's files
			// stay apart.
			string dir = Path.Combine(D.Dir, "blogs-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>Writes a .blog file, newest article last; a title starting with "-" is a deleted article.</summary>
		private static string WriteBlog(string dir, string file, string name, params string[] titles)
		{
			// Each blog gets a new GUID id, and articles get ids ART0, ART1 and so on in the order
			// given.
			string xml = "<blog id=\"BLOG" + Guid.NewGuid().ToString("N") + "\" publishEnabled=\"True\"><name>" + name + "</name>";
			for (int i = 0; i < titles.Length; i++)
				xml += "<article id=\"ART" + i + "\"" + (titles[i].StartsWith("-") ? " deleted=\"True\"" : "") + "><title>" + titles[i].TrimStart('-')
					+ "</title><author>Ann</author><createdate>2003-10-" + (i % 28 + 1).ToString("00") + "T10:" + (i % 60).ToString("00")
					+ ":00</createdate><body>Body of " + titles[i].TrimStart('-') + "</body></article>";
			string path = Path.Combine(dir, file);
			File.WriteAllText(path, xml + "</blog>");
			return path;
		}

		/// <summary>Writes plops.blog, "Plopped", with one article and the weblog plops PA and PB.</summary>
		private static string PlopBlog(string dir)
		{
			string path = WriteBlog(dir, "plops.blog", "Plopped", "A1");
			string plops = "<plop type=\"BloggerXmlRpc\" plopId=\"PLOP0\" publishEnabled=\"True\"><name>PA</name></plop><plop type=\"BloggerXmlRpc\" plopId=\"PLOP1\" publishEnabled=\"True\"><name>PB</name></plop>";
			// The two plop elements are spliced in just before the closing blog tag, after the
			// article.
			File.WriteAllText(path, File.ReadAllText(path).Replace("</blog>", plops + "</blog>"));
			return path;
		}
	}
}
