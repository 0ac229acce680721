/*
 * Each test builds its blogs as files in a fresh folder, opens them in the running main window and
 * works the program as a user would. Clicks that may open a window are posted and not awaited,
 * because a modal window blocks the call that shows it; Modal, Reply and FileDialog then find that
 * window and answer it. Controls are read and set through P.Ui, and private controls are reached
 * by field name through Get. Dispose closes windows and tabs and unloads this test's blogs so the
 * shared program is left as found, and each test asserts that P.Errors is empty after its steps.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using P = PowerBlog.Tests.ProgramDriver;

namespace PowerBlog.Tests
{
	/// <summary>
	/// Article jobs: the article editor (body, formatting, inserts, header, save, delete), find and replace,
	/// import, RSS export and article copies, driven through the running program.
	/// </summary>
	public class ArticleJobTests : IDisposable
	{
		private MainForm form = P.Start();
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own GUID-named folder;
		/// Dispose unloads only blogs whose file lies under this folder.
		/// </summary>
		private string dir = Path.Combine(P.Dir, "articles-" + Guid.NewGuid().ToString("N"));

		/// <summary>A blog file with articles (title, body pairs), opened in a blog tab.</summary>
		private Blog OpenNewBlog(params string[] titleBody)
		{
			Directory.CreateDirectory(dir);
			Blog b = new Blog();
			b.Name = "Blog " + Guid.NewGuid().ToString("N").Substring(0, 4);
			// Arguments come in title, body pairs: ("One", "1", "Two", "2") makes two articles,
			// and no arguments give an empty blog. An odd count throws at titleBody[i + 1].
			for (int i = 0; i < titleBody.Length; i += 2)
			{
				Article a = b.CreateArticle();
				a.Title = titleBody[i];
				a.Body = titleBody[i + 1];
			}
			// The blog is saved into the test folder before it is opened, so it has a SourceFile
			// that Dispose can match and that tests can reload from disk.
			string path = Path.Combine(dir, b.Name + ".blog");
			b.SaveAs(path);
			Blog blog = P.Ui(() => form.OpenBlog(path));
			P.Idle();
			return blog;
		}

		/// <summary>Leaves the program as found, also after a failed test: no editor, dialog or blog tab open.</summary>
		public void Dispose()
		{
			P.Ui(() =>
			{
				// OpenForms is copied first because closing a form removes it from that
				// collection, which would break the enumeration.
				foreach (Form o in new System.Collections.ArrayList(Application.OpenForms))
				{
					// Clearing Dirty first keeps the editor's save prompt from holding up the
					// close.
					if (o is ArticleEditor)
						((ArticleEditor)o).Dirty = false;
					// The main window and the splash screen stay open; every other visible window
					// is closed.
					if (o != P.Form && o.Visible && !(o is SplashScreen))
						o.Close();
				}
			});
			CloseTabs();
			P.Ui(() =>
			{
				// Counts down so that removing a blog never shifts one that has not been visited
				// yet.
				for (int i = form.LoadedBlogs.Count - 1; i >= 0; i--)
					if (form.LoadedBlogs[i].SourceFile.StartsWith(dir))
						form.LoadedBlogs.Remove(form.LoadedBlogs[i]);
				Get<BlogTreeView>(form, "BlogTree").UpdateTree();
			});
		}

		private void CloseTabs()
		{
			P.Ui(() =>
			{
				// Counts down for the same reason; only tabs that hold a BlogBrowser are closed.
				for (int i = form.DocList.TabPages.Count - 1; i >= 0; i--)
					if (form.DocList.TabPages[i].Control is BlogBrowser)
						form.CloseDocListPage(form.DocList.TabPages[i]);
			});
			P.Idle();
		}

		private ArticleEditor OpenEditor(Article art)
		{
			P.Ui(() => form.OpenArticle(art));
			P.Idle();
			return P.Ui(() =>
			{
				// Picks the visible editor of exactly this article, or null if OpenArticle showed
				// none.
				foreach (Form o in Application.OpenForms)
					if (o is ArticleEditor && o.Visible && ((ArticleEditor)o).Article == art)
						return (ArticleEditor)o;
				return null;
			});
		}

		/// <summary>Closes an editor, answering No to a save prompt.</summary>
		private static void CloseEditor(ArticleEditor ae)
		{
			// The close is posted because a save prompt would block a waiting call; if the editor
			// is still visible afterwards, that prompt is up and gets No.
			P.Post(() => ae.Close());
			P.Idle();
			if (P.Ui(() => ae.Visible))
				Reply("No", ae);
		}

		private static T Get<T>(object owner, string name)
		{
			return P.Field<T>(owner, name);
		}

		/// <summary>Clicks a toolbar button by its tag, without waiting (it may open a dialog).</summary>
		private static void Tool(Form f, string bar, string tag)
		{
			ToolBar tb = Get<ToolBar>(f, bar);
			P.Post(() =>
			{
				// ToolBarButton has no PerformClick, so ToolBar's protected OnButtonClick is
				// invoked by reflection, which raises ButtonClick as a real click would. Every
				// button whose Tag text matches is clicked.
				foreach (ToolBarButton b in tb.Buttons)
					if (b.Tag != null && b.Tag.ToString() == tag)
						typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tb, new object[] { new ToolBarButtonClickEventArgs(b) });
			});
			P.Idle();
		}

		private static void EditorMenu(ArticleEditor ae, string top, string item)
		{
			Crownwood.Magic.Menus.MenuControl m = Get<Crownwood.Magic.Menus.MenuControl>(ae, "EditorMenu");
			// Commands are looked up by their exact text, & marks included, as in "&Edit". A text
			// that matches nothing gives null, and the click then fails inside the posted call.
			P.Post(() => m.MenuCommands[top].MenuCommands[item].PerformClick());
			P.Idle();
		}

		/// <summary>Presses a button without waiting for what it opens.</summary>
		private static void PressLater(Form f, string text)
		{
			P.Post(() =>
			{
				foreach (Control c in All(f))
					if (c is ButtonBase && c.Text.Replace("&", "") == text)
						((Button)c).PerformClick();
			});
			P.Idle();
		}

		private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			// Walks the whole control tree depth first, yielding each control before its children.
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in All(c))
					yield return d;
			}
		}

		/// <summary>The newest open window other than the main window and these.</summary>
		private static Form Modal(params Form[] not)
		{
			// Polls up to 200 times at 50 ms intervals, about 10 seconds in all, because the
			// window only appears once the posted action has run.
			for (int t = 0; t < 200; t++)
			{
				Form f = P.Ui(() =>
				{
					Form r = null;
					// The last match in OpenForms order wins, so the most recently opened window
					// is the one taken.
					foreach (Form o in Application.OpenForms)
						if (o.Visible && o != P.Form && Array.IndexOf(not, o) < 0)
							r = o;
					return r;
				});
				if (f != null)
					return f;
				System.Threading.Thread.Sleep(50);
			}
			throw new TimeoutException("No dialog");
		}

		private static bool NoModal(params Form[] not)
		{
			return P.Ui(() =>
			{
				foreach (Form o in Application.OpenForms)
					if (o.Visible && o != P.Form && Array.IndexOf(not, o) < 0)
						return false;
				return true;
			});
		}

		/// <summary>Presses a button of the box over these windows; returns the box's caption.</summary>
		private static string Reply(string button, params Form[] over)
		{
			Form box = Modal(over);
			// The caption is read before the press, while the box is still open.
			string caption = P.Ui(() => box.Text);
			P.Press(box, button);
			return caption;
		}

		/// <summary>Answers a file dialog with a path after choosing the file type at a 1-based filter index.</summary>
		private static void FileDialog(string path, int filter, params Form[] over)
		{
			Form box = Modal(over);
			string button = P.Ui(() =>
			{
				string b = "Open";
				foreach (Control c in All(box))
				{
					ComboBox cb = c as ComboBox;
					// A drop-down-list combo with at least filter items is taken as the file type
					// box and gets index filter − 1, so filter 2 gives index 1. Any other combo,
					// including a list with fewer items, gets the path. A button labelled Save
					// means a save dialog, so Save is pressed instead of Open.
					if (cb != null && cb.DropDownStyle == ComboBoxStyle.DropDownList && cb.Items.Count >= filter)
						cb.SelectedIndex = filter - 1;
					else if (cb != null)
						cb.Text = path;
					else if (c is Button && c.Text == "Save")
						b = "Save";
				}
				return b;
			});
			P.Press(box, button);
		}

		private static string Html(ArticleEditor ae)
		{
			return P.Ui(() => Get<Galvirel.DHTMLTextBox.DHTMLTextBox>(ae, "Editor").Html);
		}

		private static RichTextBox View(ArticleEditor ae)
		{
			// In design mode the offsets given to Select count characters of this view's text, not
			// of the HTML.
			return Get<RichTextBox>(Get<Control>(ae, "Editor"), "rtbView");
		}

		/// <summary>Selects [a, a + n) of the shown body, or of the HTML box in HTML mode.</summary>
		private static void Select(ArticleEditor ae, int a, int n)
		{
			// In HTML mode (TextMode) the offsets count characters of the raw HTML in txtEditor
			// instead.
			TextBoxBase box = ae.TextMode ? (TextBoxBase)Get<TextBox>(ae, "txtEditor") : View(ae);
			P.Ui(() => { box.Focus(); box.Select(a, n); });
			P.Idle();
		}

		private static void Type(ArticleEditor ae, string text)
		{
			TextBoxBase box = ae.TextMode ? (TextBoxBase)Get<TextBox>(ae, "txtEditor") : View(ae);
			P.Ui(() => box.SelectedText = text);
			P.Idle();
		}

		private static void Mode(ArticleEditor ae, int index)
		{
			TabControl modes = Get<TabControl>(ae, "EditorModeTabs");
			// Index 0 is the design view and index 1 the HTML text, as the tests show by reading
			// txtEditor after Mode(ae, 1).
			P.Ui(() => modes.SelectedIndex = index);
			P.Idle();
		}

		private int Rows(BlogBrowser bb)
		{
			// The row count of the article grid in the blog tab, which is the number of articles
			// the list shows.
			return P.Ui(() => Get<AxPBGrid6.AxPBGrid>(bb, "ArticleList").Rows);
		}

		private string Selected()
		{
			return P.Ui(() => form.SelectedArticle == null ? null : form.SelectedArticle.Title);
		}

		[Fact]
		public void J17EditingTheBodyMarksItDirtyAndSurvivesModesAndClipboard()
		{
			Blog blog = OpenNewBlog("One", "<p>Hello <b>world</b></p>");
			ArticleEditor ae = OpenEditor(blog.Articles[0]);
			// Offset 5 falls just after "Hello" in the shown "Hello world", so typing " there"
			// gives "Hello there world", and the bold still wraps only world.
			Select(ae, 5, 0);
			Type(ae, " there");
			// A trailing * in the editor caption marks unsaved changes.
			Assert.EndsWith("*", P.Ui(() => ae.Text));
			Assert.Equal("<p>Hello there <b>world</b></p>", Html(ae));
			// Cutting the first 6 characters, "Hello ", leaves "there world". Pasting at 5, after
			// "there", gives "thereHello  world" with two spaces, as the next assert expects.
			Select(ae, 0, 6);
			EditorMenu(ae, "&Edit", "Cu&t");
			Select(ae, 5, 0);
			EditorMenu(ae, "&Edit", "&Paste");
			Assert.Equal("<p>thereHello  <b>world</b></p>", Html(ae));
			// Undo followed by Redo must leave the pasted text in place.
			EditorMenu(ae, "&Edit", "&Undo");
			EditorMenu(ae, "&Edit", "&Redo");
			Assert.Equal("<p>thereHello  <b>world</b></p>", Html(ae));
			Mode(ae, 1);
			TextBox txt = Get<TextBox>(ae, "txtEditor");
			Assert.Equal("<p>thereHello  <b>world</b></p>", P.Ui(() => txt.Text));
			Select(ae, P.Ui(() => txt.Text.Length), 0);
			Type(ae, "<i>x</i>");
			// With only an image on the clipboard, Paste in HTML mode leaves the typed text alone,
			// which the EndsWith check confirms.
			P.Ui(() => Clipboard.SetImage(new System.Drawing.Bitmap(1, 1)));
			Crownwood.Magic.Menus.MenuControl menu = Get<Crownwood.Magic.Menus.MenuControl>(ae, "EditorMenu");
			P.Ui(() => menu.MenuCommands["&Edit"].MenuCommands["&Paste"].PerformClick());
			Mode(ae, 0);
			Assert.EndsWith("<i>x</i>", Html(ae));
			Crownwood.Magic.Controls.TabControl tabs = Get<Crownwood.Magic.Controls.TabControl>(ae, "EditorTabs");
			// Showing the second EditorTabs page turns off Cut and Paste on the toolbar.
			P.Ui(() => tabs.SelectedIndex = 1);
			Assert.False(P.Ui(() => Get<ToolBarButton>(ae, "tbbCut").Enabled || Get<ToolBarButton>(ae, "tbbPaste").Enabled));
			CloseEditor(ae);
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J18FormattingChangesTheHtml()
		{
			Blog blog = OpenNewBlog("One", "Hello world");
			ArticleEditor ae = OpenEditor(blog.Articles[0]);
			Select(ae, 0, 5);
			Tool(ae, "EditToolbar", "Bold");
			// The Bold button stays pushed while the bold text is still selected.
			Assert.True(P.Ui(() => Get<ToolBarButton>(ae, "tbbBold").Pushed));
			Tool(ae, "EditToolbar", "Italic");
			Tool(ae, "EditToolbar", "Underline");
			// The three styles nest in click order: STRONG is outermost, then EM, then U.
			Assert.Equal("<STRONG><EM><U>Hello</U></EM></STRONG> world", Html(ae));
			Tool(ae, "EditToolbar", "AlignCenter");
			Tool(ae, "EditToolbar", "BulletedList");
			Tool(ae, "EditToolbar", "Indent");
			// Center, list and indent wrap the block in the same way, the first one applied
			// outermost.
			Assert.StartsWith("<DIV align=\"center\"><UL><LI><BLOCKQUOTE><STRONG>", Html(ae));
			Tool(ae, "EditToolbar", "Outdent");
			Tool(ae, "EditToolbar", "BulletedList");
			Tool(ae, "EditToolbar", "AlignLeft");
			// Outdent and a second BulletedList remove the indent and the list, and AlignLeft
			// replaces the centering, so the HTML begins with a left DIV.
			Assert.Matches("^<DIV align=\"left\"><STRONG>", Html(ae));
			Mode(ae, 1);
			// The whole HTML is replaced with plain "Hello world", so the color and font steps
			// start from unformatted text.
			Select(ae, 0, P.Ui(() => Get<TextBox>(ae, "txtEditor").Text.Length));
			Type(ae, "Hello world");
			Mode(ae, 0);

			// Offset 6 with length 5 selects "world".
			Select(ae, 6, 5);
			Tool(ae, "EditToolbar", "FontColor");
			// Cancel in the color box leaves the HTML unchanged; OK wraps the word in a FONT with
			// color #000000.
			Reply("Cancel", ae);
			Assert.Equal("Hello world", Html(ae));
			Tool(ae, "EditToolbar", "FontColor");
			Reply("OK", ae);
			Assert.Equal("Hello <FONT color=\"#000000\">world</FONT>", Html(ae));
			ComboBox font = Get<ComboBox>(ae, "cboFont"), size = Get<ComboBox>(ae, "cboFontSize");
			Select(ae, 0, 5);
			// Index 0 is "[Default Font]" (asserted below), so index 1 is the first named font,
			// and its list text becomes the face.
			P.Ui(() => font.SelectedIndex = 1);
			Assert.StartsWith("<FONT face=\"" + P.Ui(() => font.Items[1]) + "\">Hello</FONT>", Html(ae));
			Select(ae, 0, 5);
			// Choosing the default entry takes the face wrapper off again; the assert after the
			// size change shows no face attribute.
			P.Ui(() => font.SelectedIndex = 0);
			Assert.Equal("[Default Font]", P.Ui(() => font.Text));
			Select(ae, 0, 5);
			// Size index 4 comes out as size="5" in the HTML.
			P.Ui(() => size.SelectedIndex = 4);
			Assert.Equal("<FONT size=\"5\">Hello</FONT> <FONT color=\"#000000\">world</FONT>", Html(ae));

			Mode(ae, 1);
			// In HTML mode the alignment button and the font box are turned off.
			Assert.False(P.Ui(() => Get<ToolBarButton>(ae, "tbbAlignCenter").Enabled || font.Enabled));
			Select(ae, 0, 0);
			// Bold with an empty selection at the start of the HTML text inserts an empty STRONG
			// pair there.
			Tool(ae, "EditToolbar", "Bold");
			Assert.StartsWith("<STRONG></STRONG><FONT size", P.Ui(() => Get<TextBox>(ae, "txtEditor").Text));
			CloseEditor(ae);
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J19InsertsTableLinkImageAndPlayingTrack()
		{
			Blog blog = OpenNewBlog("One", "Hello world");
			ArticleEditor ae = OpenEditor(blog.Articles[0]);
			Select(ae, 5, 0);
			Tool(ae, "EditToolbar", "Table");
			Galvirel.Controls.TablePicker tp = P.Dialog<Galvirel.Controls.TablePicker>();
			// The release point is x = 3 + 18·2 + 5 = 44 and y = 3 + 18 + 5 = 26. Taking 3 as the
			// offset and 18 as the cell step, this is 5 pixels into the third column and the
			// second row, which the asserts check as 2 rows of 3 cells.
			P.Ui(() => typeof(Form).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tp, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 3 + 18 * 2 + 5, 3 + 18 + 5, 0) }));
			P.Idle();
			string html = Html(ae);
			// Splitting on a tag and subtracting one counts how often it occurs: two <tr> tags and
			// six 33% cells make a 2 × 3 table.
			Assert.Equal(2, html.Split(new string[] { "<tr>" }, StringSplitOptions.None).Length - 1);
			Assert.Equal(6, html.Split(new string[] { "<td width=\"33%\">" }, StringSplitOptions.None).Length - 1);
			Tool(ae, "EditToolbar", "Table");
			tp = P.Dialog<Galvirel.Controls.TablePicker>();
			// Escape closes the picker without inserting anything, so the HTML matches the copy
			// taken before.
			P.Ui(() => typeof(Form).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tp, new object[] { new KeyEventArgs(Keys.Escape) }));
			P.Idle();
			Assert.Equal(html, Html(ae));

			Select(ae, 0, 5);
			Tool(ae, "EditToolbar", "Hyperlink");
			UrlDialog ud = P.Dialog<UrlDialog>();
			P.Ui(() => Get<TextBox>(ud, "txtNetUrl").Text = "http://127.0.0.1/x");
			P.Press(ud, "OK");
			Assert.StartsWith("<A href=\"http://127.0.0.1/x\">Hello</A>", Html(ae));
			Select(ae, 0, 0);
			Tool(ae, "EditToolbar", "Image");
			ud = P.Dialog<UrlDialog>();
			Assert.Equal("Select Image Source", P.Ui(() => ud.Text));
			P.Press(ud, "Cancel");
			Tool(ae, "EditToolbar", "Image");
			ud = P.Dialog<UrlDialog>();
			P.Ui(() => Get<TextBox>(ud, "txtNetUrl").Text = "http://127.0.0.1/i.png");
			P.Press(ud, "OK");
			// The image is inserted at offset 0, inside the existing link, so it sits just before
			// Hello and the closing </A>.
			Assert.Contains("<IMG src=\"http://127.0.0.1/i.png\">Hello</A>", Html(ae));
			Tool(ae, "EditToolbar", "WMP");
			// WMP opens no dialog; it inserts the "Currently playing" text with a WMPTitle link.
			Assert.Contains("[Currently playing: <a class=\"WMPTitle\"", Html(ae));

			Mode(ae, 1);
			string text = P.Ui(() => Get<TextBox>(ae, "txtEditor").Text);
			Select(ae, 0, 0);
			Tool(ae, "EditToolbar", "Hyperlink");
			ud = P.Dialog<UrlDialog>();
			// Closing the URL dialog by its window, not by Cancel, must also leave the HTML text
			// unchanged.
			P.Ui(() => ud.Close());
			P.Idle();
			Assert.Equal(text, P.Ui(() => Get<TextBox>(ae, "txtEditor").Text));
			CloseEditor(ae);
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J20J21HeaderFieldsAreSavedAndClosingAsks()
		{
			Blog blog = OpenNewBlog("One", "<p>Hello</p>", "Two", "x");
			// A category set on the other article shows up as the first item of this editor's
			// category list.
			P.Ui(() => blog.Articles[1].Category = "News");
			ArticleEditor ae = OpenEditor(blog.Articles[0]);
			Assert.Equal("News", P.Ui(() => Get<ComboBox>(ae, "cboCategory").Items[0]));
			P.Ui(() =>
			{
				Get<TextBox>(ae, "txtTitle").Text = "One edited";
				Get<ComboBox>(ae, "cboCategory").Text = "News";
				Get<ComboBox>(ae, "cboSignificance").SelectedItem = "High";
				Get<TextBox>(ae, "txtUrl").Text = "http://127.0.0.1/one.html";
				Get<ComboBox>(ae, "cboLanguage").SelectedItem = "fr";
				Get<CheckBox>(ae, "chkUseSummary").Checked = true;
				Get<DateTimePicker>(ae, "dtCreateDate").Value = new DateTime(2004, 1, 12, 10, 0, 0);
			});
			// The copy button is pressed while the second EditorTabs page is shown, because
			// PerformClick ignores a button that cannot be selected. The copied summary is the
			// body without its <p> tags.
			P.Ui(() => Get<Crownwood.Magic.Controls.TabControl>(ae, "EditorTabs").SelectedIndex = 1);
			PressLater(ae, "Copy Text From Article");
			P.Ui(() => Get<Crownwood.Magic.Controls.TabControl>(ae, "EditorTabs").SelectedIndex = 0);
			Assert.Equal("Hello", P.Ui(() => Get<TextBox>(ae, "txtSummary").Text));
			Label lbl = Get<Label>(ae, "lblAuthor");
			// The mouse entering the author label is raised through the protected OnMouseEnter by
			// reflection, and it makes cmdAuthor visible.
			P.Ui(() => typeof(Control).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lbl, new object[] { EventArgs.Empty }));
			Button cmdAuthor = Get<Button>(ae, "cmdAuthor");
			Assert.True(P.Ui(() => cmdAuthor.Visible));
			PressLater(ae, "Author:");
			DescriptionDialog dd = P.Dialog<DescriptionDialog>();
			P.Ui(() => Get<TextBox>(dd, "txtAuthorEmail").Text = "ann@127.0.0.1");
			// Cancel in the description dialog leaves AuthorEmail empty.
			P.Press(dd, "Cancel");
			Assert.Equal("", P.Ui(() => ae.AuthorEmail));
			P.Ui(() => Get<TextBox>(ae, "txtAuthor").Text = "Ann");
			// cmdAuthor is shown again before the second press, since PerformClick needs a visible
			// button.
			P.Ui(() => cmdAuthor.Show());
			PressLater(ae, "Author:");
			dd = P.Dialog<DescriptionDialog>();
			P.Ui(() => { Get<TextBox>(dd, "txtAuthor").Text = "Ann"; Get<TextBox>(dd, "txtAuthorEmail").Text = "ann@127.0.0.1"; });
			P.Press(dd, "OK");
			// Once an email is set, the author box is drawn underlined.
			Assert.True(P.Ui(() => Get<TextBox>(ae, "txtAuthor").Font.Underline));
			P.Ui(() => Get<TextBox>(ae, "txtAuthor").Text = "Ann B");
			Tool(ae, "MainToolbar", "Save");
			Assert.False(P.Ui(() => ae.Text.EndsWith("*")));
			// Loading a new Blog from SourceFile checks what Save wrote to disk, not the objects
			// in memory; the author edit made after the dialog is saved too.
			Article a = new Blog(blog.SourceFile).Articles[0];
			// The date is cut to its first 16 characters, "Mon, 12 Jan 2004", which leaves out the
			// time.
			Assert.Equal("One edited|News|High|Ann B|ann@127.0.0.1|http://127.0.0.1/one.html|fr|True|Hello|Mon, 12 Jan 2004",
				a.Title + "|" + a.Category + "|" + a.Significance + "|" + a.Author + "|" + a.AuthorEmail + "|" + a.Url + "|" + a.Language + "|" + a.UseSummaryDescription + "|" + a.Description + "|" + a.CreateDate.Substring(0, 16));

			Type(ae, "x");
			// The posted close asks "Save changes?". Cancel keeps the editor open; No closes it
			// and drops the typed x, so the stored body is still <p>Hello</p>.
			P.Post(() => ae.Close());
			Assert.Equal("Save changes?", Reply("Cancel", ae));
			Assert.True(P.Ui(() => ae.Visible));
			P.Post(() => ae.Close());
			Reply("No", ae);
			Assert.False(P.Ui(() => ae.Visible));
			Assert.Equal("<p>Hello</p>", blog.Articles[0].Body);
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J21AFailedSaveKeepsTheStarAndTheWindow()
		{
			// This blog is never saved, so it has no file; Save then opens a box whose Cancel
			// makes the save fail.
			Blog blog = new Blog();
			blog.Name = "Unsaved " + Guid.NewGuid().ToString("N").Substring(0, 4);
			Article art = blog.CreateArticle();
			art.Title = "One";
			P.Ui(() => form.OpenBlog(blog));
			ArticleEditor ae = OpenEditor(art);
			Type(ae, "x");
			Tool(ae, "MainToolbar", "Save");
			Reply("Cancel", ae);
			Assert.EndsWith("*", P.Ui(() => ae.Text));
			P.Post(() => ae.Close());
			// Yes at the close prompt tries the same save; cancelling it keeps the editor open.
			Reply("Yes", ae);
			Reply("Cancel", ae);
			Assert.True(P.Ui(() => ae.Visible));
			CloseEditor(ae);
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J22DeleteMarksDeletedThenRemovesForGood()
		{
			Blog blog = OpenNewBlog("One", "1", "Two", "2");
			BlogBrowser bb = P.Ui(() => form.SelectedBlogBrowser);
			Article one = blog.Articles[0];
			P.Ui(() => form.SelectedArticle = one);
			// The first delete asks in a box captioned Delete; OK only marks the article Deleted
			// and takes it off the list.
			P.Click("&Article", "Delete Article");
			Assert.Equal("Delete", Reply("Cancel"));
			Assert.False(one.Deleted);
			P.Click("&Article", "Delete Article");
			Reply("OK");
			Assert.True(one.Deleted);
			Assert.Equal(1, Rows(bb));
			P.Ui(() =>
			{
				BlogTreeView tree = Get<BlogTreeView>(form, "BlogTree");
				// Selects this blog's deleted-articles node, after which the list shows the one
				// deleted article.
				foreach (TreeNode n in tree.Nodes)
					foreach (TreeNode c in n.Nodes)
						if (tree.IsDeletedArticlesNode(c) && tree.BlogFromNode(c) == blog)
							tree.SelectedNode = c;
			});
			P.Idle();
			Assert.Equal(1, Rows(bb));
			P.Ui(() => form.SelectedArticle = one);
			// Deleting an article that is already marked removes it from the blog for good, which
			// leaves the deleted list empty.
			P.Click("&Article", "Delete Article");
			Reply("OK");
			Assert.Equal(1, blog.Articles.Count);
			Assert.Equal(0, Rows(bb));

			ArticleEditor ae = OpenEditor(blog.Articles[0]);
			// From the editor, Cancel leaves no box open; OK closes the editor and marks the
			// article Deleted.
			Tool(ae, "MainToolbar", "Delete");
			Reply("Cancel", ae);
			Assert.True(NoModal(ae));
			Tool(ae, "MainToolbar", "Delete");
			Reply("OK", ae);
			Assert.False(P.Ui(() => ae.Visible));
			Assert.True(blog.Articles[0].Deleted);
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J22RemovesPublishedArticlesFromTheWeb()
		{
			int port;
			// The server script gets the same login and password that the publishing settings use
			// below, and the port it listens on comes back through port. The finally block kills
			// it even when an assert fails.
			System.Diagnostics.Process server = P.StartScript("blogserver.py", "user secret", out port);
			try
			{
				Blog blog = OpenNewBlog("One", "1", "Two", "2");
				Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop plop = blog.CreatePlop("BloggerXmlRpc");
				plop.Url = "http://127.0.0.1:" + port + "/";
				plop.LoginId = "user";
				plop.Password.DecodedValue = "secret";
				// Publishing NEW puts both titles on the server's page, which the test checks by
				// downloading it.
				blog.Publish(Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.NEW);
				System.Net.WebClient web = new System.Net.WebClient();
				Assert.Contains(">Two<", web.DownloadString(plop.Url));
				P.Ui(() => form.SelectedArticle = blog.Articles[1]);
				P.Click("&Article", "Delete Article");
				Reply("OK");
				// For a published article a second box asks "Remove from web?"; Cancel there calls
				// off the whole delete.
				Assert.Equal("Remove from web?", Reply("Cancel"));
				Assert.False(blog.Articles[1].Deleted);
				P.Click("&Article", "Delete Article");
				Reply("OK");
				Reply("Yes");
				Assert.DoesNotContain(">Two<", web.DownloadString(plop.Url));
				Assert.True(blog.Articles[1].Deleted);
				CloseTabs();
				ArticleEditor ae = OpenEditor(blog.Articles[0]);
				Tool(ae, "MainToolbar", "Delete");
				Reply("OK", ae);
				Reply("Yes", ae);
				// Deleting from the editor asks the same two boxes and then "Save changes?", which
				// is answered No.
				Assert.Equal("Save changes?", Reply("No", ae));
				Assert.False(P.Ui(() => ae.Visible));
				Assert.DoesNotContain(">One<", web.DownloadString(plop.Url));
				Assert.True(blog.Articles[0].Deleted);
				Assert.Empty(P.Errors);
			}
			finally
			{
				server.Kill();
			}
		}

		[Fact]
		public void J23FindFiltersTheList()
		{
			OpenNewBlog("One apple", "a", "Two", "an apple", "Three", "pear");
			BlogBrowser bb = P.Ui(() => form.SelectedBlogBrowser);
			Form f = P.Ui(() => bb.FindForm());
			P.Click("&Edit", "&Find...");
			// The simple search matches titles and bodies: "One apple" by its title and "Two" by
			// its body, so 2 rows.
			P.Ui(() => Get<TextBox>(bb, "txtSimpleFind").Text = "apple");
			P.Press(f, "Search");
			Assert.Equal(2, Rows(bb));
			// A search text that matches nothing leaves the list empty.
			P.Ui(() => Get<TextBox>(bb, "txtSimpleFind").Text = "not a date");
			P.Press(f, "Search");
			Assert.Equal(0, Rows(bb));
			P.Press(f, "Advanced >>");
			P.Ui(() => { Get<CheckBox>(bb, "chkTitleFilter").Checked = true; Get<TextBox>(bb, "txtTitleFilter").Text = "Two"; });
			P.Press(f, "Perform Advanced Search");
			Assert.Equal(1, Rows(bb));
			// Closing the find panel brings back all three articles.
			P.Ui(() => Get<Button>(bb, "cmdFindClose").PerformClick());
			Assert.Equal(3, Rows(bb));
			P.Click("&Edit", "&Find...");
			// When reopened, the panel is 32 pixels high and the simple search box is enabled.
			Assert.Equal(32, P.Ui(() => Get<Panel>(bb, "FindPanel").Height));
			Assert.True(P.Ui(() => Get<TextBox>(bb, "txtSimpleFind").Enabled));
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J24ReplaceFindsAndReplacesInTitlesAndBodies()
		{
			Blog other = OpenNewBlog("D", "colour elsewhere");
			// other is opened first; Replace works on blog, as other's body is still unchanged
			// after Replace All.
			Blog blog = OpenNewBlog("A", "red colour", "B", "none", "colour title", "x", "C", "more colour");
			P.Click("&Edit", "&Replace...");
			ReplaceDialog rd = P.Dialog<ReplaceDialog>();
			P.Ui(() => { Get<ComboBox>(rd, "cboFind").Text = "colour"; Get<ComboBox>(rd, "cboReplace").Text = "color"; });
			// Find Next walks the articles in order and matches titles or bodies: first A by its
			// body, then "colour title" by its title, skipping B.
			PressLater(rd, "Find Next");
			Assert.Equal("A", Selected());
			PressLater(rd, "Find Next");
			Assert.Equal("colour title", Selected());
			// Replace changes the current match and moves on: the title becomes "color title",
			// then C's body changes, and the search wraps back to A.
			PressLater(rd, "Replace");
			Assert.Equal("color title", blog.Articles[2].Title);
			Assert.Equal("C", Selected());
			PressLater(rd, "Replace");
			Assert.Equal("more color", blog.Articles[3].Body);
			Assert.Equal("A", Selected());
			// Replace All asks first; No changes nothing, and Yes replaces in every article of
			// this blog.
			PressLater(rd, "Replace All");
			Reply("No", rd);
			Assert.Equal("red colour", blog.Articles[0].Body);
			PressLater(rd, "Replace All");
			Reply("Yes", rd);
			Assert.Equal("red color", blog.Articles[0].Body);
			Assert.Equal("colour elsewhere", other.Articles[0].Body);
			// Replacing color with colors also hits the texts changed earlier, giving "red colors"
			// and "more colors".
			P.Ui(() => { Get<ComboBox>(rd, "cboFind").Text = "color"; Get<ComboBox>(rd, "cboReplace").Text = "colors"; });
			PressLater(rd, "Replace All");
			Reply("Yes", rd);
			Assert.Equal("red colors|more colors", blog.Articles[0].Body + "|" + blog.Articles[3].Body);
			P.Press(rd, "Close");
			P.Click("&Edit", "&Replace...");
			rd = P.Dialog<ReplaceDialog>();
			// With All Blogs chosen, the search reaches D in the other blog.
			P.Ui(() => { Get<RadioButton>(rd, "rdoAllBlogs").Checked = true; Get<ComboBox>(rd, "cboFind").Text = "elsewhere"; });
			PressLater(rd, "Find Next");
			Assert.Equal("D", Selected());
			P.Press(rd, "Close");
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J33ImportsArticlesFromBlogBaAndHtmlFiles()
		{
			Blog source = OpenNewBlog("From blog", "b1", "Also from blog", "b2");
			string ba = Path.Combine(dir, "a.ba");
			// A .ba file holds one article's XML; here it is the first article with its title
			// renamed, so the import can be told apart.
			File.WriteAllText(ba, source.Articles[0].ArticleNode.OuterXml.Replace("From blog", "From ba"));
			string htm = Path.Combine(dir, "page.htm");
			File.WriteAllText(htm, "<html><head><title>Page title</title></head><body><p>Page body</p></body></html>");
			string bad = Path.Combine(dir, "bad.ba");
			File.WriteAllText(bad, "not xml");
			// The empty target blog is opened last, and the imports land in it.
			Blog blog = OpenNewBlog();
			// Each import first shows a box answered OK, then a file dialog whose filter index
			// picks the type: 1 for a blog, 2 for .ba, 3 for HTML.
			P.Click("&File", "Import", "Blog Articles");
			Reply("OK");
			FileDialog(source.SourceFile, 1);
			Assert.Equal("Import complete", Reply("OK"));
			P.Click("&File", "Import", "Blog Articles");
			Reply("OK");
			FileDialog(ba, 2);
			Reply("OK");
			P.Click("&File", "Import", "Blog Articles");
			Reply("OK");
			FileDialog(htm, 3);
			Reply("OK");
			// Imports are appended in order; the HTML page's title becomes the article title, and
			// its body content becomes the article body.
			Assert.Equal("From blog|Also from blog|From ba|Page title", string.Join("|", Array.ConvertAll(blog.Articles.ToTruncatedArray(10), x => x.Title)));
			Assert.Equal("<p>Page body</p>", blog.Articles[3].Body);
			P.Click("&File", "Import", "Blog Articles");
			Reply("OK");
			// A .ba file that is not XML ends in the "Error during import" box.
			FileDialog(bad, 2);
			Assert.Equal("Error during import", Reply("OK"));
			P.Click("&File", "Import", "Blog Articles");
			// Cancel on the first box stops the import before any file dialog appears.
			Reply("Cancel");
			Assert.True(NoModal());
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J36ExportsTheBlogAsRss()
		{
			OpenNewBlog("One", "1", "Two", "2");
			string rss = Path.Combine(dir, "out.rss");
			P.Click("&File", "Export", "RSS 2.0 Document");
			// The export writes the blog as RSS 2.0 with one item per article, two here.
			P.FileDialog(rss);
			Assert.Equal("Export Complete", Reply("OK"));
			System.Xml.XmlDocument x = new System.Xml.XmlDocument();
			x.Load(rss);
			Assert.Equal(2, x.SelectNodes("/rss[@version='2.0']/channel/item").Count);
			CloseTabs();
			Assert.Empty(P.Errors);
		}

		[Fact]
		public void J37SavesArticleCopiesAsBaAndHtml()
		{
			Blog blog = OpenNewBlog("One", "1", "Two", "<p>Second</p>");
			P.Ui(() => form.SelectedArticle = blog.Articles[1]);
			string ba = Path.Combine(dir, "copy.ba"), htm = Path.Combine(dir, "copy.htm"), ed = Path.Combine(dir, "editor.ba");
			P.Click("&File", "Save Article (copy) As...");
			// The first copy keeps the dialog's default type and is written as .ba XML; the second
			// uses filter 2 to save HTML.
			P.FileDialog(ba);
			P.Click("&File", "Save Article (copy) As...");
			FileDialog(htm, 2);
			System.Xml.XmlDocument x = new System.Xml.XmlDocument();
			x.Load(ba);
			// The .ba copy's root id is the article Id; the HTML copy carries the title in <title>
			// and the body exactly as written.
			Assert.Equal(blog.Articles[1].Id, x.DocumentElement.GetAttribute("id"));
			Assert.Contains("<title>Two</title>", File.ReadAllText(htm));
			Assert.Contains("<p>Second</p>", File.ReadAllText(htm));

			ArticleEditor ae = OpenEditor(blog.Articles[0]);
			EditorMenu(ae, "&File", "&Export...");
			// The export dialog is answered over the editor, and the file holds exactly the
			// article node's XML.
			FileDialog(ed, 1, ae);
			Assert.Equal(blog.Articles[0].ArticleNode.OuterXml, File.ReadAllText(ed));
			CloseEditor(ae);
			CloseTabs();
			Assert.Empty(P.Errors);
		}
	}
}
