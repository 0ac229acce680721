/*
 * Runs the main form's dialog-driven operations: saving blogs, starting or opening blogs, adding
 * web site, RSS and newsgroup sources, importing articles and plop files, exporting RSS, asking
 * for credentials, creating plops, opening editor windows and reacting to blog browser events. The
 * save methods act on the blog shown in the selected BlogBrowser tab; when none is selected they
 * fall back to ShowSelectLoadedBlogs so the user can pick a loaded blog. StartNewBlog and
 * StartOpenBlog first run QueryClearBlogs, which saves or offers to save dirty blogs, closes their
 * tabs and empties LoadedBlogs. ShowNewBlogDialog, ShowOpenBlogDialog and ShowNewPlopDialog set
 * CurrentStatus on entry and call RevertStatus on their exit paths. Template and script editors
 * are cached by plop Id, so a plop that already has an editor window gets that window brought
 * forward.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web;
using System.Web.Services;
using mshtml;
using System.Xml;
using System.IO;
using System.Drawing.Imaging;
using Microsoft.VisualBasic;
using System.Drawing.Printing;
using System.CodeDom.Compiler;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Rss;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using MiscUtil = Galvirel.MiscUtil;
using Crownwood.Magic.Controls;
using CommonVariables = Galvirel.Applications.PowerBlog.PersonalClient2.App;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Methods

		#region Blog operations
		/// <summary>
		/// Saves the selected blog overwriting the old file.
		/// </summary>
		/// <returns>True if the blog was saved, false if otherwise.</returns>
		public bool SaveBlog()
		{
			// A selected blog browser wins; otherwise the user picks a loaded blog, and false
			// comes back if the picker yields null.
			if(SelectedBlogBrowser!=null)
				return SaveBlog(SelectedBlogBrowser.Blog);
			else
			{
				Blog b = ShowSelectLoadedBlogs();
				if(b!=null)
					return SaveBlog(b);
			}
			return false;
		}
		/// <summary>
		/// Saves the passed blog to a new or different file.
		/// </summary>
		/// <param name="blog">The blog to be saved.</param>
		/// <param name="filepath">The file path to save the blog to.</param>
		public bool SaveBlogAs(Blog blog, string filepath)
		{
			return blog.SaveAs(filepath);
		}
		/// <summary>
		/// Saves the passed blog to a new or different file.
		/// </summary>
		/// <param name="blog">The blog to be saved.</param>
		public bool SaveBlogAs(Blog blog)
		{
			// The current path is kept so that, if Save with an emptied SourceFile fails, the blog
			// still points at its previous file.
			string sourcefile = blog.SourceFile;
			blog.SourceFile="";
			bool success = blog.Save();
			if(!success)
				blog.SourceFile=sourcefile;
			return success;
		}
		/// <summary>
		/// Saves the blog to a new or different file.
		/// </summary>
		/// <param name="filepath">The file path to save the blog to.</param>
		public bool SaveBlogAs(string filepath)
		{
			// Same fallback as SaveBlog: the selected browser's blog first, then the user's pick,
			// else false.
			if(SelectedBlogBrowser!=null)
				return SaveBlogAs(SelectedBlogBrowser.Blog, filepath);
			else
			{
				Blog b = ShowSelectLoadedBlogs();
				if(b!=null)
					return SaveBlogAs(b, filepath);
			}
			return false;
		}
		/// <summary>
		/// Saves the blog to a new or different file.
		/// </summary>
		public bool SaveBlogAs()
		{
			// Same fallback as SaveBlog, but the save goes through SaveBlogAs(Blog), which clears
			// SourceFile before saving.
			if(SelectedBlogBrowser!=null)
				return SaveBlogAs(SelectedBlogBrowser.Blog);
			else
			{
				Blog b = ShowSelectLoadedBlogs();
				if(b!=null)
					return SaveBlogAs(b);
			}
			return false;
		}

		#region Entries
		#region posting
		/// <summary>
		/// Creates a new article and shows it in the editor panel, with the article marked as new.
		/// </summary>
		public bool StartNewArticle()
		{
			try
			{
			// The article comes from the selected browser if one exists, otherwise from
			// SelectedBlog; if SelectedBlog is also null the call throws, and the catch below
			// shows the message and returns false.
			Article a;
			if(SelectedBlogBrowser!=null)
				a = SelectedBlogBrowser.CreateArticle();
			else
				a = SelectedBlog.CreateArticle();
			// Settings holds strings, so the flag is stored as the text of true.
			a.Settings["new"] = (true).ToString();
			OpenArticle(a);
			return true;
			}
			catch(Exception x)
			{
				MessageBox.Show(this, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		#endregion
		#endregion

		#region Blog queries

		#region QueryBlog
		/// <summary>
		/// Prompts the user to close all of the loaded blogs when they are dirty, and optionally to save them if they are dirty.
		/// </summary>
		/// <returns>Whether or not to terminate the closure.</returns>
		public bool QueryClearBlogs()
		{
			// Without auto-save, dirty blogs are offered in a dialog; with auto-save every dirty
			// blog is saved silently. Only cancelling that dialog returns false, and then no tab
			// is closed and LoadedBlogs is left as is.
			if(!UserConfig.AutoSaveBlogs)
			{
				// al holds the dirty blogs and al2 their labels at the same positions, so the
				// dialog's SelectedIndices index back into al. Example: if loaded blogs 0 and 2
				// are dirty, al is [blog0, blog2], and selecting index 1 saves blog2.
				ArrayList al = new ArrayList();
				ArrayList al2 = new ArrayList();
				for(int i=0; i<LoadedBlogs.Count; i++)
				{
					if(LoadedBlogs[i].Dirty)
					{
						al.Add(LoadedBlogs[i]);
						al2.Add("Blog: \""+LoadedBlogs[i].Name+"\"");
					}
				}
				if(al.Count>0)
				{
					SaveItemsDialog sid = new SaveItemsDialog();
					sid.Value = (string[])al2.ToArray(typeof(string));
					// Either a Cancel result or the dialog's own Cancel flag aborts the whole
					// clear.
					if(sid.ShowDialog() == DialogResult.Cancel || sid.Cancel == true)
						return false;
					for(int i=0; i<sid.SelectedIndices.Count; i++)
						((Blog)al[sid.SelectedIndices[i]]).Save();
				}
			}
			else
			{
				for(int i=0; i<LoadedBlogs.Count; i++)
				{
					if(LoadedBlogs[i].Dirty)
						LoadedBlogs[i].Save();
				}
			}
			// Every tab whose control is a BlogBrowser showing one of the loaded blogs is closed
			// before the list is emptied.
			for(int i=0; i<DocList.TabPages.Count; i++)
			{
				// The exact type is compared, so a control of a type derived from BlogBrowser is
				// not matched.
				if(DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
				{
					BlogBrowser bb = (BlogBrowser)DocList.TabPages[i].Control;
					for(int j=0; j<LoadedBlogs.Count; j++)
					{
						if(bb.Blog == LoadedBlogs[j])
						{
							CloseDocListPage(i);
							// Closing a page shifts the later tabs down by one, so i steps back.
							i--;
							break;
						}
					}
				}
			}
			LoadedBlogs.Clear();
			return true;
		}
		#endregion

		#region NewBlog
		public void StartNewBlog()
		{
			// The new blog is started only after every loaded blog has been cleared away; a
			// cancelled save prompt stops it.
			if(!QueryClearBlogs())
				return;
			ShowNewBlogDialog();
		}
		#endregion

		#region AddWebSite
		public bool ShowAddWebSiteDialog()
		{
			UrlDialog ud = new UrlDialog();
			ud.Text = "Enter the URL of the web site to add.";
			if(ud.ShowDialog(this)==DialogResult.Cancel)
				return false;
			if(ud.Url.Trim()=="http://" || ud.Url.Trim()=="")
				return false;
			string w = ud.Url;
			return AddWebSite(w);
		}
		#endregion

		#region AddRSS
		public bool ShowAddRssDialog()
		{
			UrlDialog ud = new UrlDialog();
			ud.Text = "Enter the URL of the RSS feed to add.";
			if(ud.ShowDialog(this)==DialogResult.Cancel)
				return false;
			if(ud.Url.Trim()=="http://" || ud.Url.Trim()=="")
				return false;
			string w = ud.Url;
			Blog b = null;
			// Any failure in OpenRssBlog is logged as critical and shown as a warning; the method
			// reports true only when a blog object came back.
			try
			{
				b = OpenRssBlog(w, true, true);
			}
			catch(Exception x)
			{
				Log(x.Message, LogLevel.Error, LogEventSeverity.Critical);
				MessageBox.Show(this, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			if(b!=null)
				return true;
			else
				return false;
		}
		#endregion

		#region AddNewsgroup
		public bool ShowAddNewsgroupDialog()
		{
			UrlDialog ud = new UrlDialog();
			ud.Url = "news://";
			ud.Text = "Enter the URL of the newsgroup to add.";
			if(ud.ShowDialog(this)==DialogResult.Cancel)
				return false;
			if(ud.Url.Trim()=="news://" || ud.Url.Trim()=="")
				return false;
			string w = ud.Url;
			// x is reassigned inside the try before any of its parts are read.
			Uri x = new Uri("news://news.blogsite.example/blog.discussion");
			try
			{
				x = new Uri(w.Replace("news://", "nntp://"));
				string host = x.Host;
				int port = x.Port;
				// Every slash is removed, not just the leading one, so a path /a/b becomes "ab".
				string newsgroup = x.AbsolutePath.Replace("/", "");
				if(host!="" && port > 0 && newsgroup!="")
				{
					OpenNntpBlog(w, true, true);
					return true;
				}
				else
				{
					MessageBox.Show(this, "An NNTP URL should look like this:\r\nnews://news.host.com/news.group", "Invalid URL", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}
			catch(Exception y)
			{
				MessageBox.Show(this, y.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		#endregion

		#region AddBlog
		public bool ShowAddBlogDialog()
		{
			try
			{
				// The user chooses between a new blog and an existing file. Unlike StartNewBlog
				// and StartOpenBlog, QueryClearBlogs is not called first.
				NewOrOpenBlogDialog nodb = new NewOrOpenBlogDialog();
				if(nodb.ShowDialog(this)==DialogResult.Cancel || nodb.Cancel == true)
					return false;
				if(nodb.Value == Nobd.NewBlog)
					return ShowNewBlogDialog();
				else
					return ShowOpenBlogDialog();
			}
			catch(Exception x)
			{
				MessageBox.Show(this, x.Message);
				return false;
			}
		}
		#endregion

		#region ImportBlogArticles
		public bool ShowImportBlogArticlesDialog()
		{
			// Needs a selected blog and the user's confirmation before any file dialog opens.
			if(SelectedBlog==null)
				return false;
			if(MessageBox.Show(this, "Import articles into selected blog (\""+this.SelectedBlog.Name+"\" ["+this.SelectedBlog.Id+"])?", "Import articles to blog?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)==DialogResult.Cancel)
				return false;
			OpenFileDialog ofb = new OpenFileDialog();
			ofb.Filter = "Blog archives (*.blog)|*.blog|Article files (*.ba)|*.ba|HTML files (*.htm, *.html)|*.htm;*.html";
			ofb.Multiselect = true;
			if(ofb.ShowDialog(this) == DialogResult.Cancel)
				return false;
			try
			{
				foreach(string filename in ofb.FileNames)
				{
					// FilterIndex is 1-based and applies to every selected file, so all files are
					// read as the type of the chosen filter, whatever their extensions. Example:
					// with the *.ba filter chosen, each file goes through case 2.
					switch(ofb.FilterIndex)
					{
						case 1:
							// The whole archive is loaded and its articles imported; on an Id
							// clash the UseOldId option is passed.
							Blog b0 = new Blog(filename);
							SelectedBlog.ImportArticles(true, Blog.ImportDuplicateIdOption.UseOldId, b0);
							break;
						case 2:
							Blog b1 = new Blog();
							XmlDocument xd = new XmlDocument();
							xd.Load(filename);
							// Only a root element named article is taken; if the root has another
							// name, SelectSingleNode yields null and that null goes into the
							// array.
							XmlNode xn = xd.SelectSingleNode("/article");
							SelectedBlog.ImportArticles(true, Blog.ImportDuplicateIdOption.UseOldId, new XmlNode[]{xn});
							break;
						case 3:
							FileInfo fi = new FileInfo(filename);
							// The new article's creation date is the file's creation time,
							// formatted as an RFC 822 string.
							Article a = SelectedBlog.CreateArticle();
							a.CreateDate = MiscUtil.DateToRFC822String(fi.CreationTime, true);
							Galvirel.Applications.PowerBlog.Controls.WebBrowser wb = new Galvirel.Applications.PowerBlog.Controls.WebBrowser();
							// Title and body are read right after Navigate; only the body's inner
							// HTML is kept, so head content other than the title is dropped.
							wb.Navigate(filename, true);
							a.Title = wb.Title;
							a.Body = ((DispHTMLDocument)wb.Document).body.innerHTML;
							wb.Dispose();
							break;
					}
				}
			}
			catch(Exception x)
			{
				// A failure stops the remaining files; files already imported stay in the blog,
				// and the auto-save below is skipped.
				MessageBox.Show(this, x.Message, "Error during import", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			MessageBox.Show(this, "Import complete.", "Import complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
			// The import is saved only when App.AutoSaveBlogs is set; otherwise the blog is left
			// with the imported changes unsaved.
			if(App.AutoSaveBlogs)
				SelectedBlog.Save();
			return true;
		}
		#endregion

		#region ImportPlop
		public bool ShowImportPlopDialog()
		{
			return ShowImportPlopDialog("");
		}
		public bool ShowImportPlopDialog(string plopFile)
		{
			// An empty or missing path falls back to asking the user for a plop file.
			if(plopFile=="" || !File.Exists(plopFile))
			{
				OpenFileDialog ofb = new OpenFileDialog();
				ofb.Filter = "Plop files (*.plop)|*.plop";
				if(ofb.ShowDialog(this) == DialogResult.Cancel)
					return false;
				plopFile = ofb.FileName;
			}
			if(File.Exists(plopFile))
			{
				// The plop is copied into a "Scripted Plops" folder under the application
				// directory under its own file name, so two plops with the same name collide; the
				// user confirms before Copy overwrites.
				string newPath = App.AppDir+"\\Scripted Plops";
				string newFile = newPath+"\\"+MiscUtil.GetFileName(plopFile);
				MiscUtil.CreatePath(newPath);
				if(File.Exists(newFile))
				{
					if(MessageBox.Show(this, "A plop file with that name has already been imported. Do you wish to overwrite?", "Overwrite?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
						return false;
				}
				File.Copy(plopFile, newFile, true);
				MessageBox.Show(this, "Plop imported.", "Import Successful", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			}
			else return false;
		}
		#endregion

		#region ExportRSS
		public bool ShowExportRSSDialog()
		{
			if(SelectedBlog==null)
				return false;
			// The RSS is generated before the save dialog, so it is built even if the user then
			// cancels.
			TempStatusText = "Generating RSS...";
			RssDocument rdoc = SelectedBlog.ToRss();
			TempStatusText = "RSS generated";
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "RSS files (*.rss)|*.rss|XML files (*.xml)|*.xml|All files (*.*)|*.*";
			// OverwritePrompt makes the dialog confirm replacing an existing file, so Save below
			// may overwrite without asking again.
			sfd.OverwritePrompt = true;
			if(sfd.ShowDialog(this)==DialogResult.Cancel)
				return false;
			XmlDocument xd = rdoc.XmlDocument;
			xd.Save(sfd.FileName);
			MessageBox.Show(this, "Blog export to RSS 2.0 document successful.", "Export Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
			return true;
		}
		#endregion

		#region Options
		public bool ShowOptionsDialog()
		{
			OptionsDialog od = new OptionsDialog();
			// Returns true only when the options dialog is closed with something other than
			// Cancel.
			if(od.ShowDialog()==DialogResult.Cancel)
				return false;
			return true;
		}
		#endregion

		#region Credentials
		public bool ShowCredentialsDialog(CredentialsRequestedEventArgs e)
		{
			// The return value is e.Cancel, so true means cancelled; a request that is already
			// cancelled returns at once without showing the dialog.
			if(e.Cancel)
				return true;
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms.Login upd = new Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms.Login();
			upd.Username = e.LoginId;
			upd.Password = e.Password;
			// The request's message replaces the dialog's only when it is not blank.
			if(e.Message.Trim()!="")
				upd.Message = e.Message;
			if(upd.ShowDialog(this)==DialogResult.Cancel)
				e.Cancel=true;
			else
			{
				// The plop keeps the credentials only when the user chose to save them; the
				// password is stored through DecodedValue.
				if(upd.Save)
				{
					e.Plop.LoginId = upd.Username;
					e.Plop.Password.DecodedValue = upd.Password;
				}
			}
			// The entered name and password are written back to the event args even when the user
			// cancelled.
			e.LoginId = upd.Username;
			e.Password = upd.Password;
			return e.Cancel;
		}
		#endregion

		#region New Blog Dialog
		public bool ShowNewBlogDialog()
		{
			try
			{
				// The status is switched to OpeningBlog and reverted on each exit path, the
				// exception path included.
				if(this.CurrentStatus!=StatusType.OpeningBlog)
					this.CurrentStatus=StatusType.OpeningBlog;
				Blog b = new Blog();
				bool unique=false;
				while(!unique)
				{
					bool found=false;
					// iBlogEnumerator is a shared counter incremented before each try, so numbers
					// keep rising across calls; the loop repeats until no loaded blog has the
					// name. Example: with the counter at 2 and "Untitled Blog 3" already loaded,
					// the next try is "Untitled Blog 4".
					b.Name = "Untitled Blog "+(iBlogEnumerator+=1);
					for(int i=0; i<LoadedBlogs.Count; i++)
					{
						if(LoadedBlogs[i].Name == b.Name)
						{
							found=true;
							break;
						}
					}
					if(!found)
						unique=true;
				}

				// Cancelling the description dialog abandons the blog before LoadBlog ever sees
				// it.
				if(!ShowBlogDescriptionDialog(b))
				{
					RevertStatus(StatusType.OpeningBlog);
					return false;
				}

				// The loaded blog replaces b, and the plop dialog runs before OpenBlog displays
				// it.
				b = LoadBlog(b, false);
				if(UserConfig.AutoSaveBlogs)
					b.Save();
				ShowNewPlopDialog(b);

				OpenBlog(b);
				RevertStatus(StatusType.OpeningBlog);
				return true;
			}
			catch(Exception x)
			{
				MessageBox.Show(this, x.Message);
				RevertStatus(StatusType.OpeningBlog);
				return false;
			}

		}
		#endregion

		#region OpenBlog
		public void StartOpenBlog()
		{
			if(!QueryClearBlogs())
				return;
			ShowOpenBlogDialog();
		}
		#endregion

		#region OpenBlog Dialog
		public bool ShowOpenBlogDialog()
		{
			// The status is set to OpeningBlog and reverted on every exit path below.
			if(this.CurrentStatus!=StatusType.OpeningBlog)
				this.CurrentStatus=StatusType.OpeningBlog;
			OpenFileDialog o = new OpenFileDialog();
			o.Filter = "Blog Archives (*.blog)|*.blog";
			if(o.ShowDialog() == DialogResult.Cancel)
			{
				RevertStatus(StatusType.OpeningBlog);
				return false;
			}
			else if(!File.Exists(o.FileName)) {
				MessageBox.Show(this, "File "+o.FileName+" doesn't exist!", "File not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
				RevertStatus(StatusType.OpeningBlog);
				return false;
			}
			// The extension is taken from the last dot and compared case-sensitively, so a name
			// ending in ".BLOG" falls to the default case.
			switch(o.FileName.Substring(o.FileName.LastIndexOf(".")))
			{
				case ".blog":
					try
					{
						OpenBlog(o.FileName);
						RevertStatus(StatusType.OpeningBlog);
						return true;
					} catch(Exception x) {
						string s = x.Message;
						// The stack trace is added so the message box shows where opening failed.
						s+="\r\n"+x.StackTrace;
						MessageBox.Show(this, s+"\r\n\r\n"+o.FileName, "Error while opening file", MessageBoxButtons.OK, MessageBoxIcon.Error);
						RevertStatus(StatusType.OpeningBlog);
						return false;
					}
				default:
					MessageBox.Show(this, "File type not recognized: "+o.FileName, "Not supported", MessageBoxButtons.OK, MessageBoxIcon.Error);
					RevertStatus(StatusType.OpeningBlog);
					return false;
			}
		}
		#endregion

		#region New Plop Dialog
		public bool ShowNewPlopDialog(Blog blog)
		{
			if(blog==null)
				return false;
			// The status is set to EditingPlop while plops are added and reverted once the loop
			// ends.
			if(this.CurrentStatus!=StatusType.EditingPlop)
				this.CurrentStatus=StatusType.EditingPlop;
			AddPlopDialog plopDialog = new AddPlopDialog();
			if(plopDialog.ShowDialog(this)!=DialogResult.Cancel)
			{
				foreach(PlopTypeDescriptor ptd in plopDialog.Values)
				{
					bool isCustomScripted = false;
					// Usage names that begin with the 19-character prefix "CustomScriptedPlop:"
					// carry a file path after it, and the length check needs at least one
					// character after the prefix. Example: "CustomScriptedPlop:C:\x.plop" gives
					// path "C:\x.plop".
					if(ptd.UsageName.Length>19 && ptd.UsageName.Substring(0, 19) == "CustomScriptedPlop:")
						isCustomScripted = true;
					if(!isCustomScripted)
					{
						Plop plop = blog.CreatePlop(ptd.Type.Name);
						ShowPlopDescriptionDialog(plop);
						UpdateBlogTree();
		
						if(plop.UsesConfigUI)
						{
							try
							{
								// The editor events are attached only while ShowConfigUI runs, so
								// the config UI can open this form's script and template editors;
								// they are detached right after.
								plop.ShowScriptEditor += new DescribedEventHandler(this.Plop_ShowScriptEditor);
								plop.ShowTemplateEditor += new DescribedEventHandler(this.Plop_ShowTemplateEditor);
								bool cancel = false;
								if(plop.ShowConfigUI(true, this)==DialogResult.Cancel)
									cancel=true;
								plop.ShowScriptEditor -= new DescribedEventHandler(this.Plop_ShowScriptEditor);
								plop.ShowTemplateEditor -= new DescribedEventHandler(this.Plop_ShowTemplateEditor);
								// Cancelling the config UI removes the plop that was just created.
								if(cancel)
									blog.RemovePlop(plop);
								UpdateBlogTree();
							}
							catch(Exception x)
							{
								// A config UI error is shown and the loop moves on to the next
								// selected plop type.
								MessageBox.Show(this, x.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
					else
					{
						string path = ptd.UsageName.Substring(19);
						XmlDocument xd = new XmlDocument();
						xd.Load(path);
						// The relative path from the document node matches only a root element
						// named plop.
						XmlNode xn = xd.SelectSingleNode("plop");
						blog.ImportPlop(xn);
					}
				}
			}
			RevertStatus(StatusType.EditingPlop);
			return false;
		}
		#endregion
		#endregion

		#region Editor Functions
		#region TemplateEditor
		public TemplateEditor ShowTemplateEditor(Plop plop)
		{
			// A non-null entry under the plop's Id is taken to mean an editor window exists, and
			// it is shown and activated instead of a new one being made.
			if(OpenedTemplateEditors[plop.Id] != null)
			{
				TemplateEditor te = (TemplateEditor)OpenedTemplateEditors[plop.Id];
				te.Show();
				te.Activate();
				return te;
			}
			else
			{
				TemplateEditor te = new TemplateEditor();
				// The Closed and Saved handlers are attached before the editor is registered and
				// shown.
				te.Closed+=new EventHandler(this.TemplateEditor_Closed);
				te.Saved+=new EventHandler(this.TemplateEditor_Saved);
				te.OwnerPlop = plop;
				OpenedTemplateEditors.Add(plop.Id, te);
				te.Show();
				te.Activate();
				return te;
			}
		}
		public TemplateEditor ShowTemplateEditor(TreeNode node)
		{
			// Nodes are matched from most to least specific: a template under a plop's templates
			// folder also selects that template; a templates folder or plop node opens the plop's
			// editor; a blog node uses the blog's DefaultPlop. Any other node gives null.
			if(BlogTree.IsTemplateNode(node) && BlogTree.IsTemplatesNode(node.Parent) && BlogTree.IsPlopNode(node.Parent.Parent))
			{
				Plop plop = BlogTree.PlopFromNode(node);
				if(plop!=null)
				{
					TemplateEditor te = ShowTemplateEditor(plop);
					if(te!=null)
						te.CurrentTemplate = BlogTree.TemplateFromNode(node);
					return te;
				}
			}
			else if(BlogTree.IsTemplatesNode(node) && BlogTree.IsPlopNode(node.Parent))
			{
				Plop plop = BlogTree.PlopFromNode(node);
				if(plop!=null)
				{
					TemplateEditor te = ShowTemplateEditor(plop);
					return te;
				}
			}
			else if(BlogTree.IsPlopNode(node))
			{
				Plop plop = BlogTree.PlopFromNode(node);
				if(plop!=null)
				{
					TemplateEditor te = ShowTemplateEditor(plop);
					return te;
				}
			}
			else if(BlogTree.IsBlogNode(node))
			{
				Plop plop = BlogTree.BlogFromNode(node).DefaultPlop;
				if(plop!=null)
				{
					TemplateEditor te = ShowTemplateEditor(plop);
					return te;
				}
			}
			return null;
		}
		#endregion
		#region ScriptEditor
		public ScriptEditor ShowScriptEditor(Plop plop)
		{
			// Mirrors the template editor cache, using OpenedScriptEditors keyed by plop Id.
			if(OpenedScriptEditors[plop.Id] != null)
			{
				ScriptEditor se = (ScriptEditor)OpenedScriptEditors[plop.Id];
				se.Show();
				se.Activate();
				return se;
			}
			else
			{
				ScriptEditor se = new ScriptEditor();
				se.Closed+=new EventHandler(this.ScriptEditor_Closed);
				se.Saved+=new EventHandler(this.ScriptEditor_Saved);
				se.OwnerPlop = plop;
				OpenedScriptEditors.Add(plop.Id, se);
				se.Show();
				se.Activate();
				return se;
			}
		}
		public ScriptEditor ShowScriptEditor(TreeNode node)
		{
			// Same node matching as the template version, with script and scripts nodes; a script
			// node also selects that script in the editor.
			if(BlogTree.IsScriptNode(node) && BlogTree.IsScriptsNode(node.Parent) && BlogTree.IsPlopNode(node.Parent.Parent))
			{
				Plop plop = BlogTree.PlopFromNode(node);
				if(plop!=null)
				{
					ScriptEditor se = ShowScriptEditor(plop);
					if(se!=null)
						se.CurrentScript = BlogTree.ScriptFromNode(node);
					return se;
				}
			}
			else if(BlogTree.IsScriptsNode(node) && BlogTree.IsPlopNode(node.Parent))
			{
				Plop plop = BlogTree.PlopFromNode(node);
				if(plop!=null)
				{
					ScriptEditor se = ShowScriptEditor(plop);
					return se;
				}
			}
			else if(BlogTree.IsPlopNode(node))
			{
				Plop plop = BlogTree.PlopFromNode(node);
				if(plop!=null)
				{
					ScriptEditor se = ShowScriptEditor(plop);
					return se;
				}
			}
			else if(BlogTree.IsBlogNode(node))
			{
				Plop plop = BlogTree.BlogFromNode(node).DefaultPlop;
				if(plop!=null)
				{
					ScriptEditor se = ShowScriptEditor(plop);
					return se;
				}
			}
			return null;
		}
		#endregion
		#endregion
		#region Events

		#region BlogBrowser Events
		private void BlogBrowser_SelectedArticleChanged(object sender, BlogBrowser.BlogBrowserArticleChangedEventArgs e)
		{
				// The status text becomes "blog name: article title" for the newly selected
				// article.
				this.CurrentStatus=StatusType.BrowsingArticles;
				TempStatusText = e.SelectedArticle.OwnerBlog.Name+": "+e.SelectedArticle.Title;
				UpdateView();
		}
		
		private void BlogBrowser_StatusTextChange(object sender, StatusUpdateEventArgs e)
		{
			// Only events from the currently selected control reach the status bar. A Progress of
			// -1 means no percentage, so the exact text "Loaded." reverts the status only when no
			// percentage was added. Example: "Loading" with progress 40 shows "Loading (40%)".
			if(SelectedControl == (Control)sender)
			{
				string s = e.Status;
				if(e.Progress > -1)
					s = s+" ("+e.Progress+"%)";
				Progress = e.Progress;
				TempStatusText = s;
				if(s=="Loaded.")
				{
					RevertStatus();
				}
				else
				{
					// Any other status text moves an idle form into BrowsingArticles.
					if(CurrentStatus == StatusType.Idle)
						CurrentStatus = StatusType.BrowsingArticles;
				}
			}
		}
		#endregion
		#endregion
		#endregion
		#endregion
	}
}
