/*
 * Drives the running main form through its template and script editors, the template preview and
 * the article editor's plop tab. Each test checks both the UI and the plop's stored templates and
 * scripts. Each test builds a fresh blog on disk with NewPlop, opens it in the form, reaches an
 * editor through the blog tree and the Plop menu, then acts on named private controls. Message
 * boxes and file dialogs are handled by queueing the click that raises them and then finding the
 * window by its type name. So the order of Push, Answer and FileMenu calls must match the order in
 * which the dialogs appear. The remote tests start a local blog server script and kill it in
 * finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using D = PowerBlog.Tests.ProgramDriver;

namespace PowerBlog.Tests
{
	/// <summary>Template and script editors, template preview and a plop's article settings tab (J38-J47).</summary>
	public class TemplateScriptJobTests
	{
		[Fact]
		public void J38_TemplateEditorEditsSavesAndAsksOnClose()
		{
			Plop plop = NewPlop(null);
			SelectNode(plop, "article__TEMPLATE");
			// The double-click is simulated by invoking the form's private handler directly, with
			// a null sender.
			D.Ui(() => typeof(MainForm).GetMethod("BlogTree_DoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(D.Form, new object[] { null, EventArgs.Empty }));
			TemplateEditor te = D.Dialog<TemplateEditor>();
			// A new plop is expected to carry exactly these three templates in this order, and the
			// editor preselects the template of the selected node.
			Assert.Equal(new string[] { "main", "archiveIndex", "article" }, Items(te));
			Assert.Equal("article", D.Ui(() => te.CurrentTemplate.Id));
			Type(te, "<p><$BlogItemTitle$></p>");
			Assert.True(D.Ui(() => D.Field<Button>(te, "cmdSave").Enabled));
			Push(te, "Save");
			// Saving asks whether to upload; this No answers that question and the next No answers
			// the prompt after it, after which Save is disabled and the plop holds the new text.
			Assert.Contains("Upload changes to remote server?", Answer("No"));
			Answer("No");
			Assert.False(D.Ui(() => D.Field<Button>(te, "cmdSave").Enabled));
			Assert.Equal("<p><$BlogItemTitle$></p>", plop.Templates["article"].Value);
			Type(te, "changed");
			// Closing with unsaved text asks to save; Cancel keeps the editor open, and the second
			// close answered No discards "changed".
			D.Post(() => te.Close());
			Assert.Contains("Save changes to templates?", Answer("Cancel"));
			Assert.True(D.Ui(() => te.Visible));
			D.Post(() => te.Close());
			Answer("No");
			Assert.Equal("<p><$BlogItemTitle$></p>", plop.Templates["article"].Value);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J38_ExternalResourceSwitchingAndYesOnClose()
		{
			Plop plop = NewPlop(null);
			// A short random suffix keeps the file name unique in the shared test directory.
			string file = Path.Combine(D.Dir, "ext-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".htt");
			File.WriteAllText(file, "<p>from file</p>");
			TemplateEditor te = OpenEditor<TemplateEditor>(plop, "__TEMPLATES", "Templates", "Template Editor");
			Select(te, "article");
			// The ... button opens a URL dialog whose file field makes the article template read
			// from that file.
			Push(te, "...");
			UrlDialog ud = D.Dialog<UrlDialog>();
			D.Ui(() => D.Field<TextBox>(ud, "txtFileUrl").Text = file);
			D.Press(ud, "OK");
			// Switching away and back reloads article from its source file.
			Select(te, "main");
			Select(te, "article");
			Assert.Equal("<p>from file</p>", Text(te));
			Select(te, "main");
			Assert.StartsWith("<html>", Text(te));
			Select(te, "archiveIndex");
			// Points archiveIndex at a file that does not exist; reselecting it is posted because
			// the error box blocks, and after OK the editor is back on main's text.
			D.Ui(() => D.Field<TextBox>(te, "txtSrc").Text = file + ".missing");
			Select(te, "main");
			D.Post(() => D.Field<ListBox>(te, "ItemList").SelectedItem = "archiveIndex");
			Assert.Contains(".missing", Answer("OK"));
			Assert.StartsWith("<html>", Text(te));
			Select(te, "main");
			Type(te, "<p>edited</p>");
			D.Post(() => te.Close());
			// Yes saves, and the two No answers decline the prompts that follow the save.
			Answer("Yes");
			Answer("No");
			Answer("No");
			Assert.Equal("<p>edited</p>", plop.Templates["main"].Value);
			// The article template keeps a file scheme source rather than having its text inlined.
			Assert.Equal("file://", plop.Templates["article"].SourceFile.Substring(0, 7));
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J39_NewTemplateFromThePlopMenuThenRemoveAndDelete()
		{
			Plop plop = NewPlop(null);
			plop.Templates.Create("custom").Value = "<p>c</p>";
			TemplateEditor te = OpenEditor<TemplateEditor>(plop, "__TEMPLATES", "Templates", "New Template...");
			// The new id shows up selected and in brackets, which marks an entry not yet saved.
			Input("sidebar");
			Assert.Equal("[sidebar]", D.Ui(() => D.Field<ListBox>(te, "ItemList").SelectedItem));
			// Removing the unsaved entry needs no prompt; removing custom and then saving deletes
			// it from the plop.
			Push(te, "Remove");
			Assert.DoesNotContain("[sidebar]", Items(te));
			Select(te, "custom");
			Push(te, "Remove");
			Push(te, "Save");
			Answer("No");
			Answer("No");
			Assert.Null(plop.Templates["custom"]);
			D.Ui(() => te.Close());
			SelectNode(plop, "article__TEMPLATE");
			// The menu command acts on the selected tree node, here the article template.
			D.Click("&Plop", "Templates", "Delete Template...");
			Assert.Null(plop.Templates["article"]);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J39_AddCustomRejectsBadIdsAndRemoveKeepsLockedTemplates()
		{
			Plop plop = NewPlop(null);
			TemplateEditor te = OpenEditor<TemplateEditor>(plop, "__TEMPLATES", "Templates", "Template Editor");
			string[] before = Items(te);
			Push(te, "Add Custom");
			// No box is answered here, so a blank id must be dropped silently; otherwise the next
			// Answer would read that box instead of the duplicate-id message.
			Input(" ");
			Push(te, "Add Custom");
			Input("main");
			Assert.Equal("Id already exists!", Answer("OK"));
			Push(te, "Add Custom");
			Input("1x");
			Assert.Equal("Id cannot start with a number.", Answer("OK"));
			Push(te, "Add Custom");
			Input("a-b");
			Assert.Equal("Invalid character: -", Answer("OK"));
			Select(te, "main");
			// Remove on main leaves the list exactly as it was before any of these steps.
			Push(te, "Remove");
			Assert.Equal(before, Items(te));
			D.Ui(() => te.Close());
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J40_ImportDownloadAndUploadRemoteTemplates()
		{
			int port;
			// The user and secret match the login NewPlop sets whenever it is given a URL.
			Process server = D.StartScript("blogserver.py", "user secret", out port);
			try
			{
				Plop plop = NewPlop("http://127.0.0.1:" + port + "/");
				Template t = new Template();
				t.Id = "main";
				t.Value = "<p>server main</p>";
				// The template is placed on the server first, so the import has something to
				// fetch.
				plop.SetRemoteTemplate(t);
				SelectNode(plop, "__PLOP");
				D.Click("&Plop", "Import Template(s)");
				Assert.Equal("<p>server main</p>", plop.Templates["main"].Value);
				Assert.Contains("Import completed for plop", D.Ui(() => D.Form.txtLog.Text));
				t.Value = "<p>server main 2</p>";
				plop.SetRemoteTemplate(t);
				TemplateEditor te = OpenEditor<TemplateEditor>(plop, "__TEMPLATES", "Templates", "Template Editor");
				Select(te, "article");
				// Download stays disabled for article, which has no server copy here.
				Assert.False(D.Ui(() => D.Field<Button>(te, "cmdDownload").Enabled));
				Select(te, "main");
				Push(te, "Download");
				// Cancel keeps the text imported earlier; the following OK replaces it with the
				// newer server value.
				Assert.Equal("Download templates from remote server?", Answer("Cancel"));
				Assert.Equal("<p>server main</p>", Text(te));
				Push(te, "Download");
				Answer("OK");
				Assert.Equal("<p>server main 2</p>", Text(te));
				Type(te, "<p>uploaded</p>");
				Push(te, "Save");
				Answer("Yes");
				Answer("No");
				Assert.Equal("<p>uploaded</p>", plop.GetRemoteTemplate("main").Value);
				// Port 1 is expected to refuse the connection, so the two OK answers cover the
				// download confirmation and the failure box that follows.
				plop.Url = "http://127.0.0.1:1/";
				Button download = D.Field<Button>(te, "cmdDownload");
				D.Post(() => download.PerformClick());
				Answer("OK");
				Answer("OK");
				D.Ui(() => te.Close());
				Assert.Empty(D.Errors);
			}
			finally
			{
				// Killed in finally, so a failed assertion does not leave the server running.
				server.Kill();
			}
		}

		[Fact]
		public void J41_ImportAndExportTemplateFiles()
		{
			Plop plop = NewPlop(null);
			// Files are written beside the blog file, in the per-test directory NewPlop created.
			string dir = Path.GetDirectoryName(plop.OwnerBlog.SourceFile);
			TemplateEditor te = OpenEditor<TemplateEditor>(plop, "__TEMPLATES", "Templates", "Template Editor");
			File.WriteAllText(Path.Combine(dir, "pre.templates"), "<templates><template id=\"pre\" language=\"blogger\">p</template></templates>");
			// Type index 1 is the collection format, as the .templates extension on export shows;
			// 0 is a single .htt file and 2 a .blog file.
			FileMenu(te, "mnuFileImport", Path.Combine(dir, "pre.templates"), 1);
			Assert.Contains("pre", Items(te));
			// Importing a collection must not raise any message box.
			Assert.Null(Showing("MessageBoxForm"));
			Select(te, "article");
			FileMenu(te, "mnuFileExport", Path.Combine(dir, "all"), 1);
			Assert.Equal("templates", Xml(Path.Combine(dir, "all.templates")).DocumentElement.Name);
			// Type 0 exports only the selected template, article, and adds the .htt extension.
			FileMenu(te, "mnuFileExport", Path.Combine(dir, "one"), 0);
			Assert.Equal(plop.Templates["article"].Value, File.ReadAllText(Path.Combine(dir, "one.htt")));
			File.WriteAllText(Path.Combine(dir, "x.htt"), "<p>imported</p>");
			// A single-file import replaces the editor text instead of adding an entry.
			FileMenu(te, "mnuFileImport", Path.Combine(dir, "x.htt"), 0);
			Assert.Equal("<p>imported</p>", Text(te));
			File.WriteAllText(Path.Combine(dir, "new.templates"), "<templates><template id=\"extra\" language=\"blogger\">x</template></templates>");
			FileMenu(te, "mnuFileImport", Path.Combine(dir, "new.templates"), 1);
			Assert.Contains("extra", Items(te));
			Blog other = new Blog();
			other.CreatePlop("BloggerXmlRpc").Templates.Create("fromBlog").Value = "y";
			other.SaveAs(Path.Combine(dir, "other.blog"));
			FileMenu(te, "mnuFileImport", Path.Combine(dir, "other.blog"), 2);
			Assert.Contains("fromBlog", Items(te));
			Select(te, "main");
			Type(te, "<p>edited</p>");
			// The edit is not saved yet, so the export picking it up shows that export reads the
			// editor's current text.
			FileMenu(te, "mnuFileExport", Path.Combine(dir, "all2"), 1);
			Assert.Equal("<p>edited</p>", Xml(Path.Combine(dir, "all2.templates")).SelectSingleNode("/templates/template[@id='main']").InnerText);
			D.Post(() => te.Close());
			// The edit was never saved, so closing asks, and No discards it.
			Answer("No");
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J41_ImportOfAMissingFileSaysSo()
		{
			Plop plop = NewPlop(null);
			TemplateEditor te = OpenEditor<TemplateEditor>(plop, "__TEMPLATES", "Templates", "Template Editor");
			string[] before = Items(te);
			FileMenu(te, "mnuFileImport", Path.Combine(D.Dir, "none.templates"), 1);
			Assert.Contains("does not exist", Answer("OK"));
			// After the missing-file error the file dialog is still open and is cancelled, leaving
			// the list unchanged.
			D.Post(() => D.Press(Wait("DialogForm"), "Cancel"));
			D.Idle();
			Assert.Equal(before, Items(te));
			D.Ui(() => te.Close());
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J42_PreviewShowsMarkupAndSampleOutput()
		{
			Plop plop = NewPlop(null);
			TemplateEditor te = OpenEditor<TemplateEditor>(plop, "__TEMPLATES", "Templates", "Template Editor");
			Select(te, "main");
			Push(te, "Preview");
			TemplatePreview tp = D.Dialog<TemplatePreview>();
			D.Idle();
			// TagsBrowser holds the raw template with its tags, while OutputBrowser holds it
			// rendered with the three sample articles, whose links are empty since they have no
			// URL.
			Assert.Contains("<$BlogItemTitle$>", Body(tp, "TagsBrowser"));
			string output = Body(tp, "OutputBrowser");
			Assert.Contains("<h2><a href=\"\">Post 1</a></h2>", output);
			Assert.Contains("Post 3", output);
			D.Ui(() => tp.Close());
			D.Ui(() => te.Close());
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J42_PreviewOfAnExternalTemplateUsesTheSourceAndNoSelectionShowsNothing()
		{
			Plop plop = NewPlop(null);
			string file = Path.Combine(Path.GetDirectoryName(plop.OwnerBlog.SourceFile), "ext.htt");
			File.WriteAllText(file, "<Blogger><i><$BlogItemTitle$></i></Blogger>");
			plop.Templates["article"].SourceFile = file;
			TemplateEditor te = OpenEditor<TemplateEditor>(plop, "__TEMPLATES", "Templates", "Template Editor");
			Push(te, "Preview");
			// With nothing selected in the list, Preview opens no TemplatePreview window.
			Assert.False(D.Ui(() => { foreach (Form f in Application.OpenForms) if (f is TemplatePreview) return true; return false; }));
			Select(te, "article");
			Push(te, "Preview");
			TemplatePreview tp = D.Dialog<TemplatePreview>();
			D.Idle();
			// The output comes from the external file's markup, not the stored article template.
			Assert.Contains("<i>Post 2</i>", Body(tp, "OutputBrowser"));
			D.Ui(() => tp.Close());
			D.Ui(() => te.Close());
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J43_ScriptEditorEditsSavesAndAsksOnClose()
		{
			Plop plop = NewPlop(null, "ShowArticleUI", "OnLoad");
			ScriptEditor se = OpenEditor<ScriptEditor>(plop, "__SCRIPTS", "Scripts", "Script Editor");
			Assert.Equal(new string[] { "ShowArticleUI", "OnLoad" }, Items(se));
			Select(se, "OnLoad");
			Type(se, "var x = 1;");
			// The language choice is saved together with the text.
			D.Ui(() => D.Field<ComboBox>(se, "cboType").SelectedItem = "jscript");
			Push(se, "Save");
			Assert.False(D.Ui(() => D.Field<Button>(se, "cmdSave").Enabled));
			Assert.Equal("var x = 1;", plop.Scripts["OnLoad"].Value);
			Assert.Equal("jscript", plop.Scripts["OnLoad"].Language);
			Type(se, "var x = 2;");
			// An image on the clipboard is pasted into the code editor; the later save still
			// stores "var x = 2;", so the paste leaves the text alone.
			D.Ui(() => Clipboard.SetImage(new System.Drawing.Bitmap(1, 1)));
			Crownwood.Magic.Menus.MenuCommand paste = D.Field<Crownwood.Magic.Menus.MenuCommand>(se, "mnuEditPaste");
			D.Ui(() => paste.PerformClick());
			D.Post(() => se.Close());
			Assert.Equal("Save changes to scripts?", Answer("Cancel"));
			Assert.True(D.Ui(() => se.Visible));
			D.Post(() => se.Close());
			Answer("Yes");
			Assert.Equal("var x = 2;", plop.Scripts["OnLoad"].Value);
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J44_AddCustomScriptThenRemoveIt()
		{
			Plop plop = NewPlop(null, "ShowArticleUI", "Custom");
			// Locked is set on the plop before the editor opens, so the editor sees it.
			plop.Scripts["ShowArticleUI"].Locked = true;
			ScriptEditor se = OpenEditor<ScriptEditor>(plop, "__SCRIPTS", "Scripts", "Script Editor");
			Push(se, "Add Custom");
			Input("OnPublish");
			Assert.Equal("[OnPublish]", D.Ui(() => D.Field<ListBox>(se, "ItemList").SelectedItem));
			Push(se, "Add Custom");
			Input("OnPublish");
			// A second add with the same id is rejected, and Remove then drops the unsaved
			// OnPublish.
			Assert.Equal("Id already exists!", Answer("OK"));
			Push(se, "Remove");
			Assert.Equal(new string[] { "ShowArticleUI", "Custom" }, Items(se));
			// Of these two Removes only Custom goes; the locked ShowArticleUI remains.
			Push(se, "Remove");
			Push(se, "Remove");
			Assert.Equal(new string[] { "ShowArticleUI" }, Items(se));
			// No box is answered after this Save, unlike in the template editor.
			Push(se, "Save");
			Assert.Null(plop.Scripts["Custom"]);
			D.Ui(() => se.Close());
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J45_DownloadAndUploadARemoteScript()
		{
			int port;
			Process server = D.StartScript("blogserver.py", "user secret", out port);
			try
			{
				Plop plop = NewPlop("http://127.0.0.1:" + port + "/", "Local", "Remote1");
				// Only the script marked Remote is expected to enable Download.
				plop.Scripts["Remote1"].Remote = true;
				Script s = new Script();
				s.Id = "Remote1";
				s.Value = "' from server";
				plop.SetRemoteScript(s);
				ScriptEditor se = OpenEditor<ScriptEditor>(plop, "__SCRIPTS", "Scripts", "Script Editor");
				Select(se, "Local");
				Assert.False(D.Ui(() => D.Field<Button>(se, "cmdDownload").Enabled));
				Select(se, "Remote1");
				Push(se, "Download");
				Assert.Equal("' from server", Text(se));
				Type(se, "' edited");
				// Saving a remote script uploads it without any prompt, as the server copy then
				// matches.
				Push(se, "Save");
				Assert.Equal("' edited", plop.GetRemoteScript("Remote1").Value);
				plop.Url = "http://127.0.0.1:1/";
				Button download = D.Field<Button>(se, "cmdDownload");
				D.Post(() => download.PerformClick());
				// Answers the failure box when the plop points at the refused port.
				Answer("OK");
				D.Ui(() => se.Close());
				Assert.Empty(D.Errors);
			}
			finally
			{
				server.Kill();
			}
		}

		[Fact]
		public void J46_ImportAndExportScriptFiles()
		{
			Plop plop = NewPlop(null, "ShowArticleUI", "OnLoad");
			plop.Scripts["OnLoad"].Language = "jscript";
			string dir = Path.GetDirectoryName(plop.OwnerBlog.SourceFile);
			ScriptEditor se = OpenEditor<ScriptEditor>(plop, "__SCRIPTS", "Scripts", "Script Editor");
			File.WriteAllText(Path.Combine(dir, "pre.scripts"), "<scripts><script id=\"Pre\" language=\"vbscript\">p</script></scripts>");
			FileMenu(se, "mnuFileImport", Path.Combine(dir, "pre.scripts"), 1);
			Assert.Null(Showing("MessageBoxForm"));
			Select(se, "ShowArticleUI");
			// Type 0 exports the selected script with an extension from its language: .vbs for
			// vbscript and .js for jscript.
			FileMenu(se, "mnuFileExport", Path.Combine(dir, "one"), 0);
			Assert.Equal(plop.Scripts["ShowArticleUI"].Value, File.ReadAllText(Path.Combine(dir, "one.vbs")));
			Select(se, "OnLoad");
			FileMenu(se, "mnuFileExport", Path.Combine(dir, "ol"), 0);
			Assert.Equal(plop.Scripts["OnLoad"].Value, File.ReadAllText(Path.Combine(dir, "ol.js")));
			FileMenu(se, "mnuFileExport", Path.Combine(dir, "all"), 1);
			Assert.Equal("scripts", Xml(Path.Combine(dir, "all.scripts")).DocumentElement.Name);
			File.WriteAllText(Path.Combine(dir, "x.vbs"), "' imported");
			FileMenu(se, "mnuFileImport", Path.Combine(dir, "x.vbs"), 0);
			Assert.Equal("' imported", Text(se));
			File.WriteAllText(Path.Combine(dir, "new.scripts"), "<scripts><script id=\"Extra\" language=\"vbscript\">x</script></scripts>");
			FileMenu(se, "mnuFileImport", Path.Combine(dir, "new.scripts"), 1);
			Assert.Contains("Extra", Items(se));
			Blog other = new Blog();
			other.CreatePlop("BloggerXmlRpc").Scripts.Create("FromBlog").Value = "y";
			other.SaveAs(Path.Combine(dir, "other.blog"));
			FileMenu(se, "mnuFileImport", Path.Combine(dir, "other.blog"), 2);
			Assert.Contains("FromBlog", Items(se));
			Select(se, "ShowArticleUI");
			Type(se, "' edited");
			FileMenu(se, "mnuFileExport", Path.Combine(dir, "all2"), 1);
			Assert.Equal("' edited", Xml(Path.Combine(dir, "all2.scripts")).SelectSingleNode("/scripts/script[@id='ShowArticleUI']").InnerText);
			D.Post(() => se.Close());
			Answer("No");
			Assert.Empty(D.Errors);
		}

		[Fact]
		public void J47_ShowArticleUIScriptGivesAnArticleSettingsTab()
		{
			Plop plop = NewPlop(null, "ShowArticleUI", "SaveArticleUI");
			ArticleEditor ae = OpenArticle(plop);
			Crownwood.Magic.Controls.TabControl tabs = D.Field<Crownwood.Magic.Controls.TabControl>(ae, "EditorTabs");
			// Because ShowArticleUI exists, the article editor gets a third tab titled with the
			// plop name.
			Assert.Equal(3, D.Ui(() => tabs.TabPages.Count));
			Assert.Equal(plop.Name, D.Ui(() => tabs.TabPages[2].Title));
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms.CustomSettingsBrowser sb = D.Ui(() => (Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms.CustomSettingsBrowser)tabs.TabPages[2].Controls[0]);
			Assert.Contains("No Settings Configured", D.Ui(() => sb.Controls[0].Text));
			// Saving binds the settings browser to the plop's SaveArticleUI script.
			Assert.True(D.Ui(() => ae.Save()));
			Assert.Equal("SaveArticleUI", sb.SaveScript.Id);
			D.Ui(() => ae.Close());
			// With an empty ShowArticleUI the extra tab is not added, leaving two.
			plop.Scripts["ShowArticleUI"].Value = "";
			ae = OpenArticle(plop);
			Assert.Equal(2, D.Ui(() => D.Field<Crownwood.Magic.Controls.TabControl>(ae, "EditorTabs").TabPages.Count));
			D.Ui(() => ae.Close());
			Assert.Empty(D.Errors);
		}

		private static ArticleEditor OpenArticle(Plop plop)
		{
			// Opens the first of the three sample articles NewPlop made.
			D.Ui(() => D.Form.OpenArticle(plop.OwnerBlog.Articles[0]));
			return D.Dialog<ArticleEditor>();
		}

		private static void SelectNode(Plop plop, string tagEnd)
		{
			BlogTreeView tree = D.Field<BlogTreeView>(D.Form, "BlogTree");
			// The search starts at the plop's node, so tags such as article__TEMPLATE are matched
			// only within that plop.
			D.Ui(() => tree.SelectedNode = Find(tree.FindPlopNode(plop), tagEnd));
			D.Idle();
		}

		private static TreeNode Find(TreeNode n, string tagEnd)
		{
			// Depth-first search that returns the first node whose Tag text ends with tagEnd, or
			// null; every visited node needs a non-null Tag or ToString throws.
			if (n.Tag.ToString().EndsWith(tagEnd))
				return n;
			foreach (TreeNode c in n.Nodes)
			{
				TreeNode f = Find(c, tagEnd);
				if (f != null)
					return f;
			}
			return null;
		}

		/// <summary>Answers the next InputBox with a value and OK.</summary>
		private static void Input(string value)
		{
			InputBox ib = D.Dialog<InputBox>();
			D.Ui(() => ib.Value = value);
			D.Press(ib, "OK");
		}

		/// <summary>Clicks an editor's File menu command and answers its file dialog with a path and file type.</summary>
		private static void FileMenu(Form editor, string command, string path, int type)
		{
			Crownwood.Magic.Menus.MenuCommand cmd = D.Field<Crownwood.Magic.Menus.MenuCommand>(editor, command);
			D.Post(() => cmd.PerformClick());
			// The click is queued, and the file dialog is then found by its type name.
			Form box = Wait("DialogForm");
			string button = D.Ui(() =>
			{
				string b = "Open";
				foreach (Control c in All(box))
				{
					ComboBox cb = c as ComboBox;
					// A drop-down-list combo whose first entry contains "(*." is the file-type
					// filter and gets index type when it has enough entries; any editable combo is
					// the file name box and gets path.
					if (cb != null && cb.DropDownStyle == ComboBoxStyle.DropDownList && cb.Items.Count > type && cb.Items[0].ToString().Contains("(*."))
						cb.SelectedIndex = type;
					else if (cb != null && cb.DropDownStyle != ComboBoxStyle.DropDownList)
						cb.Text = path;
					// The accept button is Save in a save dialog and Open otherwise, told apart by
					// whether a Save button exists.
					if (c is Button && c.Text == "Save")
						b = "Save";
				}
				return b;
			});
			D.Post(() => D.Press(box, button));
			// Waits up to 100 × 50 ms, about five seconds, for the dialog to close.
			for (int i = 0; i < 100 && D.Ui(() => box.Visible); i++)
				System.Threading.Thread.Sleep(50);
			D.Idle();
		}

		private static System.Xml.XmlDocument Xml(string path)
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.Load(path);
			return doc;
		}

		/// <summary>The body of a preview browser once its page has loaded.</summary>
		private static string Body(TemplatePreview tp, string browser)
		{
			string html = "";
			// Polls up to 100 times, 50 ms apart; if the page never loads, the empty string is
			// returned.
			for (int i = 0; i < 100 && html == ""; i++)
			{
				System.Threading.Thread.Sleep(50);
				// Reads the body's innerHTML through the browser control's MSHTML document, or ""
				// while no document exists.
				html = D.Ui(() => { object doc = D.Field<AxSHDocVw.AxWebBrowser>(tp, browser).Document; return doc == null ? "" : ((mshtml.HTMLBody)((mshtml.HTMLDocument)doc).body).innerHTML; });
			}
			return html;
		}

		private static Plop NewPlop(string url, params string[] scripts)
		{
			MainForm form = D.Start();
			// Each call makes its own tmpl- directory, so tests do not share blog files.
			string dir = Path.Combine(D.Dir, "tmpl-" + Guid.NewGuid().ToString("N").Substring(0, 6));
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, "t.blog");
			Blog b = new Blog();
			b.Name = "Tmpl Blog";
			Plop p = b.CreatePlop("BloggerXmlRpc");
			if (url != null)
			{
				p.Url = url;
				p.LoginId = "user";
				// Credentials are set only together with a URL, matching what the server script is
				// started with.
				p.Password.DecodedValue = "secret";
			}
			foreach (string id in scripts)
			{
				// Each script gets placeholder vbscript text made of a quote and its id, for
				// example "' OnLoad".
				p.Scripts.Create(id).Value = "' " + id;
				p.Scripts[id].Language = "vbscript";
			}
			// Three articles, Post 1 to Post 3, give the preview and article tests content.
			for (int i = 1; i <= 3; i++)
			{
				Article a = b.CreateArticle();
				a.Title = "Post " + i;
				a.Body = "<p>Body " + i + "</p>";
			}
			// The blog is saved and reopened through the form, so the returned plop belongs to the
			// opened copy, not to b.
			b.SaveAs(path);
			Blog opened = D.Ui(() => form.OpenBlog(path));
			D.Idle();
			return opened.DefaultPlop;
		}

		/// <summary>Selects the plop's Templates or Scripts node in My Blogs and clicks Plop > menu > item.</summary>
		private static T OpenEditor<T>(Plop plop, string node, string menu, string item) where T : Form
		{
			BlogTreeView tree = D.Field<BlogTreeView>(D.Form, "BlogTree");
			D.Ui(() =>
			{
				TreeNode p = tree.FindPlopNode(plop);
				// Only direct children of the plop node are checked, and the last match wins.
				foreach (TreeNode n in p.Nodes)
					if (n.Tag.ToString().EndsWith(node))
						tree.SelectedNode = n;
			});
			D.Click("&Plop", menu, item);
			return D.Dialog<T>();
		}

		private static string[] Items(Form editor)
		{
			return D.Ui(() =>
			{
				ListBox l = D.Field<ListBox>(editor, "ItemList");
				string[] s = new string[l.Items.Count];
				l.Items.CopyTo(s, 0);
				return s;
			});
		}

		private static void Select(Form editor, string item)
		{
			D.Ui(() => D.Field<ListBox>(editor, "ItemList").SelectedItem = item);
			D.Idle();
		}

		private static void Type(Form editor, string text)
		{
			// Setting the code editor's text is enough to mark the editor changed, as the
			// Save-enabled checks after Type show.
			D.Ui(() => D.Field<Galvirel.CodeBox.Editor>(editor, "Editor").Text = text);
		}

		private static string Text(Form editor)
		{
			return D.Ui(() => D.Field<Galvirel.CodeBox.Editor>(editor, "Editor").Text);
		}

		/// <summary>Waits for a message box (the editors stay open behind it), presses a button and returns its text.</summary>
		private static string Answer(string button)
		{
			Form box = Wait("MessageBoxForm");
			// The message text is read from the box form's private msgbox_text field.
			string text = D.Ui(() => (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
			D.Press(box, button);
			return text;
		}

		/// <summary>The visible window whose type has that name (Mono's message box and file dialog forms), or null.</summary>
		private static Form Showing(string typeName)
		{
			return D.Ui(() =>
			{
				// Returns the first visible match in Application.OpenForms order.
				foreach (Form f in Application.OpenForms)
					if (f.Visible && f.GetType().Name == typeName)
						return f;
				return null;
			});
		}

		/// <summary>Waits for the open window whose type has that name.</summary>
		private static Form Wait(string typeName)
		{
			// Tries 200 times, 50 ms apart, about ten seconds, before throwing TimeoutException.
			for (int i = 0; i < 200; i++)
			{
				Form box = Showing(typeName);
				if (box != null)
					return box;
				System.Threading.Thread.Sleep(50);
			}
			throw new TimeoutException("No " + typeName);
		}

		/// <summary>Clicks a button that may open a message box, without waiting for it.</summary>
		private static void Push(Form f, string button)
		{
			D.Post(() =>
			{
				// Every button with that text anywhere under f is clicked, not only the first.
				foreach (Control c in All(f))
					if (c is Button && c.Text == button)
						((Button)c).PerformClick();
			});
			D.Idle();
		}

		private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			// Yields each control before its children, recursing through the whole tree.
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in All(c))
					yield return d;
			}
		}
	}
}
