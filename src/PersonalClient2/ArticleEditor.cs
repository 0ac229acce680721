/*
 * Edits one blog article in a window: it loads the article's fields into controls, lets the user
 * edit the body either in a rich HTML control or as raw markup in a plain text box, and writes
 * everything back on save. Setting Article subscribes to the article's change events and calls
 * ResetArticle, which fills the controls, rebuilds the blog and category lists, adds a tab for
 * each plop with a ShowArticleUI script, and clears the dirty flag. Toolbar buttons and menu
 * commands call the same public editing methods, and each of those checks TextMode to decide
 * whether to act on the text box or on the rich control's selection. UpdateView refreshes toolbar
 * state after actions, and sets ResettingView so combo-box handlers don't apply edits while it
 * runs. Save copies the controls into the article through UpdateToArticle and then saves the
 * owning blog. Closing asks about unsaved changes and detaches event handlers.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using System.Diagnostics;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using mshtml;

using Galvirel.Controls;
using Galvirel.DHTMLTextBox;
using Galvirel.Applications.Util;
using Galvirel.Applications.Util.Menuing;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Summary description for ArticleEditor.
	/// </summary>
	public class ArticleEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Rich HTML editing surface, visible only outside text mode; txtEditor holds the raw
		/// markup instead, and TextMode shows exactly one of them at a time.
		/// </summary>
		private Galvirel.DHTMLTextBox.DHTMLTextBox Editor;
		private System.Windows.Forms.ToolBarButton tbbPostClose;
		private System.Windows.Forms.ToolBarButton tbbPost;
		private System.Windows.Forms.ToolBarButton tbbSave;
		private System.Windows.Forms.ToolBarButton tbbBrowse;
		private System.Windows.Forms.ToolBarButton tbbAlignLeft;
		private System.Windows.Forms.ToolBarButton tbbAlignRight;
		private System.Windows.Forms.ToolBarButton tbbAlignCenter;
		private System.Windows.Forms.ToolBarButton tbbSep6;
		private System.Windows.Forms.ToolBarButton tbbDel;
		private System.Windows.Forms.ToolBarButton tbbDelete;
		private System.Windows.Forms.Label lblUrlInfo;
		private System.Windows.Forms.ToolBarButton tbbSep2b;
		private System.Windows.Forms.ToolBarButton tbbBulletedList;
		private System.Windows.Forms.ToolBarButton tbbOrderedList;
		private Crownwood.Magic.Menus.MenuControl EditorMenu;
		private System.Windows.Forms.ToolBar MainToolbar;
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lblBlog;
		private System.Windows.Forms.ComboBox cboCategory;
		private System.Windows.Forms.Label lblCategory;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.TextBox txtAuthor;
		private System.Windows.Forms.Label lblCreateDate;
		private System.Windows.Forms.DateTimePicker dtCreateDate;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cboSignificance;
		private System.Windows.Forms.Label lblSignificance;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.ComboBox cboBlog;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label lblFont;
		private System.Windows.Forms.ComboBox cboFont;
		private System.Windows.Forms.Label lblSize;
		private System.Windows.Forms.ComboBox cboFontSize;
		private Crownwood.Magic.Controls.TabControl EditorTabs;
		private Crownwood.Magic.Controls.TabPage Tab_Content;
		private System.Windows.Forms.TabControl EditorModeTabs;
		private System.Windows.Forms.TabPage WYSIWYGModeTab;
		private System.Windows.Forms.TabPage HTMLModeTab;
		private Crownwood.Magic.Controls.TabPage Tab_Options;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Label lblUrl;
		private System.Windows.Forms.TextBox txtUrl;
		private System.Windows.Forms.Label lblLanguage;
		private System.Windows.Forms.ComboBox cboLanguage;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.CheckBox chkUseSummary;
		private System.Windows.Forms.Button cmdCopySummaryText;
		private System.Windows.Forms.TextBox txtSummary;
		/// <summary>
		/// Created once with the form, so the colour last picked stays selected the next time
		/// EditFontColor opens it.
		/// </summary>
		private System.Windows.Forms.ColorDialog clrDlg = new ColorDialog();
		private System.Windows.Forms.TextBox txtEditor;
		private System.Windows.Forms.ToolBar EditToolbar;
		private System.Windows.Forms.ToolBarButton tbbCut;
		private System.Windows.Forms.ToolBarButton tbbCopy;
		private System.Windows.Forms.ToolBarButton tbbPaste;
		private System.Windows.Forms.ToolBarButton tbbSep0;
		private System.Windows.Forms.ToolBarButton tbbBold;
		private System.Windows.Forms.ToolBarButton tbbItalic;
		private System.Windows.Forms.ToolBarButton tbbUnderline;
		private System.Windows.Forms.ToolBarButton tbbSep1;
		private System.Windows.Forms.ToolBarButton tbbOutdent;
		private System.Windows.Forms.ToolBarButton tbbIndent;
		private System.Windows.Forms.ToolBarButton tbbSep2;
		private System.Windows.Forms.ToolBarButton tbbFontColor;
		private System.Windows.Forms.ToolBarButton tbbSep3;
		private System.Windows.Forms.ToolBarButton tbbTable;
		private System.Windows.Forms.ToolBarButton tbbHyperlink;
		private System.Windows.Forms.ToolBarButton tbbImage;
		private System.Windows.Forms.ToolBarButton tbbSep4;
		private System.Windows.Forms.ToolBarButton tbbWMP;
		private System.Windows.Forms.Button cmdAuthor;
		/// <summary>
		/// Ticks every 500 ms (set in InitializeComponent) and hides the author button unless it is
		/// being pressed.
		/// </summary>
		private System.Windows.Forms.Timer cmdAuthorTimer;
		private System.Windows.Forms.ImageList Images16;

		/// <summary>
		/// Raised first by DeleteArticle; a handler that sets Handled takes over the deletion, and
		/// the editor's own prompts are skipped.
		/// </summary>
		public event Galvirel.Applications.PowerBlog.BlogObjects.Article.ArticleEventHandler RequestDeleteArticle;

		/// <summary>
		/// Can be supplied by the two-argument constructor, is created empty on first read of
		/// Blogs, and is dropped when the form closes.
		/// </summary>
		private Galvirel.Applications.PowerBlog.BlogObjects.Collections.BlogCollection clnBlogs = null;
		private bool bTextMode = false;
		/// <summary>
		/// Backs Dirty. txtTitle_Leave writes this field directly, which skips the window-title
		/// refresh that the Dirty setter does.
		/// </summary>
		private bool bDirty = false;
		private Galvirel.Applications.PowerBlog.BlogObjects.Article baArticle = null;

		/// <summary>
		/// The getter creates an empty collection on first use. The setter replaces the collection
		/// and rebuilds the blog combo at once.
		/// </summary>
		public Galvirel.Applications.PowerBlog.BlogObjects.Collections.BlogCollection Blogs 
		{
			get
			{
				if(clnBlogs==null) clnBlogs = new Galvirel.Applications.PowerBlog.BlogObjects.Collections.BlogCollection();
				return clnBlogs;
			}
			set
			{
				clnBlogs = value;
				ResetBlogList();
			}
		}
		/// <summary>
		/// Author details are kept here until UpdateToArticle copies them to the article. Each
		/// setter calls ResetAuthor so the author box shows the current state.
		/// </summary>
		private string author="", authorEmail="", authorUrl="", authorNickname="";
		public string Author
		{
			get
			{
				return author;
			}
			set
			{
				author = value;
				ResetAuthor();
			}
		}
		public string AuthorEmail
		{
			get
			{
				return authorEmail;
			}
			set
			{
				authorEmail = value;
				ResetAuthor();
			}
		}
		public string AuthorUrl
		{
			get
			{
				return authorUrl;
			}
			set
			{
				authorUrl = value;
				ResetAuthor();
			}
		}
		public string AuthorNickname
		{
			get
			{
				return authorNickname;
			}
			set
			{
				authorNickname = value;
				ResetAuthor();
			}
		}

		/// <summary>
		/// Wrapped around the text-box selection by ToggleBold and ToggleItalic in text mode; the
		/// start-tag lengths are also used to place the selection back inside the tags.
		/// </summary>
		public string BoldTagStart = "<STRONG>";
		public string BoldTagEnd = "</STRONG>";
		public string ItalicTagStart = "<EM>";
		public string ItalicTagEnd = "</EM>";

		/// <summary>
		/// An underlined author box means extra author details exist, and txtAuthor_MouseUp treats
		/// an underlined box as a link to the description dialog. Here the underline also requires
		/// a non-empty author name.
		/// </summary>
		private void ResetAuthor()
		{
			this.txtAuthor.Text = author;
			if(author != "" && (authorEmail!=""||authorUrl!=""||authorNickname!=""))
			{
				txtAuthor.Font = new Font(txtAuthor.Font.FontFamily.Name, txtAuthor.Font.Size, FontStyle.Underline);
			}
			else
			{
				txtAuthor.Font = new Font(txtAuthor.Font.FontFamily.Name, txtAuthor.Font.Size, FontStyle.Regular);					
			}
		}

		/// <summary>
		/// Set by the Article setter to blog id + "_" + article id + "_EDITOR"; for blog "b1" and
		/// article "a7" this is "b1_a7_EDITOR". Article_SettingChanged rebuilds it when the
		/// article's id changes.
		/// </summary>
		private string sId = "";
		public string Id
		{
			get
			{
				return this.sId;
			}
			set
			{
				string oldId = this.sId;
				this.sId = value;
			}
		}

		/// <summary>
		/// The mode switch copies the body across: leaving text mode pushes the text box into
		/// Editor.Html, and entering it pulls Editor.Html into the text box with the caret at the
		/// start. bTextMode changes only after the copy succeeds, so a failure leaves the old mode
		/// recorded.
		/// </summary>
		public bool TextMode
		{
			get
			{
				return bTextMode;
			}
			set
			{
				try
				{
					if(!value)
					{
						this.Editor.Html = this.txtEditor.Text;
						this.Editor.Show();
						this.txtEditor.Hide();
					}
					else if(value==true)
					{
						this.txtEditor.Text = this.Editor.Html;
						this.Editor.Hide();
						this.txtEditor.Show();
						this.txtEditor.SelectionStart = 0;
						this.txtEditor.SelectionLength = 0;
					}
					bTextMode = value;
					UpdateView();
				}
				catch(Exception ex)
				{
					// The message includes the stack trace; the inner try keeps a failure to show
					// the box from escaping the property setter.
					string s = ex.Message;
					s = s + "\r\n" + ex.StackTrace;
					try
					{
						MessageBox.Show(this, "An error occurred: " + s, "Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					catch{}
				}
			}
		}
		/// <summary>
		/// The exact delegate instances are kept so they can be removed when Article is replaced or
		/// the form closes.
		/// </summary>
		private StringModifiedEventHandler ehArticle_SettingChanged = null;
		private ElementModifiedEventHandler ehArticle_Changed = null;

		public Galvirel.Applications.PowerBlog.BlogObjects.Article Article 
		{
			get
			{
				return baArticle;
			}
			set
			{
				// Detaches from the previous article before subscribing to the new one, so the old
				// article's events no longer mark this editor dirty.
				if(baArticle!=null)
				{
					if(ehArticle_SettingChanged!=null)
					{
						baArticle.SettingChanged -= ehArticle_SettingChanged;
						baArticle.Changed -= ehArticle_Changed;
					}
				}
				baArticle = value;
				// Requires a non-null article with an OwnerBlog, because both are dereferenced
				// here before anything else.
				Id = baArticle.OwnerBlog.Id + "_" + this.baArticle.Id + "_EDITOR";
				this.ehArticle_SettingChanged = new StringModifiedEventHandler(Article_SettingChanged);
				this.baArticle.SettingChanged += ehArticle_SettingChanged;
				this.ehArticle_Changed = new ElementModifiedEventHandler(Article_Changed);
				this.baArticle.Changed += ehArticle_Changed;
				ResetArticle();
			}
		}


		/// <summary>
		/// this() builds every control first, because the Article setter writes straight into them.
		/// </summary>
		public ArticleEditor(Article art)
			: this()
		{
			Article = art;
		}

		public ArticleEditor(Article art, Galvirel.Applications.PowerBlog.BlogObjects.Collections.BlogCollection blogs)
			: this()
		{
			// Sets the field rather than the property, so the blog list is not built before an
			// article exists; the Article setter's ResetArticle builds it afterwards.
			this.clnBlogs = blogs;
			Article = art;
		}


		/// <summary>
		/// Keeps subscriptions by key. The "__BlogCollection" entry makes sure CollectionChanged is
		/// subscribed only once, and ArticleEditor_Closed uses the stored delegate to unsubscribe.
		/// </summary>
		private Hashtable BlogChangedEventHandlers = new Hashtable();
		/// <summary>
		/// Refreshes the combo only for a "Modified" change whose element is "Name", i.e. a blog
		/// rename; other changes are ignored.
		/// </summary>
		private void Blogs_BlogChanged(object sender, ElementModifiedEventArgs e)
		{
			if(e.ChangeDescription == "Modified")
			{
				if(e.ElementName == "Name") ResetBlogList();
			}
		}
		private void Blogs_BlogCollectionChanged(object sender, EventArgs e)
		{
			ResetBlogList();
		}
		/// <summary>
		/// Does nothing until an article is set. First makes sure the article's owner blog is in
		/// the collection, compared by Id, adding it if missing. Then it refills the combo with the
		/// blog names and selects the owner's name. Because the owner was just ensured present, the
		/// loop always runs at least once, so the collection subscription is always made.
		/// </summary>
		public void ResetBlogList()
		{
			if(baArticle==null) return;
			bool isInCollection = false;
			for(int i=0; i<Blogs.Count; i++)
			{
				if(Blogs[i].Id == baArticle.OwnerBlog.Id) isInCollection = true;
			}
			if(!isInCollection) Blogs.Add(this.Article.OwnerBlog);
			cboBlog.Items.Clear();
			for(int i=0; i<Blogs.Count; i++)
			{
				this.cboBlog.Items.Add(Blogs[i].Name);
				if(BlogChangedEventHandlers["__BlogCollection"]==null)
				{
					EventHandler ehCollectionChanged = new EventHandler(Blogs_BlogCollectionChanged);
					Blogs.CollectionChanged += ehCollectionChanged;
					BlogChangedEventHandlers.Add("__BlogCollection", ehCollectionChanged);
				}
			}
			this.cboBlog.Text = this.Article.OwnerBlog.Name;
		}

		public void ResetArticle()
		{
			// ResetBlogList runs first so the owner blog is listed before any other control is
			// filled.
			ResetBlogList();
			Article art = Article;
			this.Author = art.Author;
			this.AuthorEmail = art.AuthorEmail;
			this.AuthorNickname = art.AuthorNickname;
			this.AuthorUrl = art.AuthorUrl;
			this.txtAuthor.Text = art.Author;
			// Unlike ResetAuthor, the underline here depends only on email, nickname or URL and
			// not on whether the author name is empty.
			if(art.AuthorEmail!="" || art.AuthorNickname!="" || art.AuthorUrl!="")
				this.txtAuthor.Font = new Font(this.txtAuthor.Font, FontStyle.Underline);
			else
				this.txtAuthor.Font = new Font(this.txtAuthor.Font, FontStyle.Regular);
			this.txtTitle.Text = art.Title;
			// The stored date string is parsed for the picker, and the display pattern is rebuilt
			// from the current culture's short date and short time patterns, replacing the fixed
			// designer pattern.
			this.dtCreateDate.Value = MiscUtil.ParseDateTime(art.CreateDate);
			this.dtCreateDate.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + 
				CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			this.cboSignificance.Text = art.Significance;
			this.chkUseSummary.Checked = art.UseSummaryDescription;
			this.txtSummary.Text = art.Description;
			this.txtUrl.Text = art.Url;
			// The hint label only covers the URL box while the box is empty.
			if(this.txtUrl.Text == "")
				this.lblUrlInfo.Visible = true;
			else
				this.lblUrlInfo.Visible = false;
			this.cboLanguage.Text = art.Language;
			// Both editors receive the body so whichever one is visible shows the current text.
			this.Editor.Reset(art.Body);
			this.txtEditor.Text = art.Body;


			// Builds the category list from the non-empty categories of every article in the owner
			// blog, each added once, in first-seen order; the duplicate check is a linear scan of
			// the items added so far.
			this.cboCategory.Items.Clear();
			for(int i=0; i<art.OwnerBlog.Articles.Count; i++)
			{
				Article a = art.OwnerBlog.Articles[i];
				if(a.Category!="")
				{
					bool bIsInCat = false;
					string cat = a.Category;
					for(int c=0; c<this.cboCategory.Items.Count; c++)
					{
						if(this.cboCategory.Items[c].ToString() == cat)
							bIsInCat = true;
					}
					if(!bIsInCat)
						this.cboCategory.Items.Add(cat);
				}
			}
			this.cboCategory.Text = art.Category;

			// The first two tabs (Content and Options) come from the designer; plop tabs left over
			// from an earlier load are removed from the end before new ones are built.
			while(EditorTabs.TabPages.Count>2)
			{
				EditorTabs.TabPages.RemoveAt(EditorTabs.TabPages.Count-1);
			}

			// Only plops whose ShowArticleUI script exists and is non-empty get a settings tab.
			for(int i=0; i<art.OwnerBlog.Plops.Count; i++)
			{
				Plop plop = art.OwnerBlog.Plops[i];
				if(plop.Scripts["ShowArticleUI"]!=null)
				{
					if(plop.Scripts["ShowArticleUI"].Value != "")
					{
						CreatePlopConfigUI(plop);
					}
				}
			}
			// Cleared last so any dirty marks raised while the controls were filled are discarded;
			// the setter also refreshes the window title.
			Dirty = false;

		}

		/// <summary>
		/// Repeats the script checks, so a direct call with a plop that lacks ShowArticleUI adds
		/// nothing. Otherwise it adds a tab named after the plop, holding a settings browser docked
		/// to fill it, with placeholder HTML and the plop's show and save scripts. SaveArticleUI
		/// may be null; UpdateToArticle checks for that before running it.
		/// </summary>
		private void CreatePlopConfigUI(Plop plop)
		{
			if(plop==null) return;
			Script showArticleUIScript = plop.Scripts["ShowArticleUI"];
			if(showArticleUIScript==null) return;
			if(showArticleUIScript.Value=="") return;
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms.CustomSettingsBrowser sb = new CustomSettingsBrowser();
			Crownwood.Magic.Controls.TabPage tp = new Crownwood.Magic.Controls.TabPage(plop.Name);
			EditorTabs.TabPages.Add(tp);
			tp.Controls.Add(sb);
			sb.Dock = System.Windows.Forms.DockStyle.Fill;
			sb.InitialHtml = "<h5>No Settings Configured</h5>\r\n" +
				"<p>This plop has no custom settings.</p>" +
				"<p>(Developers: Custom settings are achieved with the <b>ShowArticleUI</b> and <b>SaveArticleUI</b> " +
				"scripts by automating the <b>SettingsBrowser</b> WebBrowser control object.)</p>";
			sb.Location = new System.Drawing.Point(0, 0);
			sb.Plop = plop;
			sb.Blog = plop.OwnerBlog;
			sb.Article = this.Article;
			sb.ShowScript = showArticleUIScript;
			sb.SaveScript = plop.Scripts["SaveArticleUI"];
		}

#pragma warning disable

		/// <summary>
		/// Fills the font combo once per form; the lines below it depend on InitializeComponent
		/// having created the controls.
		/// </summary>
		public		ArticleEditor()
		{
			InitializeComponent();
			// "[Default Font]" is the first entry, followed by every system font name.
			this.cboFont.Items.Add("[Default Font]");
			for(int i=0; i<App.SystemFonts.Length; i++)
			{
				System.Drawing.FontFamily fam = (FontFamily)App.SystemFonts.GetValue(i);
				this.cboFont.Items.Add(fam.Name);
			}
			this.cboLanguage.SelectedText = "en-us";

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		private bool bDisposing = false;
		/// <summary>
		/// Stores the disposing flag first so UpdateView returns early while tabs are torn down.
		/// Removing tabs can raise selection events that would otherwise touch controls being
		/// disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			bDisposing = disposing;
			if( disposing && components != null )
			{
				// Starts at index 2 to skip the two designer tabs, and removes at most one
				// settings browser from each plop tab.
				for(int i=2; i<EditorTabs.TabPages.Count; i++)
				{
					for(int c=0; c<EditorTabs.TabPages[i].Controls.Count; c++)
					{
						if(EditorTabs.TabPages[i].Controls[c].GetType()==typeof(Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms.CustomSettingsBrowser))
						{
							EditorTabs.TabPages[i].Controls.RemoveAt(c);
							break;
						}
					}
				}
				// Goes backwards so the remaining indices stay valid, selecting each tab before
				// removing it.
				for(int i=EditorTabs.TabPages.Count-1; i>=0; i--)
				{
					EditorTabs.SelectedTab = EditorTabs.TabPages[i];
					EditorTabs.TabPages.RemoveAt(i);
				}

				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ArticleEditor));
			this.EditorMenu = new Crownwood.Magic.Menus.MenuControl();
			this.MainToolbar = new System.Windows.Forms.ToolBar();
			this.tbbPostClose = new System.Windows.Forms.ToolBarButton();
			this.tbbPost = new System.Windows.Forms.ToolBarButton();
			this.tbbSave = new System.Windows.Forms.ToolBarButton();
			this.tbbBrowse = new System.Windows.Forms.ToolBarButton();
			this.tbbDelete = new System.Windows.Forms.ToolBarButton();
			this.Images16 = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.lblSignificance = new System.Windows.Forms.Label();
			this.cboSignificance = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.cmdAuthor = new System.Windows.Forms.Button();
			this.txtAuthor = new System.Windows.Forms.TextBox();
			this.lblCreateDate = new System.Windows.Forms.Label();
			this.dtCreateDate = new System.Windows.Forms.DateTimePicker();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cboBlog = new System.Windows.Forms.ComboBox();
			this.lblCategory = new System.Windows.Forms.Label();
			this.cboCategory = new System.Windows.Forms.ComboBox();
			this.lblBlog = new System.Windows.Forms.Label();
			this.EditToolbar = new System.Windows.Forms.ToolBar();
			this.tbbCut = new System.Windows.Forms.ToolBarButton();
			this.tbbCopy = new System.Windows.Forms.ToolBarButton();
			this.tbbPaste = new System.Windows.Forms.ToolBarButton();
			this.tbbDel = new System.Windows.Forms.ToolBarButton();
			this.tbbSep0 = new System.Windows.Forms.ToolBarButton();
			this.tbbBold = new System.Windows.Forms.ToolBarButton();
			this.tbbItalic = new System.Windows.Forms.ToolBarButton();
			this.tbbUnderline = new System.Windows.Forms.ToolBarButton();
			this.tbbSep1 = new System.Windows.Forms.ToolBarButton();
			this.tbbAlignLeft = new System.Windows.Forms.ToolBarButton();
			this.tbbAlignCenter = new System.Windows.Forms.ToolBarButton();
			this.tbbAlignRight = new System.Windows.Forms.ToolBarButton();
			this.tbbSep6 = new System.Windows.Forms.ToolBarButton();
			this.tbbOutdent = new System.Windows.Forms.ToolBarButton();
			this.tbbIndent = new System.Windows.Forms.ToolBarButton();
			this.tbbSep2 = new System.Windows.Forms.ToolBarButton();
			this.tbbBulletedList = new System.Windows.Forms.ToolBarButton();
			this.tbbOrderedList = new System.Windows.Forms.ToolBarButton();
			this.tbbSep2b = new System.Windows.Forms.ToolBarButton();
			this.tbbFontColor = new System.Windows.Forms.ToolBarButton();
			this.tbbSep3 = new System.Windows.Forms.ToolBarButton();
			this.tbbTable = new System.Windows.Forms.ToolBarButton();
			this.tbbHyperlink = new System.Windows.Forms.ToolBarButton();
			this.tbbImage = new System.Windows.Forms.ToolBarButton();
			this.tbbSep4 = new System.Windows.Forms.ToolBarButton();
			this.tbbWMP = new System.Windows.Forms.ToolBarButton();
			this.panel5 = new System.Windows.Forms.Panel();
			this.cboFontSize = new System.Windows.Forms.ComboBox();
			this.lblSize = new System.Windows.Forms.Label();
			this.cboFont = new System.Windows.Forms.ComboBox();
			this.lblFont = new System.Windows.Forms.Label();
			this.EditorTabs = new Crownwood.Magic.Controls.TabControl();
			this.Tab_Content = new Crownwood.Magic.Controls.TabPage();
			this.Editor = new Galvirel.DHTMLTextBox.DHTMLTextBox();
			this.txtEditor = new System.Windows.Forms.TextBox();
			this.EditorModeTabs = new System.Windows.Forms.TabControl();
			this.WYSIWYGModeTab = new System.Windows.Forms.TabPage();
			this.HTMLModeTab = new System.Windows.Forms.TabPage();
			this.Tab_Options = new Crownwood.Magic.Controls.TabPage();
			this.txtSummary = new System.Windows.Forms.TextBox();
			this.panel7 = new System.Windows.Forms.Panel();
			this.cmdCopySummaryText = new System.Windows.Forms.Button();
			this.chkUseSummary = new System.Windows.Forms.CheckBox();
			this.panel6 = new System.Windows.Forms.Panel();
			this.lblUrlInfo = new System.Windows.Forms.Label();
			this.txtUrl = new System.Windows.Forms.TextBox();
			this.lblLanguage = new System.Windows.Forms.Label();
			this.cboLanguage = new System.Windows.Forms.ComboBox();
			this.lblUrl = new System.Windows.Forms.Label();
			this.cmdAuthorTimer = new System.Windows.Forms.Timer(this.components);
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel5.SuspendLayout();
			this.EditorTabs.SuspendLayout();
			this.Tab_Content.SuspendLayout();
			this.EditorModeTabs.SuspendLayout();
			this.Tab_Options.SuspendLayout();
			this.panel7.SuspendLayout();
			this.panel6.SuspendLayout();
			this.SuspendLayout();
			// 
			// EditorMenu
			// 
			this.EditorMenu.AnimateStyle = Crownwood.Magic.Menus.Animation.System;
			this.EditorMenu.AnimateTime = 100;
			this.EditorMenu.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.EditorMenu.Direction = Crownwood.Magic.Common.Direction.Horizontal;
			this.EditorMenu.Dock = System.Windows.Forms.DockStyle.Top;
			this.EditorMenu.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.EditorMenu.HighlightTextColor = System.Drawing.SystemColors.MenuText;
			this.EditorMenu.Location = new System.Drawing.Point(3, 3);
			this.EditorMenu.Name = "EditorMenu";
			this.EditorMenu.Size = new System.Drawing.Size(594, 25);
			this.EditorMenu.Style = Crownwood.Magic.Common.VisualStyle.IDE;
			this.EditorMenu.TabIndex = 0;
			this.EditorMenu.TabStop = false;
			this.EditorMenu.Text = "menuControl1";
			// 
			// MainToolbar
			// 
			this.MainToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.MainToolbar.AutoSize = false;
			this.MainToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.tbbPostClose,
																							this.tbbPost,
																							this.tbbSave,
																							this.tbbBrowse,
																							this.tbbDelete});
			this.MainToolbar.ButtonSize = new System.Drawing.Size(70, 36);
			this.MainToolbar.Divider = false;
			this.MainToolbar.DropDownArrows = true;
			this.MainToolbar.ImageList = this.Images16;
			this.MainToolbar.Location = new System.Drawing.Point(3, 28);
			this.MainToolbar.Name = "MainToolbar";
			this.MainToolbar.ShowToolTips = true;
			this.MainToolbar.Size = new System.Drawing.Size(594, 40);
			this.MainToolbar.TabIndex = 1;
			this.MainToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.MainToolbar_ButtonClick);
			// 
			// tbbPostClose
			// 
			this.tbbPostClose.ImageIndex = 29;
			this.tbbPostClose.Tag = "PostClose";
			this.tbbPostClose.Text = "Post && Close";
			// 
			// tbbPost
			// 
			this.tbbPost.ImageIndex = 27;
			this.tbbPost.Tag = "Post";
			this.tbbPost.Text = "Post";
			// 
			// tbbSave
			// 
			this.tbbSave.ImageIndex = 22;
			this.tbbSave.Tag = "Save";
			this.tbbSave.Text = "Save";
			// 
			// tbbBrowse
			// 
			this.tbbBrowse.ImageIndex = 28;
			this.tbbBrowse.Tag = "Browse";
			this.tbbBrowse.Text = "Browse";
			// 
			// tbbDelete
			// 
			this.tbbDelete.ImageIndex = 19;
			this.tbbDelete.Tag = "Delete";
			this.tbbDelete.Text = "Delete";
			this.tbbDelete.ToolTipText = "Delete Blog Article";
			// 
			// Images16
			// 
			this.Images16.ImageSize = new System.Drawing.Size(16, 16);
			this.Images16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Images16.ImageStream")));
			this.Images16.TransparentColor = System.Drawing.Color.Silver;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(3, 68);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(594, 71);
			this.panel1.TabIndex = 2;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.txtTitle);
			this.panel4.Controls.Add(this.lblSignificance);
			this.panel4.Controls.Add(this.cboSignificance);
			this.panel4.Controls.Add(this.label1);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 48);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(594, 24);
			this.panel4.TabIndex = 2;
			// 
			// txtTitle
			// 
			this.txtTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtTitle.Location = new System.Drawing.Point(56, 0);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(338, 21);
			this.txtTitle.TabIndex = 0;
			this.txtTitle.Text = "";
			this.txtTitle.Leave += new System.EventHandler(this.txtTitle_Leave);
			// 
			// lblSignificance
			// 
			this.lblSignificance.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblSignificance.Location = new System.Drawing.Point(394, 0);
			this.lblSignificance.Name = "lblSignificance";
			this.lblSignificance.Size = new System.Drawing.Size(72, 24);
			this.lblSignificance.TabIndex = 3;
			this.lblSignificance.Text = "Significance:";
			this.lblSignificance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboSignificance
			// 
			this.cboSignificance.Dock = System.Windows.Forms.DockStyle.Right;
			this.cboSignificance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSignificance.Items.AddRange(new object[] {
																 "High",
																 "Normal",
																 "Low"});
			this.cboSignificance.Location = new System.Drawing.Point(466, 0);
			this.cboSignificance.Name = "cboSignificance";
			this.cboSignificance.Size = new System.Drawing.Size(128, 21);
			this.cboSignificance.TabIndex = 12;
			this.cboSignificance.SelectedIndexChanged += new System.EventHandler(this.cboSignificance_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Left;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 24);
			this.label1.TabIndex = 0;
			this.label1.Text = " Title:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.cmdAuthor);
			this.panel3.Controls.Add(this.txtAuthor);
			this.panel3.Controls.Add(this.lblCreateDate);
			this.panel3.Controls.Add(this.dtCreateDate);
			this.panel3.Controls.Add(this.lblAuthor);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 24);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(594, 24);
			this.panel3.TabIndex = 1;
			// 
			// cmdAuthor
			// 
			this.cmdAuthor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdAuthor.Location = new System.Drawing.Point(1, 2);
			this.cmdAuthor.Name = "cmdAuthor";
			this.cmdAuthor.Size = new System.Drawing.Size(50, 20);
			this.cmdAuthor.TabIndex = 4;
			this.cmdAuthor.Text = "Author:";
			this.cmdAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmdAuthor.Visible = false;
			this.cmdAuthor.Click += new System.EventHandler(this.cmdAuthor_Click);
			this.cmdAuthor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cmdAuthor_MouseMove);
			this.cmdAuthor.MouseLeave += new System.EventHandler(this.cmdAuthor_MouseLeave);
			this.cmdAuthor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmdAuthor_MouseDown);
			// 
			// txtAuthor
			// 
			this.txtAuthor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtAuthor.Location = new System.Drawing.Point(56, 0);
			this.txtAuthor.Name = "txtAuthor";
			this.txtAuthor.Size = new System.Drawing.Size(274, 21);
			this.txtAuthor.TabIndex = 9;
			this.txtAuthor.Text = "";
			this.txtAuthor.MouseEnter += new System.EventHandler(this.txtAuthor_MouseEnter);
			this.txtAuthor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtAuthor_MouseUp);
			// 
			// lblCreateDate
			// 
			this.lblCreateDate.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblCreateDate.Location = new System.Drawing.Point(330, 0);
			this.lblCreateDate.Name = "lblCreateDate";
			this.lblCreateDate.Size = new System.Drawing.Size(72, 24);
			this.lblCreateDate.TabIndex = 2;
			this.lblCreateDate.Text = "Create Date:   ";
			this.lblCreateDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dtCreateDate
			// 
			this.dtCreateDate.CustomFormat = "M/d/yyyy h:mm:ss tt";
			this.dtCreateDate.Dock = System.Windows.Forms.DockStyle.Right;
			this.dtCreateDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtCreateDate.Location = new System.Drawing.Point(402, 0);
			this.dtCreateDate.Name = "dtCreateDate";
			this.dtCreateDate.Size = new System.Drawing.Size(192, 21);
			this.dtCreateDate.TabIndex = 11;
			this.dtCreateDate.ValueChanged += new System.EventHandler(this.dtCreateDate_ValueChanged);
			// 
			// lblAuthor
			// 
			this.lblAuthor.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblAuthor.Location = new System.Drawing.Point(0, 0);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(56, 24);
			this.lblAuthor.TabIndex = 0;
			this.lblAuthor.Text = " Author:";
			this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAuthor.MouseEnter += new System.EventHandler(this.lblAuthor_MouseEnter);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.cboBlog);
			this.panel2.Controls.Add(this.lblCategory);
			this.panel2.Controls.Add(this.cboCategory);
			this.panel2.Controls.Add(this.lblBlog);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(594, 24);
			this.panel2.TabIndex = 0;
			// 
			// cboBlog
			// 
			this.cboBlog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cboBlog.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboBlog.Enabled = false;
			this.cboBlog.Location = new System.Drawing.Point(56, 0);
			this.cboBlog.Name = "cboBlog";
			this.cboBlog.Size = new System.Drawing.Size(274, 21);
			this.cboBlog.TabIndex = 8;
			this.cboBlog.SelectedIndexChanged += new System.EventHandler(this.cboBlog_SelectedIndexChanged);
			// 
			// lblCategory
			// 
			this.lblCategory.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblCategory.Location = new System.Drawing.Point(330, 0);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(72, 24);
			this.lblCategory.TabIndex = 2;
			this.lblCategory.Text = "Category:";
			this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboCategory
			// 
			this.cboCategory.Dock = System.Windows.Forms.DockStyle.Right;
			this.cboCategory.Location = new System.Drawing.Point(402, 0);
			this.cboCategory.Name = "cboCategory";
			this.cboCategory.Size = new System.Drawing.Size(192, 21);
			this.cboCategory.TabIndex = 10;
			this.cboCategory.Leave += new System.EventHandler(this.cboCategory_Leave);
			// 
			// lblBlog
			// 
			this.lblBlog.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblBlog.Location = new System.Drawing.Point(0, 0);
			this.lblBlog.Name = "lblBlog";
			this.lblBlog.Size = new System.Drawing.Size(56, 24);
			this.lblBlog.TabIndex = 0;
			this.lblBlog.Text = " Blog:";
			this.lblBlog.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EditToolbar
			// 
			this.EditToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.EditToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbbCut,
																						   this.tbbCopy,
																						   this.tbbPaste,
																						   this.tbbDel,
																						   this.tbbSep0,
																						   this.tbbBold,
																						   this.tbbItalic,
																						   this.tbbUnderline,
																						   this.tbbSep1,
																						   this.tbbAlignLeft,
																						   this.tbbAlignCenter,
																						   this.tbbAlignRight,
																						   this.tbbSep6,
																						   this.tbbOutdent,
																						   this.tbbIndent,
																						   this.tbbSep2,
																						   this.tbbBulletedList,
																						   this.tbbOrderedList,
																						   this.tbbSep2b,
																						   this.tbbFontColor,
																						   this.tbbSep3,
																						   this.tbbTable,
																						   this.tbbHyperlink,
																						   this.tbbImage,
																						   this.tbbSep4,
																						   this.tbbWMP});
			this.EditToolbar.Divider = false;
			this.EditToolbar.DropDownArrows = true;
			this.EditToolbar.ImageList = this.Images16;
			this.EditToolbar.Location = new System.Drawing.Point(3, 139);
			this.EditToolbar.Name = "EditToolbar";
			this.EditToolbar.ShowToolTips = true;
			this.EditToolbar.Size = new System.Drawing.Size(594, 26);
			this.EditToolbar.TabIndex = 3;
			this.EditToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.EditToolbar_ButtonClick);
			// 
			// tbbCut
			// 
			this.tbbCut.ImageIndex = 0;
			this.tbbCut.Tag = "Cut";
			this.tbbCut.ToolTipText = "Cut";
			// 
			// tbbCopy
			// 
			this.tbbCopy.ImageIndex = 1;
			this.tbbCopy.Tag = "Copy";
			this.tbbCopy.ToolTipText = "Copy";
			// 
			// tbbPaste
			// 
			this.tbbPaste.ImageIndex = 2;
			this.tbbPaste.Tag = "Paste";
			this.tbbPaste.ToolTipText = "Paste";
			// 
			// tbbDel
			// 
			this.tbbDel.ImageIndex = 19;
			this.tbbDel.Tag = "DeleteText";
			this.tbbDel.ToolTipText = "Delete";
			this.tbbDel.Visible = false;
			// 
			// tbbSep0
			// 
			this.tbbSep0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbBold
			// 
			this.tbbBold.ImageIndex = 3;
			this.tbbBold.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbbBold.Tag = "Bold";
			this.tbbBold.ToolTipText = "Bold";
			// 
			// tbbItalic
			// 
			this.tbbItalic.ImageIndex = 4;
			this.tbbItalic.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbbItalic.Tag = "Italic";
			this.tbbItalic.ToolTipText = "Italic";
			// 
			// tbbUnderline
			// 
			this.tbbUnderline.ImageIndex = 5;
			this.tbbUnderline.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbbUnderline.Tag = "Underline";
			this.tbbUnderline.ToolTipText = "Underline";
			// 
			// tbbSep1
			// 
			this.tbbSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbAlignLeft
			// 
			this.tbbAlignLeft.ImageIndex = 6;
			this.tbbAlignLeft.Tag = "AlignLeft";
			this.tbbAlignLeft.ToolTipText = "Align Left";
			// 
			// tbbAlignCenter
			// 
			this.tbbAlignCenter.ImageIndex = 7;
			this.tbbAlignCenter.Tag = "AlignCenter";
			this.tbbAlignCenter.ToolTipText = "Align Center";
			// 
			// tbbAlignRight
			// 
			this.tbbAlignRight.ImageIndex = 8;
			this.tbbAlignRight.Tag = "AlignRight";
			this.tbbAlignRight.ToolTipText = "Align Right";
			// 
			// tbbSep6
			// 
			this.tbbSep6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbOutdent
			// 
			this.tbbOutdent.ImageIndex = 11;
			this.tbbOutdent.Tag = "Outdent";
			this.tbbOutdent.ToolTipText = "Outdent";
			// 
			// tbbIndent
			// 
			this.tbbIndent.ImageIndex = 12;
			this.tbbIndent.Tag = "Indent";
			this.tbbIndent.ToolTipText = "Indent";
			// 
			// tbbSep2
			// 
			this.tbbSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbBulletedList
			// 
			this.tbbBulletedList.ImageIndex = 9;
			this.tbbBulletedList.Tag = "BulletedList";
			this.tbbBulletedList.ToolTipText = "Bulleted List";
			// 
			// tbbOrderedList
			// 
			this.tbbOrderedList.ImageIndex = 10;
			this.tbbOrderedList.Tag = "OrderedList";
			this.tbbOrderedList.ToolTipText = "Ordered List";
			// 
			// tbbSep2b
			// 
			this.tbbSep2b.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbFontColor
			// 
			this.tbbFontColor.ImageIndex = 13;
			this.tbbFontColor.Tag = "FontColor";
			this.tbbFontColor.ToolTipText = "Font Color";
			// 
			// tbbSep3
			// 
			this.tbbSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbTable
			// 
			this.tbbTable.ImageIndex = 23;
			this.tbbTable.Tag = "Table";
			this.tbbTable.ToolTipText = "Insert Table";
			// 
			// tbbHyperlink
			// 
			this.tbbHyperlink.ImageIndex = 15;
			this.tbbHyperlink.Tag = "Hyperlink";
			this.tbbHyperlink.ToolTipText = "Insert Hyperlink";
			// 
			// tbbImage
			// 
			this.tbbImage.ImageIndex = 20;
			this.tbbImage.Tag = "Image";
			this.tbbImage.ToolTipText = "Insert Image";
			// 
			// tbbSep4
			// 
			this.tbbSep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbbWMP
			// 
			this.tbbWMP.ImageIndex = 18;
			this.tbbWMP.Tag = "WMP";
			this.tbbWMP.ToolTipText = "Add \"Currently Playing\" for Windows Media Player";
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.cboFontSize);
			this.panel5.Controls.Add(this.lblSize);
			this.panel5.Controls.Add(this.cboFont);
			this.panel5.Controls.Add(this.lblFont);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(3, 165);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(594, 24);
			this.panel5.TabIndex = 4;
			// 
			// cboFontSize
			// 
			this.cboFontSize.Dock = System.Windows.Forms.DockStyle.Left;
			this.cboFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboFontSize.Items.AddRange(new object[] {
															 "1 - Very Small",
															 "2 - Small",
															 "3 - Medium",
															 "4 - Medium Large",
															 "5 - Large",
															 "6 - Very Large"});
			this.cboFontSize.Location = new System.Drawing.Point(240, 0);
			this.cboFontSize.Name = "cboFontSize";
			this.cboFontSize.Size = new System.Drawing.Size(88, 21);
			this.cboFontSize.TabIndex = 14;
			this.cboFontSize.SelectedIndexChanged += new System.EventHandler(this.cboFontSize_SelectedIndexChanged);
			// 
			// lblSize
			// 
			this.lblSize.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblSize.Location = new System.Drawing.Point(192, 0);
			this.lblSize.Name = "lblSize";
			this.lblSize.Size = new System.Drawing.Size(48, 24);
			this.lblSize.TabIndex = 3;
			this.lblSize.Text = "Size:";
			this.lblSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboFont
			// 
			this.cboFont.Dock = System.Windows.Forms.DockStyle.Left;
			this.cboFont.Location = new System.Drawing.Point(40, 0);
			this.cboFont.Name = "cboFont";
			this.cboFont.Size = new System.Drawing.Size(152, 21);
			this.cboFont.TabIndex = 13;
			this.cboFont.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboFont_KeyDown);
			this.cboFont.SelectedIndexChanged += new System.EventHandler(this.cboFont_SelectedIndexChanged);
			// 
			// lblFont
			// 
			this.lblFont.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblFont.Location = new System.Drawing.Point(0, 0);
			this.lblFont.Name = "lblFont";
			this.lblFont.Size = new System.Drawing.Size(40, 24);
			this.lblFont.TabIndex = 1;
			this.lblFont.Text = " Font:";
			this.lblFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EditorTabs
			// 
			this.EditorTabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EditorTabs.IDEPixelArea = true;
			this.EditorTabs.InsetPlain = false;
			this.EditorTabs.Location = new System.Drawing.Point(3, 189);
			this.EditorTabs.Name = "EditorTabs";
			this.EditorTabs.PositionTop = true;
			this.EditorTabs.SelectedIndex = 0;
			this.EditorTabs.SelectedTab = this.Tab_Content;
			this.EditorTabs.Size = new System.Drawing.Size(594, 254);
			this.EditorTabs.Style = Crownwood.Magic.Common.VisualStyle.Plain;
			this.EditorTabs.TabIndex = 2;
			this.EditorTabs.TabPages.AddRange(new Crownwood.Magic.Controls.TabPage[] {
																						 this.Tab_Content,
																						 this.Tab_Options});
			this.EditorTabs.SelectionChanged += new System.EventHandler(this.EditorTabs_SelectionChanged);
			// 
			// Tab_Content
			// 
			this.Tab_Content.Controls.Add(this.Editor);
			this.Tab_Content.Controls.Add(this.txtEditor);
			this.Tab_Content.Controls.Add(this.EditorModeTabs);
			this.Tab_Content.Location = new System.Drawing.Point(6, 30);
			this.Tab_Content.Name = "Tab_Content";
			this.Tab_Content.Size = new System.Drawing.Size(583, 219);
			this.Tab_Content.TabIndex = 3;
			this.Tab_Content.Title = "Content";
			// 
			// Editor
			// 
			this.Editor.AutoReset = true;
			this.Editor.BackColor = System.Drawing.SystemColors.Window;
			this.Editor.BodyStyleCssText = @"BORDER-RIGHT: 2px inset; BORDER-TOP: 2px inset; FONT-SIZE: 8.25pt; MARGIN: 3px; BORDER-LEFT: 2px inset; CURSOR: default; COLOR: windowtext; BORDER-BOTTOM: 2px inset; FONT-FAMILY: Microsoft Sans Serif; BACKGROUND-COLOR: window";
			this.Editor.BorderColor = System.Drawing.Color.Empty;
			this.Editor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Editor.BottomMargin = 3;
			this.Editor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Editor.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Editor.Html = "";
			this.Editor.LeftMargin = 3;
			this.Editor.Location = new System.Drawing.Point(0, 0);
			this.Editor.Name = "Editor";
			this.Editor.RightMargin = 3;
			this.Editor.Size = new System.Drawing.Size(583, 195);
			this.Editor.TabIndex = 5;
			this.Editor.TopMargin = 3;
			this.Editor.HtmlMouseDown += new Galvirel.DHTMLTextBox.DHTMLTextBox.HTMLEventHandler(this.Editor_HtmlMouseDown);
			this.Editor.HtmlChanged += new Galvirel.DHTMLTextBox.DHTMLTextBox.HTMLEventHandler(this.Editor_HtmlChanged);
			this.Editor.HtmlMouseUp += new Galvirel.DHTMLTextBox.DHTMLTextBox.HTMLEventHandler(this.Editor_HtmlMouseUp);
			this.Editor.HtmlSelectionChange += new Galvirel.DHTMLTextBox.DHTMLTextBox.HTMLEventHandler(this.Editor_HtmlSelectionChange);
			// 
			// txtEditor
			// 
			this.txtEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtEditor.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtEditor.Location = new System.Drawing.Point(0, 0);
			this.txtEditor.Multiline = true;
			this.txtEditor.Name = "txtEditor";
			this.txtEditor.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtEditor.Size = new System.Drawing.Size(583, 195);
			this.txtEditor.TabIndex = 2;
			this.txtEditor.Text = "";
			// 
			// EditorModeTabs
			// 
			this.EditorModeTabs.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.EditorModeTabs.Appearance = System.Windows.Forms.TabAppearance.Buttons;
			this.EditorModeTabs.Controls.Add(this.WYSIWYGModeTab);
			this.EditorModeTabs.Controls.Add(this.HTMLModeTab);
			this.EditorModeTabs.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.EditorModeTabs.Location = new System.Drawing.Point(0, 195);
			this.EditorModeTabs.Name = "EditorModeTabs";
			this.EditorModeTabs.SelectedIndex = 0;
			this.EditorModeTabs.Size = new System.Drawing.Size(583, 24);
			this.EditorModeTabs.TabIndex = 2;
			this.EditorModeTabs.SelectedIndexChanged += new System.EventHandler(this.EditorModeTabs_SelectedIndexChanged);
			// 
			// WYSIWYGModeTab
			// 
			this.WYSIWYGModeTab.Location = new System.Drawing.Point(4, 4);
			this.WYSIWYGModeTab.Name = "WYSIWYGModeTab";
			this.WYSIWYGModeTab.Size = new System.Drawing.Size(575, 0);
			this.WYSIWYGModeTab.TabIndex = 0;
			this.WYSIWYGModeTab.Text = "WYSIWYG";
			// 
			// HTMLModeTab
			// 
			this.HTMLModeTab.Location = new System.Drawing.Point(4, 4);
			this.HTMLModeTab.Name = "HTMLModeTab";
			this.HTMLModeTab.Size = new System.Drawing.Size(575, -8);
			this.HTMLModeTab.TabIndex = 1;
			this.HTMLModeTab.Text = "HTML";
			// 
			// Tab_Options
			// 
			this.Tab_Options.Controls.Add(this.txtSummary);
			this.Tab_Options.Controls.Add(this.panel7);
			this.Tab_Options.Controls.Add(this.panel6);
			this.Tab_Options.Location = new System.Drawing.Point(6, 30);
			this.Tab_Options.Name = "Tab_Options";
			this.Tab_Options.Selected = false;
			this.Tab_Options.Size = new System.Drawing.Size(583, 219);
			this.Tab_Options.TabIndex = 4;
			this.Tab_Options.Title = "Options";
			// 
			// txtSummary
			// 
			this.txtSummary.AcceptsReturn = true;
			this.txtSummary.AcceptsTab = true;
			this.txtSummary.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtSummary.Location = new System.Drawing.Point(0, 48);
			this.txtSummary.Multiline = true;
			this.txtSummary.Name = "txtSummary";
			this.txtSummary.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtSummary.Size = new System.Drawing.Size(583, 171);
			this.txtSummary.TabIndex = 7;
			this.txtSummary.Text = "";
			this.txtSummary.TextChanged += new System.EventHandler(this.txtSummary_TextChanged);
			// 
			// panel7
			// 
			this.panel7.Controls.Add(this.cmdCopySummaryText);
			this.panel7.Controls.Add(this.chkUseSummary);
			this.panel7.DockPadding.All = 2;
			this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel7.Location = new System.Drawing.Point(0, 24);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(583, 24);
			this.panel7.TabIndex = 1;
			// 
			// cmdCopySummaryText
			// 
			this.cmdCopySummaryText.Dock = System.Windows.Forms.DockStyle.Right;
			this.cmdCopySummaryText.Location = new System.Drawing.Point(453, 2);
			this.cmdCopySummaryText.Name = "cmdCopySummaryText";
			this.cmdCopySummaryText.Size = new System.Drawing.Size(128, 20);
			this.cmdCopySummaryText.TabIndex = 6;
			this.cmdCopySummaryText.Text = "Copy Text From Article";
			this.cmdCopySummaryText.Click += new System.EventHandler(this.cmdCopySummaryText_Click);
			// 
			// chkUseSummary
			// 
			this.chkUseSummary.Dock = System.Windows.Forms.DockStyle.Left;
			this.chkUseSummary.Location = new System.Drawing.Point(2, 2);
			this.chkUseSummary.Name = "chkUseSummary";
			this.chkUseSummary.Size = new System.Drawing.Size(168, 20);
			this.chkUseSummary.TabIndex = 5;
			this.chkUseSummary.Text = "Use Summary Description:";
			this.chkUseSummary.CheckedChanged += new System.EventHandler(this.chkUseSummary_CheckedChanged);
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.lblUrlInfo);
			this.panel6.Controls.Add(this.txtUrl);
			this.panel6.Controls.Add(this.lblLanguage);
			this.panel6.Controls.Add(this.cboLanguage);
			this.panel6.Controls.Add(this.lblUrl);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel6.Location = new System.Drawing.Point(0, 0);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(583, 24);
			this.panel6.TabIndex = 0;
			// 
			// lblUrlInfo
			// 
			this.lblUrlInfo.BackColor = System.Drawing.SystemColors.Window;
			this.lblUrlInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblUrlInfo.ForeColor = System.Drawing.SystemColors.Control;
			this.lblUrlInfo.Location = new System.Drawing.Point(44, 4);
			this.lblUrlInfo.Name = "lblUrlInfo";
			this.lblUrlInfo.Size = new System.Drawing.Size(292, 14);
			this.lblUrlInfo.TabIndex = 5;
			this.lblUrlInfo.Text = "This value usually auto-sets when the article is published.";
			this.lblUrlInfo.MouseEnter += new System.EventHandler(this.lblUrlInfo_MouseEnter);
			// 
			// txtUrl
			// 
			this.txtUrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtUrl.Location = new System.Drawing.Point(40, 0);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Size = new System.Drawing.Size(367, 21);
			this.txtUrl.TabIndex = 3;
			this.txtUrl.Text = "";
			this.txtUrl.Resize += new System.EventHandler(this.txtUrl_Resize);
			this.txtUrl.Leave += new System.EventHandler(this.txtUrl_Leave);
			// 
			// lblLanguage
			// 
			this.lblLanguage.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblLanguage.Location = new System.Drawing.Point(407, 0);
			this.lblLanguage.Name = "lblLanguage";
			this.lblLanguage.Size = new System.Drawing.Size(72, 24);
			this.lblLanguage.TabIndex = 2;
			this.lblLanguage.Text = "Language:";
			this.lblLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboLanguage
			// 
			this.cboLanguage.Dock = System.Windows.Forms.DockStyle.Right;
			this.cboLanguage.DisplayMember = "24";
			this.cboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLanguage.Items.AddRange(new object[] {
															 "af",
															 "be",
															 "bg",
															 "ca",
															 "cs",
															 "da",
															 "de",
															 "de-at",
															 "de-ch",
															 "de-de",
															 "de-li",
															 "de-lu",
															 "el",
															 "en",
															 "en-au",
															 "en-bz",
															 "en-ca",
															 "en-gb",
															 "en-ie",
															 "en-jm",
															 "en-nz",
															 "en-ph",
															 "en-tt",
															 "en-us",
															 "en-za",
															 "en-zw",
															 "es",
															 "es-ar",
															 "es-bo",
															 "es-cl",
															 "es-co",
															 "es-cr",
															 "es-do",
															 "es-ec",
															 "es-es",
															 "es-gt",
															 "es-hn",
															 "es-mx",
															 "es-ni",
															 "es-pa",
															 "es-pe",
															 "es-pr",
															 "es-py",
															 "es-sv",
															 "es-uy",
															 "es-ve",
															 "eu",
															 "fi",
															 "fo",
															 "fr",
															 "fr-be",
															 "fr-ca",
															 "fr-ch",
															 "fr-fr",
															 "fr-lu",
															 "fr-mc",
															 "ga",
															 "gd",
															 "gl",
															 "hr",
															 "hu",
															 "in",
															 "is",
															 "it",
															 "it-ch",
															 "it-it",
															 "ja",
															 "ko",
															 "mk",
															 "nl",
															 "nl-be",
															 "nl-nl",
															 "no",
															 "pl",
															 "pt",
															 "pt-br",
															 "pt-pt",
															 "ro",
															 "ro-mo",
															 "ro-ro",
															 "ru",
															 "ru-mo",
															 "ru-ru",
															 "sk",
															 "sl",
															 "sq",
															 "sr",
															 "sv",
															 "sv-fi",
															 "sv-se",
															 "tr",
															 "zh-cn",
															 "zh-tw"});
			this.cboLanguage.Location = new System.Drawing.Point(479, 0);
			this.cboLanguage.Name = "cboLanguage";
			this.cboLanguage.Size = new System.Drawing.Size(104, 20);
			this.cboLanguage.Sorted = true;
			this.cboLanguage.TabIndex = 4;
			this.cboLanguage.SelectedIndexChanged += new System.EventHandler(this.cboLanguage_SelectedIndexChanged);
			// 
			// lblUrl
			// 
			this.lblUrl.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblUrl.Location = new System.Drawing.Point(0, 0);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(40, 24);
			this.lblUrl.TabIndex = 0;
			this.lblUrl.Text = " URL:";
			this.lblUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmdAuthorTimer
			// 
			this.cmdAuthorTimer.Interval = 500;
			this.cmdAuthorTimer.Tick += new System.EventHandler(this.cmdAuthorTimer_Tick);
			// 
			// ArticleEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(600, 446);
			this.Controls.Add(this.EditorTabs);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.EditToolbar);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.MainToolbar);
			this.Controls.Add(this.EditorMenu);
			this.DockPadding.All = 3;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ArticleEditor";
			this.Text = "ArticleEditor";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ArticleEditor_Closing);
			this.Load += new System.EventHandler(this.ArticleEditor_Load);
			this.Closed += new System.EventHandler(this.ArticleEditor_Closed);
			this.Activated += new System.EventHandler(this.ArticleEditor_Activated);
			this.panel1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.EditorTabs.ResumeLayout(false);
			this.Tab_Content.ResumeLayout(false);
			this.EditorModeTabs.ResumeLayout(false);
			this.Tab_Options.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
#pragma warning restore

		#region Form Events

		/// <summary>
		/// Switching to the Options tab must disable the editing tools, so the toolbar is
		/// recalculated on every tab change.
		/// </summary>
		void EditorTabs_SelectionChanged(object sender, EventArgs e)
		{
			UpdateView();
		}
		/// <summary>
		/// The second mode tab (index 1) is the HTML tab, so selecting it turns text mode on and
		/// any other tab turns it off.
		/// </summary>
		private void EditorModeTabs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			TextMode = (this.EditorModeTabs.SelectedIndex == 1);
		}
		private void CheckFormText()
		{
			if(this.Article!=null) CheckFormText(this.Article.Title);
		}
		/// <summary>
		/// Sets the title to "BlogName: Title" and adds "*" while dirty. For blog "Notes" and title
		/// "Hello" with unsaved changes this gives "Notes: Hello*". A title that already ends in
		/// "*" gets no second star. Any exception is swallowed and the window title keeps whatever
		/// was set before it.
		/// </summary>
		private void CheckFormText(string artTitle)
		{
			try
			{
				Text = Article.OwnerBlog.Name + ": " + artTitle;
				if(Dirty)
				{
					if(Text.Substring(Text.Length-1, 1) != "*")
						Text += "*";
				}
				else
				{
					if(Article!=null)
					{

						if(artTitle.Substring(artTitle.Length-1, 1) != "*" &&
							Text.Substring(Text.Length-1, 1) == "*")
							Text = Text.Substring(0, Text.Length-1);
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Returns at once during disposal. Otherwise it sets ResettingView so the font and size
		/// combos can be updated without their handlers applying formatting. It then sets the main
		/// toolbar: both post buttons need the article not to be publishing and a plop that
		/// supports posting, and Browse needs a non-empty article URL. It requires a loaded
		/// article; only UpdateEditorView's errors are caught.
		/// </summary>
		public void UpdateView()
		{
			if(bDisposing) return;
			ResettingView = true;
			for(int i=0; i<MainToolbar.Buttons.Count; i++)
			{
				ToolBarButton tbb = MainToolbar.Buttons[i];
				if(tbb.Tag!=null)
				{
					switch(tbb.Tag.ToString())
					{
						case "PostClose":
							tbb.Enabled = !Article.BusyPublishing && BlogPublishEnabled;
							break;
						case "Post":
							tbb.Enabled = !Article.BusyPublishing && BlogPublishEnabled;
							break;
						case "Save":
							break;
						case "Browse":
							tbb.Enabled = (Article.Url != "");
							break;
						case "Delete":
							break;
					}
				}
			}

			// The author underline is recalculated on every refresh from the nickname, email and
			// URL fields alone.
			if ((authorNickname != "") || (authorEmail != "") || (authorUrl != ""))
			{
				txtAuthor.Font = new Font(txtAuthor.Font.FontFamily.Name, txtAuthor.Font.Size, FontStyle.Underline);
			}
			else
			{
				txtAuthor.Font = new Font(txtAuthor.Font.FontFamily.Name, txtAuthor.Font.Size, FontStyle.Regular);
			}
			
			try
			{
				UpdateEditorView();
			}
			catch{}
			ResettingView = false;
		}
		/// <summary>
		/// True when at least one plop of the owner blog lists "PostArticle" as supported; false
		/// with no article or no such plop.
		/// </summary>
		private bool BlogPublishEnabled
		{
			get
			{
				if(Article==null) return false;
				Blog blog = Article.OwnerBlog;
				for(int i=0; i<blog.Plops.Count; i++)
				{
					if(blog.Plops[i].SupportList["PostArticle"])
						return true;
				}
				return false;
			}
		}
		/// <summary>
		/// On the Content tab (index 0), clipboard, bold, italic, underline, indent, colour and
		/// insert tools stay enabled, while outdent, lists, alignment and the font combos work only
		/// outside text mode. On the Options tab (index 1) everything is disabled. The switch has
		/// no default case, so on a plop tab (index 2 and up) the previous state remains.
		/// </summary>
		private void UpdateEditorView()
		{
			switch(EditorTabs.SelectedIndex)
			{
				case 0:
					tbbCut.Enabled		=
					tbbCopy.Enabled		=
					tbbPaste.Enabled	=
					tbbDel.Enabled		=
					tbbBold.Enabled		=
					tbbItalic.Enabled	=
					tbbUnderline.Enabled=
					tbbIndent.Enabled	=
					tbbFontColor.Enabled=
					tbbTable.Enabled	=
					tbbImage.Enabled	=
					tbbHyperlink.Enabled=
					tbbWMP.Enabled
								=true;
					tbbOutdent.Enabled	=
					tbbBulletedList.Enabled	=
					tbbOrderedList.Enabled	=
					tbbAlignLeft.Enabled=
					tbbAlignCenter.Enabled=
					tbbAlignRight.Enabled=
					cboFont.Enabled=
					cboFontSize.Enabled
								=!TextMode;
					// Text mode has no selection formatting to reflect, so bold, italic and
					// underline become plain push buttons.
					if(TextMode)
					{
						tbbBold.Style =
						tbbItalic.Style =
						tbbUnderline.Style =
							ToolBarButtonStyle.PushButton;
					}
					else
					{
						SelRange r = Editor.Selection;
						tbbBold.Style =
						tbbItalic.Style =
						tbbUnderline.Style =
							ToolBarButtonStyle.ToggleButton;
						if(r!=null)
						{
							tbbBold.Pushed = r.Bold;
							tbbItalic.Pushed = r.Italic;
							tbbUnderline.Pushed = r.Underline;
						}

						// An empty or null font name selects the "[Default Font]" entry added by
						// the constructor.
						if(Editor.Selection.FontName != "" && Editor.Selection.FontName != null)
							cboFont.Text = Editor.Selection.FontName;
						else
							cboFont.Text = "[Default Font]";

						// HTML sizes map to combo indices by subtracting one, so size 3 selects "3
						// - Medium". A size of 0 gives -1 and clears the selection; a size below 0
						// or above 6 throws, and UpdateView's catch absorbs it.
						int size = Editor.Selection.FontSize;
						this.cboFontSize.SelectedIndex = size - 1;
					}

					break;
				case 1:
					tbbCut.Enabled		=
					tbbCopy.Enabled		=
					tbbPaste.Enabled	=
					tbbDel.Enabled		=
					tbbBold.Enabled		=
					tbbItalic.Enabled	=
					tbbUnderline.Enabled=
					tbbOutdent.Enabled	=
					tbbIndent.Enabled	=
					tbbBulletedList.Enabled	=
					tbbOrderedList.Enabled	=
					tbbAlignLeft.Enabled=
					tbbAlignCenter.Enabled=
					tbbAlignRight.Enabled=
					tbbFontColor.Enabled=
					tbbTable.Enabled	=
					tbbImage.Enabled	=
					tbbHyperlink.Enabled=
					tbbWMP.Enabled		=
					cboFont.Enabled=
					cboFontSize.Enabled
								=false;
					break;
			}
		}

		/// <summary>
		/// In text mode the selection is wrapped in the tags and then re-selected inside them. With
		/// "hi" selected at position 10, the text becomes "&lt;STRONG&gt;hi&lt;/STRONG&gt;" and the
		/// selection becomes start 18, length 2. In rich mode it flips the selection's Bold state.
		/// </summary>
		public void ToggleBold()
		{
			if(TextMode)
			{
				int ss = this.txtEditor.SelectionStart;
				int sl = this.txtEditor.SelectionLength;
				this.txtEditor.SelectedText = this.BoldTagStart + this.txtEditor.SelectedText + this.BoldTagEnd;
				this.txtEditor.SelectionStart = ss + BoldTagStart.Length;
				this.txtEditor.SelectionLength = sl;
			}
			else 
				Editor.Selection.Bold = !Editor.Selection.Bold;
		}
		public void ToggleItalic()
		{
			if(TextMode)
			{
				int ss = this.txtEditor.SelectionStart;
				int sl = this.txtEditor.SelectionLength;
				this.txtEditor.SelectedText = this.ItalicTagStart + this.txtEditor.SelectedText + this.ItalicTagEnd;
				this.txtEditor.SelectionStart = ss + ItalicTagStart.Length;
				this.txtEditor.SelectionLength = sl;
			}
			else
				Editor.Selection.Italic = !Editor.Selection.Italic;
		}
		public void ToggleUnderline()
		{
			if(TextMode)
			{
				int ss = this.txtEditor.SelectionStart;
				int sl = this.txtEditor.SelectionLength;
				// The 3 added to the start is the length of "<U>".
				this.txtEditor.SelectedText = "<U>" + this.txtEditor.SelectedText + "</U>";
				this.txtEditor.SelectionStart = ss + 3;
				this.txtEditor.SelectionLength = sl;
			}
			else
				Editor.Selection.Underline = !Editor.Selection.Underline;
		}
		public void Cut()
		{
			if(TextMode)
			{
				// The true argument keeps the text on the clipboard after the application exits;
				// the selection is then removed.
				System.Windows.Forms.Clipboard.SetDataObject(this.txtEditor.SelectedText, true);
				this.txtEditor.SelectedText = "";
			}
			else
				Editor.Selection.Cut();
		}
		public void Copy()
		{
			if(TextMode)
			{
				System.Windows.Forms.Clipboard.SetDataObject(this.txtEditor.SelectedText, true);
			}
			else
				Editor.Selection.Copy();
		}
		public void Paste()
		{
			if(TextMode)
			{
				// Only string data is pasted in text mode; other clipboard content is ignored.
				object data = System.Windows.Forms.Clipboard.GetDataObject().GetData(typeof(string));
				if(data != null)
					this.txtEditor.SelectedText = data.ToString();
			}
			else
				Editor.Selection.Paste();
		}
		public void DeleteText()
		{
			if(TextMode)
			{
				this.txtEditor.SelectedText = "";
			}
			else
				Editor.Selection.Delete();
		}
		public void Undo()
		{
			if(TextMode)
			{
				// Uses the text box's built-in undo, which keeps only the last operation.
				this.txtEditor.Undo();
			}
			else
				Editor.Undo();
		}
		public void Redo()
		{
			if(TextMode)
			{
			}
			else
				Editor.Redo();
		}
		public void Outdent()
		{
			if(TextMode)
			{
				MessageBox.Show("Not implemented.", "Outdent");
			}
			else
				Editor.Selection.Outdent();
		}
		public void Indent()
		{
			if(TextMode)
			{
				int ss = this.txtEditor.SelectionStart;
				int sl = this.txtEditor.SelectionLength;
				this.txtEditor.SelectedText = "<BLOCKQUOTE>" + this.txtEditor.SelectedText + "</BLOCKQUOTE>";
				// 12 is the length of "<BLOCKQUOTE>", so the original text stays selected inside
				// the tags.
				this.txtEditor.SelectionStart = ss + 12;
				this.txtEditor.SelectionLength = sl;
			}
			else
				Editor.Selection.Indent();
		}
		public void ToggleBulletedList()
		{
			if(TextMode)
			{
			}
			else
				Editor.Selection.InsertUnorderedList();
		}
		public void ToggleOrderedList()
		{
			if(TextMode)
			{
			}
			else
				Editor.Selection.InsertOrderedList();
		}
		/// <summary>
		/// The colour dialog opens in both modes, and any result except Cancel applies the colour.
		/// In text mode ColorTranslator.ToHtml gives a "#RRGGBB" string for an unnamed colour, for
		/// example "#FF8000", which becomes the FONT tag's COLOR value.
		/// </summary>
		public void EditFontColor()
		{
			DialogResult r = clrDlg.ShowDialog(this);
			if(r!=DialogResult.Cancel)
			{
				if(TextMode)
				{
					int ss = this.txtEditor.SelectionStart;
					int sl = this.txtEditor.SelectionLength;
					string strStart = "<FONT COLOR=\"" + System.Drawing.ColorTranslator.ToHtml(clrDlg.Color) + "\">";
					this.txtEditor.SelectedText = strStart + this.txtEditor.SelectedText + "</FONT>";
					this.txtEditor.Focus();
					this.txtEditor.SelectionStart = ss + strStart.Length;
					this.txtEditor.SelectionLength = sl;
				}
				else
					Editor.Selection.ForeColor = clrDlg.Color;
			}
		}
		/// <summary>
		/// Builds a bordered table 250 pixels wide, with each cell's width set to 100/cols percent
		/// using integer division: 3 columns give 33% each. With 0 columns the inner loop never
		/// runs, so there is no division and the rows are empty. In text mode the inserted markup
		/// is left selected; in rich mode it replaces the selection's HTML.
		/// </summary>
		public void InsertTable(int cols, int rows)
		{
			string s="\r\n<table border=\"1\" width=\"250\">\r\n";
			for(int r=0; r<rows; r++)
			{
				s+="\t<tr>\r\n";
				for(int c=0; c<cols; c++)
				{
					s+="\t\t<td width=\"" + (100/cols) + "%\">&nbsp;</td>\r\n";
				}
				s+="\t</tr>\r\n";
			}
			s+="</table>";
			if(TextMode)
			{
				int ss = this.txtEditor.SelectionStart;
				this.txtEditor.SelectedText = s;
				this.txtEditor.SelectionStart = ss;
				this.txtEditor.SelectionLength = s.Length;
			}
			else
				Editor.Selection.Html = s;
		}
		/// <summary>
		/// In text mode it asks for a URL and wraps the selection in an anchor, placing the
		/// selection back inside the link text. In rich mode it calls the control's own link
		/// command.
		/// </summary>
		public void InsertHyperlink()
		{
			if(TextMode)
			{
				UrlDialog frm = new UrlDialog();
				frm.ShowDialog(this);
				if(!frm.Cancel)
				{
					int ss = this.txtEditor.SelectionStart;
					int sl = this.txtEditor.SelectionLength;
					string strStart = "<a href=\"" + frm.Url + "\">";
					this.txtEditor.SelectedText = strStart + this.txtEditor.SelectedText + "</a>";
					this.txtEditor.SelectionStart = ss + strStart.Length;
					this.txtEditor.SelectionLength = sl;
				}
			}
			else
				Editor.Selection.CreateLink();
		}
		/// <summary>
		/// In text mode the img tag replaces the current selection; nothing is inserted if the
		/// dialog is cancelled.
		/// </summary>
		public void InsertImage()
		{
			if(TextMode)
			{
				UrlDialog frm = new UrlDialog();
				frm.Text = "Select Image Source";
				frm.ShowDialog(this);
				if(!frm.Cancel)
				{
					string s = "<img src=\"" + frm.Url + "\">";
					this.txtEditor.SelectedText = s;
				}
			}
			else
				Editor.Selection.InsertImage();
		}
		/// <summary>
		/// Builds a div describing the currently playing track, with links to web searches. The
		/// artist link and album link are added only when those fields are non-empty; the title
		/// link and the duration are always added. The album and title queries wrap each field in
		/// encoded quotes (%22) and join them with "+and+", and every field goes through QQC first.
		/// </summary>
		public void InsertWMP()
		{
			string s = "";
			s = "<div class=WMP>[Currently playing: ";
			if(Galvirel.Applications.PowerBlog.BlogObjects.WMP.Author != "") 
				s += "<a class=\"WMPAuthor\" href=\"http://www.google.com/search?hl=en&ie=UTF-8&oe=UTF-8&q=" +
					QQC(Galvirel.Applications.PowerBlog.BlogObjects.WMP.Author) +
					"&client=PowerBlog2\">" +
					Galvirel.Applications.PowerBlog.BlogObjects.WMP.Author + "</a> - ";
			if(Galvirel.Applications.PowerBlog.BlogObjects.WMP.Album != "") 
				s += "<a class=\"WMPTitle\" href=\"http://www.google.com/search?hl=en&ie=UTF-8&oe=UTF-8&q=%22" +
					QQC(Galvirel.Applications.PowerBlog.BlogObjects.WMP.Author) +
					"%22+and+%22" +
					QQC(Galvirel.Applications.PowerBlog.BlogObjects.WMP.Album) +
					"%22&client=PowerBlog2\">" +
					Galvirel.Applications.PowerBlog.BlogObjects.WMP.Album + "</a> - ";
			s += "<a class=\"WMPTitle\" href=\"http://www.google.com/search?hl=en&ie=UTF-8&oe=UTF-8&q=%22" +
				QQC(Galvirel.Applications.PowerBlog.BlogObjects.WMP.Author) +
				"%22+and+%22" +
				QQC(Galvirel.Applications.PowerBlog.BlogObjects.WMP.Album) +
				"%22+and+%22" +
				QQC(Galvirel.Applications.PowerBlog.BlogObjects.WMP.Title) +
				"%22&client=PowerBlog2\">" +
				Galvirel.Applications.PowerBlog.BlogObjects.WMP.Title + "</a> (" +
				Galvirel.Applications.PowerBlog.BlogObjects.WMP.DurationString + ")]</div>";
			if(TextMode)
			{
				this.txtEditor.SelectedText = s;
			}
			else
				Editor.Selection.Html = s;
		}
		/// <summary>
		/// Turns spaces into "+" and removes double quotes, leaving every other character as it is;
		/// for example, Say "Hi" Now becomes Say+Hi+Now.
		/// </summary>
		private string QuickUrlQueryClean(string s)
		{
			s = s.Replace(" ", "+");
			s = s.Replace("\"", "");
			return s;
		}
		private string QQC(string s)
		{
			return this.QuickUrlQueryClean(s);
		}
		/// <summary>
		/// Acts only in rich mode. In text mode UpdateEditorView already disables the alignment
		/// buttons.
		/// </summary>
		public void AlignLeft()
		{
			if(TextMode)
			{
			}
			else
				Editor.Selection.JustifyLeft();
		}
		public void AlignRight()
		{
			if(TextMode)
			{
			}
			else
				Editor.Selection.JustifyRight();
		}
		public void AlignCenter()
		{
			if(TextMode)
			{
			}
			else
				Editor.Selection.JustifyCenter();
		}

		/// <summary>
		/// Chooses the action from the button's Tag string and ignores unknown tags. UpdateView
		/// runs afterwards so the toggle buttons match the new selection. Any exception is shown
		/// with its stack trace.
		/// </summary>
		private void EditToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			try
			{
				string tag = e.Button.Tag.ToString();
				switch(tag)
				{
					case "Bold":
						ToggleBold();
						break;
					case "Italic":
						ToggleItalic();
						break;
					case "Underline":
						ToggleUnderline();
						break;
					case "Cut":
						Cut();
						break;
					case "Copy":
						Copy();
						break;
					case "Paste":
						Paste();
						break;
					case "DeleteText":
						DeleteText();
						break;
					case "AlignLeft":
						AlignLeft();
						break;
					case "AlignCenter":
						AlignCenter();
						break;
					case "AlignRight":
						AlignRight();
						break;
					case "Outdent":
						Outdent();
						break;
					case "Indent":
						Indent();
						break;
					case "BulletedList":
						ToggleBulletedList();
						break;
					case "OrderedList":
						ToggleOrderedList();
						break;
					case "FontColor":
						EditFontColor();
						break;
					case "Table":
						// The picker is placed in screen coordinates just below the table button:
						// the form's client origin, plus the toolbar offset, plus the button
						// rectangle, plus one button height. The DoEvents loop keeps messages
						// flowing until the picker hides, so the non-modal picker blocks this
						// handler like a dialog.
						Galvirel.Controls.TablePicker tp = new Galvirel.Controls.TablePicker();
						tp.Location = this.PointToScreen(new Point(0, 0));
						tp.Left += this.EditToolbar.Left;
						tp.Top += this.EditToolbar.Top;
						tp.Left += tbbTable.Rectangle.Left;
						tp.Top += tbbTable.Rectangle.Top;
						tp.Top += EditToolbar.ButtonSize.Height;
						tp.Show();
						while(tp.Visible) {System.Windows.Forms.Application.DoEvents(); Thread.Sleep(0);}
						if(!tp.Cancel) InsertTable(tp.SelectedColumns, tp.SelectedRows);
						break;
					case "Hyperlink":
						InsertHyperlink();
						break;
					case "Image":
						InsertImage();
						break;
					case "WMP":
						InsertWMP();
						break;
				}
				UpdateView();
			}
			catch(Exception ex)
			{
				string s = ex.Message;
				s = s + "\r\n" + ex.StackTrace;
				MessageBox.Show(this, "An error occurred: " + s, "Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion
		/// <summary>
		/// Together with lblAuthor_MouseEnter, cmdAuthor_MouseMove and the timer, this shows a
		/// button over the author label while the pointer stays there. Leaving hides it at once and
		/// clears the pressed flag.
		/// </summary>
		private void cmdAuthor_MouseLeave(object sender, System.EventArgs e)
		{
			// Mono also raises a leave as the button appears under the pointer.
			if(cmdAuthor.ClientRectangle.Contains(cmdAuthor.PointToClient(Cursor.Position))) return;
			this.bCmdAuthorMouseDown = false;
			cmdAuthor.Hide();
			cmdAuthorTimer.Enabled = false;
		}
		private void lblAuthor_MouseEnter(object sender, System.EventArgs e)
		{
			this.cmdAuthor.Show();
			this.cmdAuthorTimer.Enabled = true;
		}
		private void cmdAuthor_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Turning the timer off and on again restarts its 500 ms countdown, so the button
			// stays visible while the pointer keeps moving over it.
			cmdAuthorTimer.Enabled = false;
			cmdAuthorTimer.Enabled = true;
		}
		private void cmdAuthorTimer_Tick(object sender, System.EventArgs e)
		{
			if(!bCmdAuthorMouseDown) this.cmdAuthor.Hide();
		}
		/// <summary>
		/// Set when the button is pressed so a timer tick can't hide it mid-click; cleared when the
		/// pointer leaves.
		/// </summary>
		private bool bCmdAuthorMouseDown=false;
		private void cmdAuthor_MouseDown(object sender, MouseEventArgs e)
		{
			bCmdAuthorMouseDown=true;
		}


		#region Menu Events
		private void ConfigMenu()
		{
			// The menu structure comes from the embedded XML resource's root "/menu" node, using
			// the shared 16-pixel image list for icons.
			XmlDocument menuXml = (XmlDocument)App.GetEmbeddedResource("Resources/ArticleEditorMenu.xml");
			MagicMenuLoader.LoadMenu(this, Images16, this.EditorMenu.MenuCommands, menuXml.SelectSingleNode("/menu"));
		}
		/// <summary>
		/// Searches one menu level, the top bar when ParentCommand is null, first for an exact text
		/// match and then ignoring mnemonic ampersands. In the second pass "&amp;&amp;" stays as a
		/// literal "&amp;" and a single "&amp;" is dropped, so "Post &amp;&amp; &amp;Close" matches
		/// "Post &amp; Close". Returns null when nothing matches.
		/// </summary>
		private Crownwood.Magic.Menus.MenuCommand MenuCmdByName(Crownwood.Magic.Menus.MenuCommand ParentCommand, string name)
		{
			Crownwood.Magic.Collections.MenuCommandCollection menu = null;
			if(ParentCommand==null) menu = this.EditorMenu.MenuCommands; else menu = ParentCommand.MenuCommands;
			Crownwood.Magic.Menus.MenuCommand r=null;
			for(int i=0; i<menu.Count; i++)
			{
				if(menu[i].Text == name)
				{
					r = menu[i];
					break;
				}
			}
			if(r==null)
			{
				for(int i=0; i<menu.Count; i++)
				{
					if(menu[i].Text.Replace("&&", "*_").Replace("&", "").Replace("*_", "&") == name)
					{
						r = menu[i];
						break;
					}
				}
			}
			return r;
		}

		public void EditorMenuFilePost__Close_Click(object sender, System.EventArgs e) {PostAndClose();}
		public void EditorMenuFilePost_Click(object sender, System.EventArgs e) {Post(true);}
		public void EditorMenuFileSave_Click(object sender, System.EventArgs e) {Save();}
		/// <summary>
		/// Filter 1 writes the article's XML node. Any other filter writes an HTML page whose base
		/// href is the directory of the article URL, so relative links resolve. If the default plop
		/// has an "article" or "ArticlePage" template, the template's output replaces that page; if
		/// the template throws, the plain page is written instead.
		/// </summary>
		public void EditorMenuFileExport_Click(object sender, System.EventArgs e) {
			SaveFileDialog sf = new SaveFileDialog();
			sf.AddExtension = false;
			sf.CheckFileExists = false;
			sf.CheckPathExists = true;
			sf.Filter = "Article files (*.ba)|*.ba|HTML files (*.htm, *.html)|*.htm;*.html|All files (*.*)|*.*";
			if(File.Exists(Article.OwnerBlog.SourceFile)) sf.InitialDirectory = MiscUtil.GetFileDir(Article.OwnerBlog.SourceFile);
			if(sf.ShowDialog(this) != DialogResult.Cancel)
			{
				string path = sf.FileName;
				StreamWriter sw = File.CreateText(path);
				string s = Article.Body;
				switch(sf.FilterIndex)
				{
					case 1:
						s = Article.ArticleNode.OuterXml;
						break;
					default:
						s = "<html>\r\n<head>\r\n\t<title>" + Article.Title +
							"</title>\r\n\t<base href=\"" + MiscUtil.GetFileDir(Article.Url) +
							"\">\r\n</head>\r\n<body>" + Article.Body + "</body>\r\n</html>";
						if(Article.OwnerBlog.DefaultPlop!=null)
						{
							Plop plop = Article.OwnerBlog.DefaultPlop;
							Template tpl = null;
							if(plop.Templates["article"]!=null)
								tpl = plop.Templates["article"];
							else if(plop.Templates["ArticlePage"]!=null)
								tpl = plop.Templates["ArticlePage"];
							if(tpl!=null)
							{
								try
								{
									s = tpl.ExecTemplate(null, 
										Article.OwnerBlog, 
										plop, 
										Article, 
										Template.TemplateContext.Standard, 
										null, 
										Plop.PublishMode.System);
								}
								catch{}
							}
						}
						break;
				}
				sw.Write(s);
				sw.Close();
			}
		}
		public void EditorMenuFileClose_Click(object sender, System.EventArgs e) {Close();}
		public void EditorMenuEditCut_Click(object sender, System.EventArgs e) {Cut();}
		public void EditorMenuEditCopy_Click(object sender, System.EventArgs e) {Copy();}
		public void EditorMenuEditPaste_Click(object sender, System.EventArgs e) {Paste();}
		public void EditorMenuEditDelete_Click(object sender, System.EventArgs e) {DeleteText();}
		public void EditorMenuEditUndo_Click(object sender, System.EventArgs e) {Undo();}
		public void EditorMenuEditRedo_Click(object sender, System.EventArgs e) {Redo();}
		public void EditorMenuHelpContents_Click(object sender, System.EventArgs e) {MessageBox.Show("Help->Contents");}
		public void EditorMenuHelpSearch_Click(object sender, System.EventArgs e) {MessageBox.Show("Help->Search...");}
		#endregion

		/// <summary>
		/// Switches the mode tabs to flat buttons, sizes the URL hint to its box and builds the
		/// menu; any failure is shown rather than stopping the form from loading.
		/// </summary>
		private void ArticleEditor_Load(object sender, System.EventArgs e)
		{
			try
			{
				EditorModeTabs.Appearance = TabAppearance.FlatButtons;
				txtUrl_Resize(null, null);
				ConfigMenu();
			}
			catch(Exception ex)
			{
				string s = ex.Message;
				s = s + "\r\n" + ex.StackTrace;
				MessageBox.Show(this, s, "Critical Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// With a main form, this window hides and the main form does the posting and closing.
		/// Without one, it posts, saving first when AutoSaveBlogs is set, and closes only if the
		/// post succeeded.
		/// </summary>
		public void PostAndClose()
		{
			bool bSaveFirst = App.AutoSaveBlogs;
			if(App.fMainForm!=null)
			{
				Hide();
				App.fMainForm.PostAndCloseEditor(this, Article, true);
			}
			else
			{
				if(Post(bSaveFirst)) Close();
			}
		}
		/// <summary>
		/// A failed save stops the post. The main-form path returns true once the request is handed
		/// off; only the standalone path returns the post's own result.
		/// </summary>
		public bool Post(bool bSaveFirst)
		{
			if(bSaveFirst && !Save()) return false;
			if(App.fMainForm!=null)
				App.fMainForm.PostArticle(Article, true);
			else return Article.Post(true).PostSuccess;
			return true;
		}
		/// <summary>
		/// UpdateToArticle runs before LockId is set, so the first save of an unlocked article
		/// still derives the id from its title, and later saves keep that id. Dirty is cleared only
		/// on a successful blog save. The "new" attribute is removed whether or not the save
		/// succeeded.
		/// </summary>
		public bool Save()
		{
			UpdateToArticle();
			Article.LockId = true;
			bool bSuccess = Article.OwnerBlog.Save();
			Activate();
			if(bSuccess) Dirty = false;
			if(Article.ArticleNode.Attributes["new"]!=null) Article.ArticleNode.Attributes.Remove(Article.ArticleNode.Attributes["new"]);
			return bSuccess;
		}
		public void Browse()
		{
			App.OpenExternalBrowser(Article.Url);
		}
		/// <summary>
		/// The request event comes first, and a handled request ends here. Otherwise the user
		/// confirms. Deleting from the web is offered only when some plop reference has a non-empty
		/// publishDate; answering No deletes locally only, and Cancel stops. Close then runs the
		/// usual unsaved-changes prompt.
		/// </summary>
		public void DeleteArticle()
		{
			Galvirel.Applications.PowerBlog.BlogObjects.Article.ArticleEventArgs e = new Galvirel.Applications.PowerBlog.BlogObjects.Article.ArticleEventArgs(this.Article, false);
			if(this.RequestDeleteArticle!=null) RequestDeleteArticle(this, e);
			if(e.Handled) return;
			if(MessageBox.Show(this, "Are you sure you want to delete this article?", 
				"Delete article?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning)==DialogResult.Cancel)
				return;
			bool bRemoteDelete = false;
			if(Article.PlopReferences.Count > 0)
			{
				for(int i=0; i<Article.PlopReferences.Count; i++)
				{
					if(Article.PlopReferences[i].Settings["publishDate"] != "")
					{
						bRemoteDelete = true;
						break;
					}
				}
			}
			if(bRemoteDelete)
			{
				DialogResult r = MessageBox.Show(this, "Remove this article from the web as well?", 
					"Remove from web?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);
				if(r == DialogResult.Cancel) return;
				if(r == DialogResult.No) bRemoteDelete = false;
			}
			if(bRemoteDelete)
				Article.OwnerBlog.RemoveRemotePost(Article, true, true);
			else
				Article.OwnerBlog.RemoveArticle(Article);
			Close();
		}

		/// <summary>
		/// Post is always called with saving first, the same as the File menu command.
		/// </summary>
		private void MainToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Tag.ToString())
			{
				case "PostClose":
					PostAndClose();
					break;
				case "Post":
					Post(true);
					break;
				case "Save":
					Save();
					break;
				case "Browse":
					Browse();
					break;
				case "Delete":
					DeleteArticle();
					break;
			}
		}
		/// <summary>
		/// Copies every control into the article, taking the body from whichever editor is active
		/// and turning a null body into an empty string. ModifyDate is stamped only for an article
		/// that already has a PublishDate, and the id is regenerated from the title unless LockId
		/// is set. Then each plop tab's save script runs. An exception ends the copy at that point;
		/// fields assigned before it keep their new values.
		/// </summary>
		public void UpdateToArticle()
		{
			try
			{
				Article.Title = this.txtTitle.Text;

				Article.Author = this.txtAuthor.Text;
				Article.AuthorEmail = AuthorEmail;
				Article.AuthorNickname = AuthorNickname;
				Article.AuthorUrl = AuthorUrl;

				string s = "";
				if(TextMode)
					s = this.txtEditor.Text;
				else
					s = Editor.Html;
				if(s==null) s="";
				if(s.ToLower().StartsWith("<object") && Debugger.IsAttached) Debugger.Break();
				Article.Body = s;
				Article.Category = this.cboCategory.Text;
				// The picker value is formatted, parsed back and stored as an RFC 822 date string.
				string d = this.dtCreateDate.Value.ToString();
				d = MiscUtil.DateToRFC822String(MiscUtil.ParseDateTime(d), true);
				
				Article.CreateDate = d;
				Article.Description = this.txtSummary.Text;
				Article.Language = this.cboLanguage.Text;

				if(Article.PublishDate != "")
					Article.ModifyDate = MiscUtil.GetCurrentDateString();
				
				Article.Significance = this.cboSignificance.Text;
				if(Article.Url != this.txtUrl.Text)
					Article.Url = this.txtUrl.Text;
				Article.UseSummaryDescription = this.chkUseSummary.Checked;
				

				// Save the id if it's locked to whatever it was last...
				if(!Article.LockId) Article.Id = Galvirel.Applications.PowerBlog.BlogObjects.Util.CreateId(Article.Title);
				
				for(int i=2; i<EditorTabs.TabPages.Count; i++)
				{
					CustomSettingsBrowser sb = null;
					for(int c=0; c<EditorTabs.TabPages[i].Controls.Count; c++)
					{
						if(EditorTabs.TabPages[i].Controls[c].GetType() == typeof(CustomSettingsBrowser))
						{
							sb = (CustomSettingsBrowser)EditorTabs.TabPages[i].Controls[c];
							break;
						}
					}
					// Only tabs from index 2 onward are plop tabs; each runs its save script only
					// if one was attached by CreatePlopConfigUI.
					if (sb.SaveScript != null) sb.ExecScript(sb.SaveScript);
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message + "\r\n\r\n" + ex.StackTrace);
			}
		}

		/// <summary>
		/// Ignored while UpdateView is setting the combo. Otherwise it applies the font, refreshes
		/// the toolbar and returns focus to the rich editor.
		/// </summary>
		private void cboFont_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!ResettingView)
			{
				SetEditorFontName(this.cboFont.Text);
				this.UpdateView();
				this.Editor.Focus();
			}
		}
		/// <summary>
		/// In text mode the selection is wrapped in a FONT FACE tag. In rich mode the "[Default
		/// Font]" entry becomes an empty font name.
		/// </summary>
		public void SetEditorFontName(string fontName)
		{
			if(!ResettingView)
			{
				if(TextMode)
				{
					int ss = this.txtEditor.SelectionStart;
					int sl = this.txtEditor.SelectionLength;
					string strStart = "<FONT FACE=\"" + fontName + "\">";
					this.txtEditor.SelectedText = strStart + this.txtEditor.SelectedText + "</FONT>";
					this.txtEditor.SelectionStart = ss + strStart.Length;
					this.txtEditor.SelectionLength = sl;
				}
				else
				{
					if(fontName != "[Default Font]")
						Editor.Selection.FontName = fontName;
					else
						Editor.Selection.FontName = "";
				}
			}
		}
		/// <summary>
		/// htmlSize comes from the size combo, so it is 1 to 6. In rich mode the toolbar is
		/// refreshed afterwards.
		/// </summary>
		public void SetEditorFontSize(int htmlSize)
		{
			if(!ResettingView)
			{
				if(TextMode)
				{
					int ss = this.txtEditor.SelectionStart;
					int sl = this.txtEditor.SelectionLength;
					string strStart = "<FONT SIZE=\"" + htmlSize + "\">";
					this.txtEditor.SelectedText = strStart + this.txtEditor.SelectedText + "</FONT>";
					this.txtEditor.SelectionStart = ss + strStart.Length;
					this.txtEditor.SelectionLength = sl;

				}
				else
				{
					Editor.Selection.FontSize = htmlSize;
					UpdateView();
				}
			}
		}
		/// <summary>
		/// The font combo accepts typed names, and Enter applies the typed name without waiting for
		/// a list selection.
		/// </summary>
		private void cboFont_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyData == Keys.Enter)
				SetEditorFontName(this.cboFont.Text);
		}
		private void cboFontSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!ResettingView)
			{
				// The first character of each size item is its number, so "4 - Medium Large" gives
				// 4. This works because every item starts with a single digit.
				string szFont = this.cboFontSize.Text.Substring(0, 1);
				int iSize = int.Parse(szFont);
				SetEditorFontSize(iSize);
				this.Editor.Focus();
			}
		}
		/// <summary>
		/// Keeps Id in step when the article's "id" setting changes, and logs the old and new
		/// values at debug level.
		/// </summary>
		private void Article_SettingChanged(object sender, StringModifiedEventArgs e)
		{
			if(e==null) Debugger.Break();
			if(e.Name=="id")
			{
				Id = Article.OwnerBlog.Id + "_" + e.NewValue + "_EDITOR";
				App.Log("Article \"" + Article.Title + "\" ID changed from " + e.OldValue + " to " + e.NewValue + ".", Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.Debug);
			}
		}
		/// <summary>
		/// Detaches the article and blog-collection handlers so the closed editor stops reacting to
		/// them. It then tells the main form, reverting its status only if it still shows article
		/// editing. Errors are swallowed.
		/// </summary>
		private void ArticleEditor_Closed(object sender, System.EventArgs e)
		{
			try
			{
				if(baArticle!=null)
				{
					if(ehArticle_Changed!=null) baArticle.Changed -= ehArticle_Changed;
					if(ehArticle_SettingChanged!=null) baArticle.SettingChanged -= ehArticle_SettingChanged;
				}
				
				baArticle = null;
				if(BlogChangedEventHandlers["__BlogCollection"]!=null)
					Blogs.CollectionChanged -= (EventHandler)BlogChangedEventHandlers["__BlogCollection"];
				clnBlogs = null;
				if(App.fMainForm!=null)
				{
					if(App.fMainForm.CurrentStatus==MainForm.StatusType.EditingArticle)
						App.fMainForm.RevertStatus();
					App.fMainForm.CloseArticleEditor(this, true);
				}
			}
			catch{}

		}

		/// <summary>
		/// Cancel, or a failed save after Yes, keeps the form open. Once closing goes ahead, plop
		/// tabs are removed from the end, each selected before removal, and the Content tab is
		/// selected again.
		/// </summary>
		private void ArticleEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(Dirty)
			{
				DialogResult r = MessageBox.Show(this, "Article has changed. Save changes?", 
					"Save changes?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);
				if(r==DialogResult.Cancel)
					e.Cancel = true;
				else if(r==DialogResult.Yes)
					if(!Save())
						e.Cancel = true;
			}
			if(!e.Cancel)
			{
				try
				{
					while(EditorTabs.TabPages.Count>2)
					{
						try
						{
							EditorTabs.SelectedTab = EditorTabs.TabPages[EditorTabs.TabPages.Count-1];
							EditorTabs.TabPages.Remove(EditorTabs.SelectedTab);
						}
						catch{}
					}
					EditorTabs.SelectedTab = EditorTabs.TabPages[0];
				}
				catch{}
			}
		}

		/// <summary>
		/// The summary takes the rich control's plain text. In text mode the editor switches to
		/// rich mode briefly so Editor receives the latest markup, then switches back and restores
		/// the saved text and selection instead of the text returned by the round trip.
		/// </summary>
		private void cmdCopySummaryText_Click(object sender, System.EventArgs e)
		{
			bool bIsTextMode = TextMode;
			string tempEditorText = "";
			int tempEditorSelectionStart = 0;
			int tempEditorSelectionLength = 0;
			if(bIsTextMode)
			{
				tempEditorText = this.txtEditor.Text;
				tempEditorSelectionStart = this.txtEditor.SelectionStart;
				tempEditorSelectionLength = this.txtEditor.SelectionLength;
				TextMode = false;
			}
			this.txtSummary.Text = Editor.Text;
			if(bIsTextMode)
			{
				TextMode = true;
				this.txtEditor.Text = tempEditorText;
				this.txtEditor.SelectionStart = tempEditorSelectionStart;
				this.txtEditor.SelectionLength = tempEditorSelectionLength;
			}
		}

		/// <summary>
		/// Puts the main form into article-editing status whenever this window gains focus, then
		/// refreshes the toolbar.
		/// </summary>
		private void ArticleEditor_Activated(object sender, System.EventArgs e)
		{
			if(App.fMainForm!=null)
			{
				if(App.fMainForm.CurrentStatus != MainForm.StatusType.EditingArticle) App.fMainForm.CurrentStatus = MainForm.StatusType.EditingArticle;
			}
			this.UpdateView();
		}

		private void Editor_HtmlSelectionChange(mshtml.HTMLDocument document, mshtml.IHTMLEventObj e)
		{
			UpdateView();
		}

		private void Editor_HtmlMouseUp(mshtml.HTMLDocument document, mshtml.IHTMLEventObj e)
		{
			UpdateView();
		}

		/// <summary>
		/// Any change in the rich editor marks the article unsaved.
		/// </summary>
		private void Editor_HtmlChanged(mshtml.HTMLDocument document, mshtml.IHTMLEventObj e)
		{
			Dirty = true;
			UpdateView();
		}
		/// <summary>
		/// The setter also refreshes the window title so the "*" suffix matches the flag.
		/// </summary>
		public bool Dirty 
		{
			get
			{
				return bDirty;
			}
			set
			{
				bDirty = value;
				CheckFormText();
			}
		}
		/// <summary>
		/// True while UpdateView runs; the font and size handlers check it so programmatic
		/// selections are not applied as edits.
		/// </summary>
		private bool ResettingView=false;

		/// <summary>
		/// Loads the current title, summary, URL and author details into the dialog. Either a
		/// Cancel result or the dialog's Cancel flag returns false with no changes. Only values
		/// that differ are written back, so the author setters, and with them ResetAuthor, run only
		/// when something changed.
		/// </summary>
		public bool ShowArticleDescriptionDialog()
		{
			DescriptionDialog frm = new DescriptionDialog();
			frm.Text = "Article Description";
			frm.Value_Name = this.txtTitle.Text;
			frm.Value_Description = this.txtSummary.Text;
			frm.BrowseUrl = this.txtUrl.Text;
			frm.Author = this.Author;
			frm.AuthorEmail = this.AuthorEmail;
			frm.AuthorNickname = this.AuthorNickname;
			frm.AuthorUrl = this.AuthorUrl;
			if(frm.ShowDialog(this)==DialogResult.Cancel || frm.Cancel) return false;
			if(this.txtTitle.Text != frm.Value_Name) this.txtTitle.Text = frm.Value_Name;
			if(this.txtSummary.Text != frm.Value_Description) this.txtSummary.Text = frm.Value_Description;
			if(this.txtUrl.Text != frm.BrowseUrl) this.txtUrl.Text = frm.BrowseUrl;
			if(this.Author != frm.Author) this.Author = frm.Author;
			if(this.AuthorEmail != frm.AuthorEmail) this.AuthorEmail = frm.AuthorEmail;
			if(this.AuthorNickname != frm.AuthorNickname) this.AuthorNickname = frm.AuthorNickname;
			if(this.AuthorUrl != frm.AuthorUrl) this.AuthorUrl = frm.AuthorUrl;
			return true;
		}
		private void txtUrl_Resize(object sender, System.EventArgs e)
		{
			// Keeps the hint 5 pixels narrower than the URL box; a 367-pixel box gives a 362-pixel
			// hint.
			lblUrlInfo.Width = txtUrl.Width - 5;
		}

		private void lblUrlInfo_MouseEnter(object sender, System.EventArgs e)
		{
			// Hides the hint on hover so the URL box underneath can be used.
			lblUrlInfo.Visible = false;
		}

		private void cmdAuthor_Click(object sender, System.EventArgs e)
		{
			ShowArticleDescriptionDialog();
		}

		/// <summary>
		/// Clicking the underlined author box opens the description dialog, but a click that
		/// selects text does not.
		/// </summary>
		private void txtAuthor_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(this.txtAuthor.Font.Underline && this.txtAuthor.SelectionLength==0)
				cmdAuthor_Click(this.cmdAuthor, new EventArgs());
		}

		private void txtAuthor_MouseEnter(object sender, System.EventArgs e)
		{
			// A hand cursor appears only while the author box is underlined, matching when a click
			// opens the dialog.
			if(this.txtAuthor.Font.Underline) this.txtAuthor.Cursor = Cursors.Hand;
			else this.txtAuthor.Cursor = Cursors.IBeam;
		}

		/// <summary>
		/// Updates the window title to the edited title and sets the dirty field directly; the
		/// article's Title is changed later by UpdateToArticle.
		/// </summary>
		private void txtTitle_Leave(object sender, System.EventArgs e)
		{
			if(this.Article!=null && this.txtTitle.Text != this.Article.Title)
			{
				string old = this.Article.Title;
				CheckFormText(this.txtTitle.Text);
				this.bDirty = true;
			}
		}
		private void Article_Changed(object sender, ElementModifiedEventArgs e)
		{
			this.Dirty = true;
		}

		/// <summary>
		/// Pressing inside the rich editor runs the title check, so a title edit is registered when
		/// the user moves to the body.
		/// </summary>
		private void Editor_HtmlMouseDown(mshtml.HTMLDocument document, mshtml.IHTMLEventObj e)
		{
			this.txtTitle_Leave(this.txtTitle, new EventArgs());
		}

		/// <summary>
		/// This handler and the ones below it mark the article dirty only when the control's value
		/// differs from the article's stored value, so the values set by ResetArticle don't count
		/// as edits.
		/// </summary>
		private void cboSignificance_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.cboSignificance.Text != Article.Significance)
				this.Dirty = true;
		}

		private void dtCreateDate_ValueChanged(object sender, System.EventArgs e)
		{
			if(this.dtCreateDate.Value != MiscUtil.ParseDateTime(Article.CreateDate))
				this.Dirty = true;
		}

		private void cboCategory_Leave(object sender, System.EventArgs e)
		{
			if(this.Article!=null && this.cboCategory.Text != this.Article.Category)
				this.Dirty=true;
		}

		private void cboBlog_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void cboLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.cboLanguage.Text != this.Article.Language)
				this.Dirty = true;
		}

		private void txtUrl_Leave(object sender, System.EventArgs e)
		{
			if(this.txtUrl.Text != this.Article.Url)
				this.Dirty = true;
		}

		private void chkUseSummary_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.chkUseSummary.Checked != this.Article.UseSummaryDescription)
				this.Dirty =true;
		}

		/// <summary>
		/// Summary edits count only while the summary checkbox is ticked.
		/// </summary>
		private void txtSummary_TextChanged(object sender, System.EventArgs e)
		{
			if(this.chkUseSummary.Checked)
				if(this.txtSummary.Text != this.Article.Description)
					this.Dirty = true;
		}
	}
}
