/*
 * Shows one blog's articles in an ActiveX grid with a web-browser preview pane below it, and has a
 * second tab that lists the blog's plops and hosts their configuration controls. A find panel
 * builds ArticleFilter objects and applies them. Setting Blog subscribes to the blog's events
 * through ResetBlogSync, which records each delegate in BlogEventHandlers so ClearBlogSync or
 * Unload can detach it later, and arms PreloadTimer. That timer's tick calls ResetArticleList,
 * which refills the grid through the current Filter. Every grid row stores its article Id in the
 * COL_KEY column, and all row-to-article lookups scan that column. Grid selection raises
 * SelectedArticleChanged, which this control also handles to set CurrentArticle and redraw the
 * preview; ArticleReadTimer then marks the shown article read, and blog change events keep single
 * rows current without a full reload.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;

using Galvirel;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Crownwood.Magic.Controls;
using PBGrid6;

namespace Galvirel.Applications.PowerBlog.Controls {
	public class BlogBrowser : UserControl {
		/// <summary>
		/// The two values map to tab indexes 0 and 1 of ArticleListTabs through the CurrentView
		/// property.
		/// </summary>
		public enum BlogBrowserView { Article, Plop };

		/// <summary>
		/// Payload of SelectedArticleChanged: the article now selected, the article that was
		/// current before the change, and the 1-based grid row of the new selection.
		/// </summary>
		public class BlogBrowserArticleChangedEventArgs {
			public int ArticleRow = 0;
			public Article SelectedArticle;
			public Article PreviouslySelectedArticle;

			public BlogBrowserArticleChangedEventArgs( Article art , Article prevArt , int row ) {
				this.SelectedArticle = art;
				this.PreviouslySelectedArticle = prevArt;
				this.ArticleRow = row;
			}
		}
		public delegate void BlogBrowserArticleChangedEventHandler( object sender , BlogBrowserArticleChangedEventArgs e );

	#region declarations
		public Crownwood.Magic.Controls.TabControl ArticleListTabs;
		private Crownwood.Magic.Controls.TabPage ArticleListTab;
		private IContainer components;
		private ImageList BrowserImages;
		private Crownwood.Magic.Controls.TabPage PlopsTab;
		private Splitter splitter1;
		/// <summary>
		/// Embedded browser that renders the preview; its BeforeNavigate2 handler diverts link
		/// clicks to the main form once a document is loaded.
		/// </summary>
		private AxSHDocVw.AxWebBrowser ArticlePreview;
		/// <summary>
		/// ActiveX grid holding one row per listed article; rows are 1-based, and the COL_KEY
		/// column holds the article Id that every lookup in this class relies on.
		/// </summary>
		private AxPBGrid6.AxPBGrid ArticleList;
		/// <summary>
		/// Backing field for Blog; ResetArticleList and the constructor also assign it directly,
		/// which skips the subscription work done by the Blog setter.
		/// </summary>
		protected Galvirel.Applications.PowerBlog.BlogObjects.Blog BlogObject = null;
		/// <summary>
		/// One-shot timer: the tick handler disables it before reloading, so each enable causes
		/// exactly one ResetArticleList call once the message loop runs.
		/// </summary>
		private Timer PreloadTimer;
		/// <summary>
		/// Interval is 5000 ms; RefreshPreview restarts it on every redraw, so an article is marked
		/// read only after it has stayed in the preview for five uninterrupted seconds.
		/// </summary>
		private Timer ArticleReadTimer;
		private Panel PlopConfigPanel;
		private ListBox PlopList;
		private Splitter splitter2;
		private Button cmdExternUI;
		private Panel FindPanel;
		private Label lblFind;
		private Panel FindSimplePanel;
		private Button cmdFindAdvanced;
		private TextBox txtSimpleFind;
		private Button cmdSimpleSearch;
		private Button cmdFindClose;
		private Panel SimpleFindClosePanel;
		/// <summary>
		/// 500 ms timer started by ArticleList_Resize; its tick writes the list height to the user
		/// view settings.
		/// </summary>
		private Timer SaveRegSettingsTimer;
		private Panel FilterAnyAllOptionPanel;
		private Panel BodyFilterPanel;
		private TextBox txtBodyFilter;
		private Panel TitleFilterPanel;
		private CheckBox chkBodyFilter;
		private CheckBox chkTitleFilter;
		private TextBox txtTitleFilter;
		private Panel SignificanceFilterPanel;
		private CheckBox chkSignificanceFilter;
		private ComboBox cboSignificanceFilter;
		private Panel DateFilterPanel;
		private CheckBox chkDateFilter;
		private Panel DateRayFilterPanel;
		private ComboBox cboDateRayDateRel;
		private ComboBox cboDateRangeFilterOption;
		private Label lblFilterMatchOption1;
		private ComboBox cboFilterMatchOption;
		private Label lblFilterMatchOption2;
		private DateTimePicker dtDateFilter;
		private DateTimePicker dtDateFilter2;
		private Panel PerformAdvSearchPanel;
		private Button cmdPerformAdvSearch;
		private Label label1;
		private Panel CategoryFilterPanel;
		private CheckBox chkCategoryFilter;
		private TextBox txtCategoryFilter;
		/// <summary>
		/// Transparent panel that BlogBrowser_Load docks over the whole control; the Enabled
		/// property shows it while the control is disabled.
		/// </summary>
		private Panel DisablerPanel;

		/// <summary>
		/// Events use explicit backing fields so the code can test a field for null and invoke it
		/// directly.
		/// </summary>
		private EventHandler evBlogLoading = null;
		private EventHandler evBlogLoaded = null;
		public event EventHandler BlogLoading {
			add { evBlogLoading += value; }
			remove { evBlogLoading -= value; }
		}
		public event EventHandler BlogLoaded {
			add { evBlogLoaded += value; }
			remove { evBlogLoaded -= value; }
		}
		
		/// <summary>
		/// Raised from the Status setter, from the load loop with a progress value, and from mouse
		/// movement over the grid with a summary of the hovered article.
		/// </summary>
		private TempStatusTextEventHandler evStatusTextChange = null;
		public event TempStatusTextEventHandler StatusTextChange {
			add { evStatusTextChange += value; }
			remove { evStatusTextChange -= value; }
		}
		/// <summary>
		/// The parameterless constructor subscribes OnSelectedArticleChanged, so this field is
		/// non-null unless that handler is removed; ArticleList_SelectionChange, SelectNextArticle
		/// and SelectPreviousArticle invoke it without a null check.
		/// </summary>
		private BlogBrowserArticleChangedEventHandler evSelectedArticleChanged = null;
		public event BlogBrowserArticleChangedEventHandler SelectedArticleChanged {
			add { evSelectedArticleChanged += value; }
			remove { evSelectedArticleChanged -= value; }
		}
		/// <summary>
		/// Raised only for right-button (button 2) mouse-up on the grid, passing the grid's own
		/// sender and event data through unchanged.
		/// </summary>
		private AxPBGrid6.__PBGrid_MouseUpEventHandler evRequestArticleListContextMenu = null;
		public event AxPBGrid6.__PBGrid_MouseUpEventHandler RequestArticleListContextMenu {
			add { evRequestArticleListContextMenu += value; }
			remove { evRequestArticleListContextMenu -= value; }
		}
		/// <summary>
		/// Relayed from the blog's SettingChanged event when the setting name is exactly "Name".
		/// </summary>
		private BasicBlogEventHandler evBlogNameChanged = null;
		public event BasicBlogEventHandler BlogNameChanged {
			add { evBlogNameChanged += value; }
			remove { evBlogNameChanged -= value; }
		}

		/// <summary>
		/// Whole-number percentage of articles scanned during ResetArticleList; it keeps its
		/// previous value whenever the computed percentage has no fractional part.
		/// </summary>
		private short shLoadProgress = 0;
		/// <summary>
		/// Stays true until AutoPreview is assigned; while true, the getter re-reads
		/// App.UserViewSettings.AutoPreview on every access.
		/// </summary>
		private bool bResetAutoPreviewCheck = true;
		private bool bAutoPreview = false;
		/// <summary>
		/// True until BlogBrowser_Load finishes, so the resizes caused by initial layout and by
		/// restoring the saved height do not schedule a settings save.
		/// </summary>
		private bool bLoading = true;

		public short LoadProgress { get { return shLoadProgress; } }
		/// <summary>
		/// When shown, the list docks to the top and the fill-docked preview is brought to the
		/// front so it takes the space below the splitter; when hidden, the list fills the tab.
		/// </summary>
		public bool ShowPreviewPane {
			get { return ArticlePreview.Visible; }
			set {
				ArticlePreview.Visible = value;
				if ( value ) {
					ArticleList.Dock = DockStyle.Top;
					ArticlePreview.BringToFront();
				} else
					ArticleList.Dock = DockStyle.Fill;
			}
		}
		/// <summary>
		/// Any selected tab index other than 0 reports Plop.
		/// </summary>
		public BlogBrowserView CurrentView {
			get {
				if ( this.ArticleListTabs.SelectedIndex == 0 )
					return BlogBrowserView.Article;
				else
					return BlogBrowserView.Plop;
			}
			set {
				switch ( value ) {
					case BlogBrowserView.Article:
						ArticleListTabs.SelectedIndex = 0;
						break;
					case BlogBrowserView.Plop:
						ArticleListTabs.SelectedIndex = 1;
						break;
				}
			}
		}
		public bool AutoPreview {
			get {
				if ( bResetAutoPreviewCheck )
					bAutoPreview = App.UserViewSettings.AutoPreview;
				return bAutoPreview;
			}
			// Assigning pins the value against later user-setting changes and reloads the whole
			// list, because the body-snippet column is written only while AutoPreview is true.
			set {
				bAutoPreview = value;
				bResetAutoPreviewCheck = false;
				if ( Blog != null )
					this.ResetArticleList();
			}
		}

		private string sStatus = "";
		/// <summary>
		/// Assigning raises StatusTextChange with the new text even when it equals the old text.
		/// </summary>
		public string Status {
			get { return sStatus; }
			set {
				sStatus = value;
				if ( evStatusTextChange != null )
					evStatusTextChange( this , new StatusUpdateEventArgs( value ) );
			}
		}
		/// <summary>
		/// Maps an event name to the delegate that ResetBlogSync subscribed. Keys must be unique,
		/// because ResetBlogSync uses Hashtable.Add, which throws on a repeated key; ClearBlogSync
		/// empties the table first for that reason.
		/// </summary>
		private System.Collections.Hashtable BlogEventHandlers = new System.Collections.Hashtable();
	#endregion

	#region Construction
		/// <summary>
		/// Assigns the field rather than the Blog property, so PreloadTimer is not enabled here;
		/// the first load comes from the timer that BlogBrowser_Load enables.
		/// </summary>
		public BlogBrowser( Galvirel.Applications.PowerBlog.BlogObjects.Blog blog ) : this() {
			this.BlogObject = blog;
			this.ResetBlogSync();
		}

		public BlogBrowser() {
			InitializeComponent();
			this.SelectedArticleChanged += new BlogBrowserArticleChangedEventHandler(OnSelectedArticleChanged);
		}

		public Galvirel.Applications.PowerBlog.BlogObjects.Blog Blog {
			get	{ return BlogObject; }
			set	{
				// Detaches from the outgoing blog while BlogObject still refers to it, then swaps
				// it; assigning null leaves the control with no subscriptions and no reload.
				this.ClearBlogSync();
				BlogObject = value;
				if ( BlogObject != null ) {
					PreloadTimer.Enabled = true;
					this.ResetBlogSync();
				}
			}
		}
		/// <summary>
		/// Removes each recorded subscription by looking up the event on the Blog type by name
		/// through reflection, then empties the table so ResetBlogSync can add the same keys again.
		/// </summary>
		private void ClearBlogSync() {
			if ( BlogObject != null ) {
				foreach ( DictionaryEntry entry in BlogEventHandlers ) {
					string eventName = (string)entry.Key;
					Delegate handler = (Delegate)entry.Value;
					System.Reflection.EventInfo ev = typeof(Galvirel.Applications.PowerBlog.BlogObjects.Blog).GetEvent(eventName);
					ev.RemoveEventHandler(BlogObject,handler);
				}
				BlogEventHandlers.Clear();
			}
		}
		/// <summary>
		/// Requires Blog to be non-null. It subscribes seven handlers, six on the blog and one on
		/// its Plops collection, records each under its event name for later removal, and ends by
		/// rebuilding the plop list and its setting subscriptions.
		/// </summary>
		private void ResetBlogSync() {
			StringModifiedEventHandler blog__asce= new StringModifiedEventHandler(this.Blog_ArticleSettingChanged);
			Blog.ArticleSettingChanged += blog__asce; BlogEventHandlers.Add("ArticleSettingChanged",blog__asce);
			Galvirel.Applications.PowerBlog.BlogObjects.Article.ArticleEventHandler evChanged = new Galvirel.Applications.PowerBlog.BlogObjects.Article.ArticleEventHandler(Article_PublishedStateChanged);
			Blog.PlopArticlePublishedStateChanged += evChanged; BlogEventHandlers.Add("PlopArticlePublishedStateChanged",evChanged);
			Galvirel.Applications.PowerBlog.BlogObjects.Blog.ArticleEventHandler removeEvent = new Galvirel.Applications.PowerBlog.BlogObjects.Blog.ArticleEventHandler(Blog_ArticleRemoved);
			Blog.ArticleRemoved += removeEvent; BlogEventHandlers.Add("ArticleRemoved",removeEvent);
			Galvirel.Applications.PowerBlog.BlogObjects.Blog.ArticleEventHandler articleDeleteEvent = new Galvirel.Applications.PowerBlog.BlogObjects.Blog.ArticleEventHandler(Blog_ArticleDeletedStateChanged);
			Blog.ArticleDeletedStateChanged += articleDeleteEvent; BlogEventHandlers.Add("ArticleDeletedStateChanged",articleDeleteEvent);

			ElementModifiedEventHandler blog__ace = new ElementModifiedEventHandler(this.Blog_ArticleChanged);
			Blog.ArticleChanged += blog__ace; BlogEventHandlers.Add("ArticleChanged",blog__ace);
			EventHandler blog__pe = new EventHandler(this.Plops_PlopListChanged);
			Blog.Plops.PlopListChanged += blog__pe; BlogEventHandlers.Add("PlopListChanged",blog__pe);
			StringModifiedEventHandler blog__se = new StringModifiedEventHandler(this.Blog_SettingChanged);
			Blog.SettingChanged += blog__se; BlogEventHandlers.Add("SettingChanged",blog__se);
			this.ResetPlopList();
		}
	#endregion

	#region Global Properties
		/// <summary>
		/// Sets ShowDeleted and ShowUndeleted to opposite values, so the list shows either deleted
		/// articles only or undeleted articles only; the load loop applies the same split on its
		/// own through filter.ShowDeleted.
		/// </summary>
		public bool ShowDeleted {
			get { return this.Filter.ShowDeleted; }
			set {
				this.Filter.ShowDeleted = value;
				this.Filter.ShowUndeleted = !value;
				this.Filter.Description = "all deleted";
				if ( Blog != null ) 
					this.ResetArticleList( BlogObject , this.Filter );
			}
		}
		private ArticleFilter oFilter = null;
		public ArticleFilter Filter {
			// Created on first use, with only its description set, so Filter is never null when
			// read.
			get {
				if ( oFilter == null ) {
					oFilter = new ArticleFilter();
					oFilter.Description = "all non-deleted";
				}
				return oFilter;
			}
			// Switches to the Articles tab before reloading, so the result of a search is visible.
			set	{
				oFilter = value;
				ArticleListTabs.SelectedIndex = 0;
				if ( Blog != null ) 
					this.ResetArticleList( BlogObject , value );
			}
		}
		/// <summary>
		/// Snapshot of Filter taken by ShowFind. Both search buttons clone it, so searches do not
		/// build on one another, and closing the find panel restores it; ShowFind must run before
		/// either search button is used.
		/// </summary>
		private ArticleFilter OriginalFilter = null;
		/// <summary>
		/// PlopList indexes line up with Blog.Plops because ResetPlopList adds the names in
		/// collection order; -1 means nothing is selected.
		/// </summary>
		public Plop SelectedPlop {
			get	{ 
				int selectedIndex = PlopList.SelectedIndex;
				if ( selectedIndex == -1 )
					return null;
				else {
					return Blog.Plops[selectedIndex];
				}
			}
			set	{ 
				// A null value is ignored, and a plop not found in Blog.Plops leaves the current
				// selection unchanged.
				if ( value == null ) return;
				for ( int i = 0 ; i < Blog.Plops.Count ; i++ )
					if ( Blog.Plops[i] == value ) {
						this.PlopList.SelectedIndex = i;
						break;
					}
			}
		}
		/// <summary>
		/// Selection requested while the list was being rebuilt or while there was no blog;
		/// ResetArticleList applies it at the end if it matches Filter.
		/// </summary>
		private Article WaitingSelectedArticle = null;
		private Article oCurrentArticle = null;
		public Article SelectedArticle {
			// A pending selection wins. Otherwise null is returned while the grid or this control
			// is rebuilding, because row contents are in flux at that time.
			get {
				if ( this.WaitingSelectedArticle != null )
					return this.WaitingSelectedArticle;
				else {
					if ( !ArticleList.PB_Resetting && !bResettingList ) {
						// SelectedRow 0 means no selection; valid rows run from 1 to Rows.
						if ( ArticleList.SelectedRow > 0 && ArticleList.SelectedRow <= ArticleList.Rows )
							return GetArticleFromRow( ArticleList.SelectedRow );
						else
							return null;
					} else
						return null;
				}
			}
			set {
				if ( value == null && Blog == null ) return;

				this.WaitingSelectedArticle = null;
				// Deferred while a reload runs or while there is no blog; otherwise the grid is
				// scanned from row 1 for a matching Id, and an article that is not listed changes
				// nothing.
				if ( bResettingList || this.Blog == null ) this.WaitingSelectedArticle = value; else {
					if ( value != null ) {
						for ( int i = 1 ; i <= this.ArticleList.Rows ; i++ )
							if ( GetArticleRowId(i) == value.Id ) {
								this.ArticleList.SelectedRow = i;
								break;
							}
					} else {
						// Clearing the selection also clears CurrentArticle; any exception from
						// the grid when setting row 0 is swallowed.
						this.CurrentArticle = null;
						try { this.ArticleList.SelectedRow = 0; }
						catch {}
					}
				}
			}
		}
		/// <summary>
		/// Assigning a non-null article redraws the preview; assigning null leaves whatever is
		/// already shown.
		/// </summary>
		public Article CurrentArticle {
			get { return oCurrentArticle; }
			set {
				oCurrentArticle = value;
				if ( value != null )
					this.RefreshPreview();
			}
		}
	#endregion

	#region Preview
		/// <summary>
		/// prevArt is the article last rendered, so the preview scrolls to the top only when a
		/// different article is shown; LoadArt is a fallback article shown while SelectedArticle is
		/// null.
		/// </summary>
		private Article prevArt = null;
		private Article LoadArt = null;
		/// <summary>
		/// Picks SelectedArticle, or LoadArt when nothing is selected. On the first call only, it
		/// loads the HTML shell into the browser, returning without rendering if the pane is
		/// hidden. It then replaces the body's innerHTML with a header plus the article body.
		/// </summary>
		private void RefreshPreview() {
			Article art = SelectedArticle;
			// During a reload SelectedArticle is null, so this shows the placeholder article whose
			// Body carries the progress bar HTML.
			if ( art == null && LoadArt != null ) art = LoadArt;

			if ( bPreviewInit == false ) {
				if ( ArticlePreview.Visible == false ) return;

				object nullObj = null;
				bArticlePreviewNavigating = true;
				string template = (string)App.GetEmbeddedResource("Resources/ArticlePreview.htm");
				// The embedded template is written to a uniquely named temp .htm file, because
				// Navigate takes a path; the file is deleted once navigation completes.
				string templLoc = App.GetTempPath() + "PowerBlog_" + MiscUtil.RandomString(10,false) + ".htm";
				StreamWriter sw = File.CreateText( templLoc );
				sw.Write(template);
				sw.Flush();
				sw.Close();
				ArticlePreview.Navigate(templLoc,ref nullObj,ref nullObj,ref nullObj,ref nullObj);
				// Pumps messages until ArticlePreview_NavigateComplete clears the flag; without
				// DoEvents that event could not be delivered and the loop would not end.
				while ( bArticlePreviewNavigating )
					{ Application.DoEvents(); System.Threading.Thread.Sleep(0); }
				bPreviewInit = true;
				File.Delete(templLoc);
			}
			
			string bodyInner = @"<div id=""PBPreviewHead"" class=""PBPreviewHead"">" + this.GeneratePreviewHeader(art) + "</div><div id=\"PBPreviewBody\" class=\"PBPreviewBody\">";
			// Html bodies are inserted as they are, and Plain bodies are converted by TextToHtml;
			// any other encoding leaves an empty body div.
			if ( art.BodyEncoding == Article.BodyTextEncoding.Html )
				bodyInner += art.Body;
			else if ( art.BodyEncoding == Article.BodyTextEncoding.Plain )
				bodyInner += Galvirel.Applications.PowerBlog.BlogObjects.Util.TextToHtml(art.Body);
			bodyInner += "</div>";
			PreviewDocument.body.innerHTML = bodyInner;
			// Disabling and then re-enabling restarts the 5-second read countdown from zero.
			ArticleReadTimer.Enabled = false;
			ArticleReadTimer.Enabled = true;
			// Re-rendering the same article, for example after an edit, keeps the reader's scroll
			// position; only a change of article scrolls back to the top.
			if ( art != prevArt ) {
				PreviewDocument.parentWindow.execScript("document.parentWindow.scrollTo(0,0);","Javascript");
				prevArt = art;
			}
		}

		/// <summary>
		/// Builds the header HTML, passing every article and blog value through
		/// WebUtility.HtmlEncode. The title and blog name become links only when their URL is
		/// non-blank, and dates are parsed by MiscUtil.ParseDateTime and printed with
		/// DateTime.ToString.
		/// </summary>
		private string GeneratePreviewHeader(Article art) {
			string result = "<span style=\"font-size:12pt;\"><b>";
			if ( art.Url.Trim() != "" )
				result += "<a href=\"" + WebUtility.HtmlEncode(art.Url) + "\">";
			result += WebUtility.HtmlEncode(art.Title);
			if ( art.Url.Trim() != "" )
				result += "</a>";
			result += "</b></span>";

			if ( art.OwnerBlog.Url.Trim() != "" ) result += "<br><a href=\"" + WebUtility.HtmlEncode(art.OwnerBlog.Url) + "\">" + WebUtility.HtmlEncode(art.OwnerBlog.Name) + "</a>";
			// With an author name, it links the name when AuthorUrl is set and appends a mailto
			// link if there is an email; with only an email, the address itself is shown as the
			// author link.
			if ( art.Author != "" ) {
				if ( art.AuthorUrl != "" )
					result += "<br>Author: <a href=\"" + WebUtility.HtmlEncode(art.AuthorUrl) + "\">" + WebUtility.HtmlEncode(art.Author) + "</a>";
				else result += "<br>Author: " + WebUtility.HtmlEncode(art.Author);
				if ( art.AuthorEmail != "" ) result += " &nbsp;[ <a href=\"mailto:" + WebUtility.HtmlEncode(art.AuthorEmail) + "\">email</a> ]";
			} else if ( art.AuthorEmail != "" )
				result += "<br>Author: <a href=\"mailto:" + WebUtility.HtmlEncode(art.AuthorEmail) + "\">" + WebUtility.HtmlEncode(art.AuthorEmail) + "</a>";
			if ( art.PublishDate != "" ) result += "<br>Published: " + MiscUtil.ParseDateTime(art.PublishDate).ToString();
			if ( art.ModifyDate != "" ) result += "<br>Modified: " + MiscUtil.ParseDateTime(art.ModifyDate).ToString();
			if ( art.Modified ) result += "<div class=\"PBPreviewHeadInfo\">This article has been modified since it was last published.</div>";
			return result;
		}

		/// <summary>
		/// Casts the browser's current document to the MSHTML document type; RefreshPreview writes
		/// into its body.
		/// </summary>
		private mshtml.HTMLDocument PreviewDocument {
			get { return ((mshtml.HTMLDocument)ArticlePreview.Document); }
		}
	#endregion
	#region Artice List Control

		/// <summary>
		/// Lets the grid sort rows itself, clears it, and configures it keyed by the blog Id once a
		/// blog is present.
		/// </summary>
		private void SetupArticleList() {
			ArticleList.PB_HandleSorting = true;
			this.ArticleList.Clear(true);

			if ( BlogObject != null ) ArticleList.PB_Setup((short)1,"PowerBlog 2", BlogObject.Id);
		}

		/// <summary>
		/// Returns "" for row 0 or a negative row instead of throwing, unlike ArticleIdFromRow; the
		/// key column is found by its key rather than by a fixed index.
		/// </summary>
		public string GetArticleRowId (int r) {
			if ( r <= 0 )
				return "";
			else
				return (string)ArticleList.get_Cell( r , (int)ArticleList.get_ColumnIndex("COL_KEY") ).Text;
		}
		/// <summary>
		/// Looks the row's Id up in Blog.Articles, so it needs Blog set and a row that holds a key.
		/// </summary>
		public Article GetArticleFromRow (int row) {
			return this.Blog.Articles[GetArticleRowId(row)];
		}

		public void ResetArticleList() { this.ResetArticleList( this.Blog , this.Filter ); }
		private bool bCancelLoad = false; 
		/// <summary>
		/// Has an effect only during a reload. The load loop checks the flag before each article
		/// and stops, keeping the rows added so far, and the flag is cleared when the reload ends.
		/// </summary>
		public void CancelLoad() {
			if ( this.bResettingList ) {
				bCancelLoad = true;
			}
		}
		/// <summary>
		/// Starts true, so until the first reload finishes the SelectedArticle getter returns null
		/// and the setter defers the selection.
		/// </summary>
		bool bResettingList = true;
		public bool Loading {
			get { return bResettingList; }
		}
		/// <summary>
		/// Rebuilds the grid from blog through filter. Monitor locks are reentrant, so a nested
		/// call from inside Application.DoEvents on the same thread is not stopped by the lock; the
		/// PB_Resetting check returns early in that case. A null blog throws
		/// NullReferenceException.
		/// </summary>
		public void ResetArticleList(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog, ArticleFilter filter) {
			lock ( this ) {
				this.Cursor = Cursors.WaitCursor;
				this.bResettingList = true;
                bool bShowDeleted = filter.ShowDeleted;
				oCurrentArticle = null;

				if ( blog != null ) {
		#region Code to load the art
					Status = "Loading, please wait...";
					if ( evBlogLoading != null ) evBlogLoading( this , new EventArgs() );
					this.Cursor = Cursors.AppStarting;
					if ( ArticleList.PB_Resetting ) return;
					ArticleList.PB_Resetting = true;
					this.BlogObject = blog;
					// bResettingList is already true at this point, so this yields only a pending
					// WaitingSelectedArticle, or null.
					Article SelectedArt = this.SelectedArticle;
					ArticleList.PB_SetMousePointer(11); // Hourglass
					Application.DoEvents();
					ArticleList.Clear(false);
					// Placeholder article with blank author and date fields, so its preview header
					// shows only the title "[ loading... ]"; as LoadArt it carries the progress
					// HTML in its Body.
					Article loadArt = new Article();
					loadArt.Author = loadArt.AuthorNickname = loadArt.AuthorEmail = loadArt.AuthorUrl = loadArt.CreateDate = "";
					this.LoadArt = loadArt;
					loadArt.Title = "[ loading... ]"; 
					AddArticleListRow(loadArt);
					// Redraw stays off during the bulk insert; each AddArticleListRow saves and
					// restores this value instead of forcing a redraw.
					ArticleList.Redraw = false;
					ArticleList.Clear(false);
					int total = BlogObject.Articles.Count;
					int got = 0;
					for ( int i = 0 ; i < BlogObject.Articles.Count ; i++ ) {
						if ( this.bCancelLoad )
						{ break; }
						Article art = BlogObject.Articles[i];
						// A null filter falls back to Filter, which is itself created on first
						// use; the final fallback is a new ArticleFilter.
						if ( filter == null ) filter = Filter;
						if ( filter == null ) filter = new ArticleFilter();
						// Deleted-state gate applied before the filter: with bShowDeleted only
						// deleted articles pass, and without it only undeleted ones.
						if ( ( bShowDeleted && art.Deleted ) || ( !art.Deleted && !bShowDeleted ) )
						if ( filter.Match(art) ) {
							// AddArticleListRow returns 0 when it skips an article, which is
							// already listed or no longer in its blog, so got counts only rows
							// actually added.
							if ( AddArticleListRow(art) != 0 ) got++;
							// Truncates the percentage by cutting at the ".". For example i=37 of
							// 200 gives "18.5", so progress becomes 18. For i=50 of 200 the result
							// is "25" with no ".", so shLoadProgress keeps its previous value.
							string p = (((double)i / (double)total) * 100d).ToString();
							if ( p.IndexOf(".") > -1 ) {
								p = p.Substring(0,p.IndexOf("."));
								shLoadProgress = short.Parse(p);
							}
							if ( evStatusTextChange != null )
								evStatusTextChange( this , new StatusUpdateEventArgs( "Loading, please wait..." , LoadProgress ) );
							// Progress bar HTML whose inner table is LoadProgress*2 pixels wide
							// inside a 202-pixel frame, so 50% draws 100 pixels.
							loadArt.Body = "<table width=\"100%\" height=\"100%\" border=\"0\"><tr><td valign=\"middle\" align=\"center\"><table border=\"0\"><tr><td nowrap align=\"center\"><font size=\"2\">" + i + @" article(s) of " + total + " (" + LoadProgress +@"%)</font><br><table border=""1"" bgcolor=""ffffff"" cellpadding=""0"" cellspacing=""0"" width=""202"" height=""7"" bordercolor=""#e0e0e0""><tr><td  bordercolor=""#ffffff"" style=""border=none;border-style:none"" nowrap><table border=""0"" width=""" + ( LoadProgress * 2 ) + @""" height=""5"" cellspacing=""0"" cellpadding=""0"" bgcolor=""#e0e0e0""><tr><td nowrap><font size=""1"">&nbsp;</font></td></tr></table></td></tr></table></td></tr></table></td></tr></table>";
							// Redrawing and pumping messages after each matched article keeps the
							// UI responsive, and it is what lets CancelLoad be called while the
							// loop runs.
							RefreshPreview();
							Application.DoEvents();
						}
					}
					// Rows were each inserted at the top, so the grid is re-sorted once after the
					// loop.
					ArticleList.PB_ReSort();
					ArticleList.Redraw = true;
					// Restores the captured selection; otherwise the first row is shown in the
					// preview through LoadArt, because SelectedArticle is still null while
					// bResettingList is set.
					if ( ArticleList.Rows > 0 )
						if ( SelectedArt != null )
							this.SelectedArticle = SelectedArt;
						else {
							this.LoadArt = GetArticleFromRow(1);
							this.RefreshPreview();
						}
					ArticleList.PB_SetMousePointer(0); // Arrow
					ArticleList.PB_Resetting = false;
					this.Cursor = Cursors.Default;
					if ( evBlogLoaded != null ) evBlogLoaded( this , new EventArgs() );
					Status = "Loaded.";
					if ( ArticleList.Rows > 0 ) {
						this.ArticleList.SelectedRow = 1;
						this.RefreshPreview();
					}
		#endregion
				} else {
					this.bResettingList = false;
					throw new NullReferenceException("A null value was sent to BlogBrowser.ResetArticleList(..) where a Blog object was expected.");
				}
				// Clearing the flags here, and not before, keeps the SelectedArticle setter
				// deferring during the restore steps above.
				this.bCancelLoad = false;
				this.bResettingList = false;
				this.Cursor = Cursors.Default;

				// The pending selection is checked against the Filter property, not against the
				// filter argument of this call.
				if ( WaitingSelectedArticle != null && this.Filter.Match(WaitingSelectedArticle) )
					this.SelectedArticle = WaitingSelectedArticle;
			}
		}
		/// <summary>
		/// Scans every row's COL_KEY cell and returns the 1-based row of the first match, or 0.
		/// AddArticleListRow and ResetArticleListRow each call it, so filling n rows reads on the
		/// order of n² cells.
		/// </summary>
		public int GetArticleRow( Article art ) {
			string id = art.Id;
			int colNum = this.GetArticleListRealColIndex("COL_KEY");
			int result = 0;
			for ( int i = 0 ; i < ArticleList.Rows ; i++ ) {
				cGridCell c = this.ArticleList.get_Cell(i+1,colNum);
				string colVal = (string)c.Text;
				if ( colVal == id )
					return ( i + 1 );
			}
			return result;
		}
		public int AddArticleListRow ( Article art ) {
			return this.AddArticleListRow(art,0);
		}
		/// <summary>
		/// Returns 0 when the article is not in its blog or is already listed. RowBefore 0 means
		/// "at the top": it becomes 1 when rows exist, or -1 (append) for an empty grid. The return
		/// value is the final RowBefore, so it is non-zero whenever a row was added.
		/// </summary>
		public int AddArticleListRow ( Article art , int RowBefore ) {
			if ( ! art.OwnerBlog.ArticleExists(art) ) return 0;
			if ( this.GetArticleRow(art) > 0 ) return 0;
			if ( RowBefore == 0 ) if ( this.ArticleList.Rows > 0 ) RowBefore = 1; else RowBefore = -1;
			// The grid row key combines the blog Id and article Id separated by a colon; for
			// example blog "b1" and article "a7" give "b1:a7".
			this.ArticleList.AddRow(RowBefore,art.OwnerBlog.Id + @":" + art.Id,true,16,false,1);
			int rn = 0;
			// For -1 (append) the new row is the last row; otherwise it is the row that was
			// inserted before.
			if ( RowBefore < 1 )
				rn = ArticleList.Rows;
			else
				rn = RowBefore;
			// COL_KEY has to be written before ResetArticleListRow, because that method finds the
			// row by scanning this column.
			this.ArticleList.get_Cell(rn,this.GetArticleListRealColIndex("COL_KEY")).Text = art.Id;
			this.ArticleList.PB_SetArticleHdrColumn(rn,this.GetArticleListRealColIndex("COL_BLOGKEY"),art.OwnerBlog.Id,this.ArticleList.Font.Name,!art.ReadState);
			this.ResetArticleListRow(art);
			return RowBefore;
		}
		public void RemoveArticleListRow( Article art ) {
			int row = this.GetArticleRow( art );
			this.ArticleList.RemoveRow(row);
		}
		/// <summary>
		/// Rewrites every display column of the article's row. It returns quietly when the grid is
		/// empty or the article is not listed, and it saves and restores Redraw so it works both
		/// inside bulk loads and on its own.
		/// </summary>
		public void ResetArticleListRow( Article art ) {
			if ( ArticleList.Rows == 0 ) return;
			int row = this.GetArticleRow(art);
			if ( row == 0 ) return;
			bool bRedraw = ArticleList.Redraw; ArticleList.Redraw = false;
			// Empty date strings are shown blank rather than as whatever ParseDateTime returns for
			// them.
			string CreateDate = MiscUtil.ParseDateTime(art.CreateDate).ToString(); if ( art.CreateDate == "" ) CreateDate = "";
			string PublishDate= MiscUtil.ParseDateTime(art.PublishDate).ToString(); if ( art.PublishDate == "" ) PublishDate = "";
			string ModifyDate = MiscUtil.ParseDateTime(art.ModifyDate).ToString(); if ( art.ModifyDate == "" ) ModifyDate = "";
			this.ArticleList.PB_SetArticleSigColumn(row,this.GetArticleListRealColIndex("COL_SIGNIFICANCE"),art.Significance);
			this.ArticleList.PB_SetArticlePubColumn(row,this.GetArticleListRealColIndex("COL_PUBLISH"),art.PublishDate,art.Modified,art.Deleted);
			// The last argument is true for unread articles; for read articles the loop below also
			// clears Bold on every cell of the row.
			this.ArticleList.PB_SetArticleHdrColumn(row,this.GetArticleListRealColIndex("COL_TITLE"),art.Title,this.ArticleList.Font.Name,!art.ReadState);
			this.ArticleList.PB_SetArticleHdrColumn(row,this.GetArticleListRealColIndex("COL_AUTHOR"),art.Author,this.ArticleList.Font.Name,!art.ReadState);
			this.ArticleList.PB_SetArticleHdrColumn(row,this.GetArticleListRealColIndex("COL_CREATEDATE"),CreateDate,this.ArticleList.Font.Name,!art.ReadState);
			this.ArticleList.PB_SetArticleHdrColumn(row,this.GetArticleListRealColIndex("COL_PUBLISHDATE"),PublishDate,this.ArticleList.Font.Name,!art.ReadState);
			this.ArticleList.PB_SetArticleHdrColumn(row,this.GetArticleListRealColIndex("COL_MODIFYDATE"),ModifyDate,this.ArticleList.Font.Name,!art.ReadState);
			this.ArticleList.PB_SetArticleHdrColumn(row,this.GetArticleListRealColIndex("COL_CATEGORY"),art.Category,this.ArticleList.Font.Name,!art.ReadState);
			this.ArticleList.PB_SetArticleHdrColumn(row,this.GetArticleListRealColIndex("COL_BLOGKEY"),art.OwnerBlog.Id,this.ArticleList.Font.Name,!art.ReadState);
			if ( art.ReadState ) {
				for ( int i = 1 ; i <= this.ArticleList.Columns ; i++ )
					((stdole.Font)ArticleList.get_Cell(row,i).Font).Bold = false;
			}
			// With AutoPreview on, bodies of 200 characters or more are cut to 197 characters plus
			// "...", so a 250-character body becomes exactly 200; a 199-character body is kept
			// whole. With it off, the body column is blanked.
			if ( this.AutoPreview ) {
				string body = art.BodyText;
				if ( body.Length >= 200 )
					body = body.Substring(0,197) + "...";
				this.ArticleList.PB_SetArticleBdyColumn(row,this.GetArticleListRealColIndex("COL_BODY"),body,true,this.ArticleList.Font.Name,false,true,ColorTranslator.ToWin32(Color.Blue));
			} else
				this.ArticleList.PB_SetArticleBdyColumn(row,this.GetArticleListRealColIndex("COL_BODY"),"",false,this.ArticleList.Font.Name,false,true,ColorTranslator.ToWin32(Color.Blue));
			this.ArticleList.Redraw = bRedraw;
			// Keeps the preview in step when the displayed article's row changes.
			if ( art == CurrentArticle )
				this.RefreshPreview(); 
		}
		private int GetArticleListRealColIndex( string colKey ) {
			return (int)this.ArticleList.get_ColumnIndex(colKey);
		}
	#endregion

	#region Global Cleanup
		/// <summary>
		/// Detaches from the blog, drops references, and stops all three timers before disposing
		/// components; any exception during disposal is swallowed.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			try {
				if ( disposing ) {
					this.ClearBlogSync();
					oCurrentArticle = null;
					oFilter = null;
					this.BlogObject = null;
					this.ArticleList = null;
					this.ArticleReadTimer.Enabled = false;
					this.PreloadTimer.Enabled = false;
					this.SaveRegSettingsTimer.Enabled = false;
					if( components != null ) components.Dispose();
				}
				base.Dispose( disposing );
			} catch {}
		}
	#endregion

		/// <summary>
		/// Docks the disabler panel, prepares the grid and arms PreloadTimer for the first load,
		/// then restores the saved list height and preview setting and sets the find panel
		/// defaults. bLoading is cleared last so that the height restore does not trigger a save.
		/// </summary>
		private void BlogBrowser_Load(object sender, System.EventArgs e) {
			this.DisablerPanel.Dock = DockStyle.Fill;
			this.SetupArticleList();
			this.PreloadTimer.Enabled = true;
			this.ArticleList.Height = App.UserViewSettings.ArticleListHeight;
			this.ShowPreviewPane = App.UserViewSettings.DisplayPreviewPane;
			this.cboFilterMatchOption.Text = "all";
			this.cboSignificanceFilter.Text = "High";
			this.cboDateRayDateRel.Text = "Create Date";
			this.cboDateRangeFilterOption.Text = "on";
			bLoading = false;
		}
		/// <summary>
		/// Throws IndexOutOfRangeException for rows below 1, unlike GetArticleRowId, and returns ""
		/// when the grid returns no cell; both the row and the resulting Id are logged at low
		/// level.
		/// </summary>
		public string ArticleIdFromRow(int row) {
			App.Log( "Selected row: " + row.ToString() , Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.Low );
			if ( row < 1 )
				throw new IndexOutOfRangeException();
			string result = "";
			PBGrid6.cGridCell cell = ArticleList.get_Cell(row,this.GetArticleListRealColIndex("COL_KEY"));
			if ( cell != null ) result = (string)cell.Text;
			App.Log("Selected article id: " + result , Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.Low );
			return result;
		}
		/// <summary>
		/// Returns articles in current grid order, row 1 first.
		/// </summary>
		public Article[] GetVisibleArticles() {
			ArrayList ret = new ArrayList();
			for ( int i = 0 ; i < ArticleList.Rows ; i++ )
				ret.Add(this.GetArticleFromRow(i+1));
			return (Article[])ret.ToArray( typeof( Article ) );
		}
		/// <summary>
		/// Raises SelectedArticleChanged only when the newly selected row holds a key; the previous
		/// article is taken from CurrentArticle before the handlers change it.
		/// </summary>
		private void ArticleList_SelectionChange(object sender, AxPBGrid6.__PBGrid_SelectionChangeEvent e) {
			Article prevArt = this.CurrentArticle;
			string ids = ArticleIdFromRow( e.lRow );
			if ( ids != "" ) {
				Article currArt = Blog.Articles[ids];
                evSelectedArticleChanged(this, new BlogBrowserArticleChangedEventArgs(currArt, prevArt, e.lRow));
			}
		}

		private void ArticleList_ColumnClick(object sender, AxPBGrid6.__PBGrid_ColumnClickEvent e) {
		}

		/// <summary>
		/// Opens the selected article in the main form when one exists, otherwise in a standalone
		/// editor through OpenArticle.
		/// </summary>
		private void ArticleList_DblClick(object sender, AxPBGrid6.__PBGrid_DblClickEvent e) {
			if ( App.fMainForm != null && this.SelectedArticle != null )
				App.fMainForm.OpenArticle(this.SelectedArticle);
			else if ( this.SelectedArticle != null )
				OpenArticle(this.SelectedArticle);
		}

		/// <summary>
		/// Enter arrives as key code 13 or 10; both open the selected article in the same way as a
		/// double-click.
		/// </summary>
		private void ArticleList_KeyDown(object sender, AxPBGrid6.__PBGrid_KeyDownEvent e) {
			if ( e.keyCode == 13 || e.keyCode == 10 )
				if ( App.fMainForm != null && this.SelectedArticle != null )
					App.fMainForm.OpenArticle(this.SelectedArticle);
				else if ( this.SelectedArticle != null )
					OpenArticle(this.SelectedArticle);
		}

		/// <summary>
		/// Without a main form, it builds an editor for the article and checks App.EditorWindows
		/// under that editor's Id. If none is registered, it registers and shows the new editor; if
		/// one is, it shows and focuses the existing editor instead.
		/// </summary>
		public void OpenArticle(Article art) {
			if ( App.fMainForm != null && art != null )
				App.fMainForm.OpenArticle(art);
			else {
				Galvirel.Applications.PowerBlog.PersonalClient2.ArticleEditor editor = new Galvirel.Applications.PowerBlog.PersonalClient2.ArticleEditor(art, new BlogCollection(new Galvirel.Applications.PowerBlog.BlogObjects.Blog[] { art.OwnerBlog }));
				if (App.EditorWindows[editor.Id] == null)
				{
					Galvirel.Applications.PowerBlog.PersonalClient2.App.EditorWindows.Add(editor);
					editor.Show();
				}
				else
				{
					App.EditorWindows[editor.Id].Show();
					App.EditorWindows[editor.Id].Focus();
				}
			}
		}

		/// <summary>
		/// Navigation is allowed only while PreviewDocument is null or there is no main form;
		/// otherwise every navigation, such as a clicked link in the preview, is cancelled and its
		/// URL opened by the main form.
		/// </summary>
		private void ArticlePreview_BeforeNavigate( object sender , AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e) {
			if ( PreviewDocument != null && App.fMainForm != null ) {
				App.fMainForm.OpenBrowser(e.uRL.ToString());
				e.cancel = true;
			}
        }
		bool bArticlePreviewNavigating = false;
		/// <summary>
		/// Ends the wait loop in RefreshPreview's first-time template load.
		/// </summary>
		private void ArticlePreview_NavigateComplete(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e) {
			bArticlePreviewNavigating = false;
		}

		private void ArticlePreview_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e) {
			
		}

		private void ArticlePreview_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e) {
			Status = e.text;
		}

		/// <summary>
		/// Button 2 is the right mouse button.
		/// </summary>
		private void ArticleList_MouseUp(object sender, AxPBGrid6.__PBGrid_MouseUpEvent e) {
			if ( this.evRequestArticleListContextMenu != null && e.button == 2 )
				evRequestArticleListContextMenu(sender,e);
			
		}

		private void ArticleList_MouseDown(object sender, AxPBGrid6.__PBGrid_MouseDownEvent e) {
		}

		private void ArticleList_AfterMouseDown(object sender, AxPBGrid6.__PBGrid_AfterMouseDownEvent e) {
			
		}

		private void ArticleList_ColumnWidthChanging(object sender, AxPBGrid6.__PBGrid_ColumnWidthChangingEvent e) {
			
		}

		private void ArticleList_ColumnWidthChanged(object sender, AxPBGrid6.__PBGrid_ColumnWidthChangedEvent e) {
			
		}

		private void ArticleList_ColumnOrderChanged(object sender, System.EventArgs e) {
			
		}

		private void ArticleList_ColumnWidthStartChange(object sender, AxPBGrid6.__PBGrid_ColumnWidthStartChangeEvent e) {
			
		}

		/// <summary>
		/// Row currently painted with the hover colour, or 0; HoverRow sets it only when it
		/// actually paints a cell.
		/// </summary>
		private int LastHoverRow = 0;
		/// <summary>
		/// Restores default cell background colours on a row; row 0 or a row beyond the grid is
		/// ignored, and cells the grid cannot return are skipped.
		/// </summary>
		private void UnHoverRow( int row ) {
			if ( row == 0 || row > this.ArticleList.Rows ) return;
			for ( int i = 1 ; i < this.ArticleList.Columns ; i++ ) {
				cGridCell c = null;
				try {
					c = this.ArticleList.get_Cell(row,i);
				} catch {}
				if ( c != null )
					c.DefaultBackColor();
			}
		}
		/// <summary>
		/// Paints the row beige, except the COL_BODY cell, when HoverRows is on; out-of-range rows
		/// are ignored.
		/// </summary>
		private void HoverRow( int row ) {
			if ( HoverRows ) {
				if ( row == 0 || row > this.ArticleList.Rows ) return;
				for ( int i = 1 ; i <= this.ArticleList.Columns ; i++ ) {
					cGridCell c = null;
					try {
						c = this.ArticleList.get_Cell(row,i);
					} catch {}
					if ( c != null )
					if ( this.ArticleList.get_ColumnKey(i) != "COL_BODY" ) {
						c.BackColor = (uint)ColorTranslator.ToOle(Color.Beige);
						LastHoverRow = row;
					}
				}
			}
		}

		/// <summary>
		/// Read from the user view settings when the field is initialised, before the constructor
		/// body runs.
		/// </summary>
		private bool bHoverRows = App.UserViewSettings.ArticleListHoverRows;
		public bool HoverRows {
			get { return bHoverRows; }
			set { bHoverRows = value; }
		}

		/// <summary>
		/// While the grid is resetting, it only repeats the loading progress status. Otherwise it
		/// finds the cell under the pointer, moves the hover highlight if the row changed, and
		/// reports a summary of the hovered article.
		/// </summary>
		private void ArticleList_MouseMove(object sender, AxPBGrid6.__PBGrid_MouseMoveEvent e) {
			if ( this.ArticleList.PB_Resetting ) {
				if ( evStatusTextChange != null )
					evStatusTextChange( this , new StatusUpdateEventArgs( "Loading, please wait..." , LoadProgress ) );
			} else {
				int row = 0;
				int col = 0;
				this.ArticleList.CellFromPoint((int)e.x/15,(int)e.y/15,ref row,ref col);
				int r = row;
				if ( r != LastHoverRow ) {
					this.UnHoverRow(LastHoverRow);
					this.HoverRow( r );
				}
				if ( r != 0 ) {
					Article art = this.GetArticleFromRow(r);
					// For example an article with author "Author", title "Title" and both dates
					// set produces "Author: Title - created (Published: published)", using the raw
					// stored date strings.
					string txt = art.Author + ": " + art.Title;
					if ( art.CreateDate != "" ) txt += " - " + art.CreateDate;
					if ( art.PublishDate != "" ) txt += " (Published: " + art.PublishDate + ")";
					if ( evStatusTextChange != null )
						evStatusTextChange( this , new StatusUpdateEventArgs( txt ) );
				}
			}
		}

		/// <summary>
		/// Disables itself first, so one enable yields one reload; any exception from the reload is
		/// swallowed.
		/// </summary>
		private void PreloadTimer_Tick(object sender, System.EventArgs e) {
			this.PreloadTimer.Enabled = false;
			try { if ( this.Blog != null ) this.ResetArticleList(BlogObject,Filter); } catch {}
		}

	#region InitializeComponent
		/// <summary>
		/// Builds the control tree: the tab control with the article tab (grid, splitter, preview)
		/// and the plops tab (list, splitter, config panel), the hidden find panel with its filter
		/// rows, and the timers. It wires every grid, browser, timer and find-panel handler defined
		/// in this class.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BlogBrowser));
            this.ArticleListTabs = new Crownwood.Magic.Controls.TabControl();
            this.ArticleListTab = new Crownwood.Magic.Controls.TabPage();
            this.ArticlePreview = new AxSHDocVw.AxWebBrowser();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.ArticleList = new AxPBGrid6.AxPBGrid();
            this.BrowserImages = new System.Windows.Forms.ImageList(this.components);
            this.PlopsTab = new Crownwood.Magic.Controls.TabPage();
            this.cmdExternUI = new System.Windows.Forms.Button();
            this.PlopConfigPanel = new System.Windows.Forms.Panel();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.PlopList = new System.Windows.Forms.ListBox();
            this.PreloadTimer = new System.Windows.Forms.Timer(this.components);
            this.ArticleReadTimer = new System.Windows.Forms.Timer(this.components);
            this.FindPanel = new System.Windows.Forms.Panel();
            this.PerformAdvSearchPanel = new System.Windows.Forms.Panel();
            this.cmdPerformAdvSearch = new System.Windows.Forms.Button();
            this.DateFilterPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.dtDateFilter2 = new System.Windows.Forms.DateTimePicker();
            this.dtDateFilter = new System.Windows.Forms.DateTimePicker();
            this.DateRayFilterPanel = new System.Windows.Forms.Panel();
            this.cboDateRangeFilterOption = new System.Windows.Forms.ComboBox();
            this.cboDateRayDateRel = new System.Windows.Forms.ComboBox();
            this.chkDateFilter = new System.Windows.Forms.CheckBox();
            this.SignificanceFilterPanel = new System.Windows.Forms.Panel();
            this.cboSignificanceFilter = new System.Windows.Forms.ComboBox();
            this.chkSignificanceFilter = new System.Windows.Forms.CheckBox();
            this.CategoryFilterPanel = new System.Windows.Forms.Panel();
            this.txtCategoryFilter = new System.Windows.Forms.TextBox();
            this.chkCategoryFilter = new System.Windows.Forms.CheckBox();
            this.BodyFilterPanel = new System.Windows.Forms.Panel();
            this.txtBodyFilter = new System.Windows.Forms.TextBox();
            this.chkBodyFilter = new System.Windows.Forms.CheckBox();
            this.TitleFilterPanel = new System.Windows.Forms.Panel();
            this.txtTitleFilter = new System.Windows.Forms.TextBox();
            this.chkTitleFilter = new System.Windows.Forms.CheckBox();
            this.FilterAnyAllOptionPanel = new System.Windows.Forms.Panel();
            this.lblFilterMatchOption2 = new System.Windows.Forms.Label();
            this.cboFilterMatchOption = new System.Windows.Forms.ComboBox();
            this.lblFilterMatchOption1 = new System.Windows.Forms.Label();
            this.FindSimplePanel = new System.Windows.Forms.Panel();
            this.txtSimpleFind = new System.Windows.Forms.TextBox();
            this.cmdSimpleSearch = new System.Windows.Forms.Button();
            this.cmdFindAdvanced = new System.Windows.Forms.Button();
            this.SimpleFindClosePanel = new System.Windows.Forms.Panel();
            this.cmdFindClose = new System.Windows.Forms.Button();
            this.lblFind = new System.Windows.Forms.Label();
            this.SaveRegSettingsTimer = new System.Windows.Forms.Timer(this.components);
            this.DisablerPanel = new System.Windows.Forms.Panel();
            this.ArticleListTabs.SuspendLayout();
            this.ArticleListTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ArticlePreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ArticleList)).BeginInit();
            this.PlopsTab.SuspendLayout();
            this.FindPanel.SuspendLayout();
            this.PerformAdvSearchPanel.SuspendLayout();
            this.DateFilterPanel.SuspendLayout();
            this.DateRayFilterPanel.SuspendLayout();
            this.SignificanceFilterPanel.SuspendLayout();
            this.CategoryFilterPanel.SuspendLayout();
            this.BodyFilterPanel.SuspendLayout();
            this.TitleFilterPanel.SuspendLayout();
            this.FilterAnyAllOptionPanel.SuspendLayout();
            this.FindSimplePanel.SuspendLayout();
            this.SimpleFindClosePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ArticleListTabs
            // 
            this.ArticleListTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ArticleListTabs.IDEPixelArea = true;
            this.ArticleListTabs.Location = new System.Drawing.Point(0, 272);
            this.ArticleListTabs.Name = "ArticleListTabs";
            this.ArticleListTabs.SelectedIndex = 0;
            this.ArticleListTabs.SelectedTab = this.ArticleListTab;
            this.ArticleListTabs.Size = new System.Drawing.Size(408, 216);
            this.ArticleListTabs.TabIndex = 0;
            this.ArticleListTabs.TabPages.AddRange(new Crownwood.Magic.Controls.TabPage[] {
            this.ArticleListTab,
            this.PlopsTab});
            this.ArticleListTabs.SelectionChanged += new System.EventHandler(this.ArticleListTabs_SelectionChanged);
            // 
            // ArticleListTab
            // 
            this.ArticleListTab.Controls.Add(this.ArticlePreview);
            this.ArticleListTab.Controls.Add(this.splitter1);
            this.ArticleListTab.Controls.Add(this.ArticleList);
            this.ArticleListTab.ImageIndex = 0;
            this.ArticleListTab.ImageList = this.BrowserImages;
            this.ArticleListTab.Location = new System.Drawing.Point(0, 0);
            this.ArticleListTab.Name = "ArticleListTab";
            this.ArticleListTab.Size = new System.Drawing.Size(408, 191);
            this.ArticleListTab.TabIndex = 3;
            this.ArticleListTab.Title = "Articles";
            // 
            // ArticlePreview
            // 
            this.ArticlePreview.ContainingControl = this;
            this.ArticlePreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ArticlePreview.Enabled = true;
            this.ArticlePreview.Location = new System.Drawing.Point(0, 164);
            this.ArticlePreview.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("ArticlePreview.OcxState")));
            this.ArticlePreview.Size = new System.Drawing.Size(408, 27);
            this.ArticlePreview.TabIndex = 6;
            this.ArticlePreview.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this.ArticlePreview_StatusTextChange);
            this.ArticlePreview.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.ArticlePreview_NavigateComplete);
            this.ArticlePreview.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.ArticlePreview_NewWindow2);
            this.ArticlePreview.BeforeNavigate2 += new AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler(this.ArticlePreview_BeforeNavigate);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.Control;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 160);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(408, 4);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            this.splitter1.MouseEnter += new System.EventHandler(this.splitter1_MouseEnter);
            this.splitter1.MouseLeave += new System.EventHandler(this.splitter1_MouseLeave);
            // 
            // ArticleList
            // 
            this.ArticleList.ContainingControl = this;
            this.ArticleList.Dock = System.Windows.Forms.DockStyle.Top;
            this.ArticleList.Enabled = true;
            this.ArticleList.Location = new System.Drawing.Point(0, 0);
            this.ArticleList.Name = "ArticleList";
            this.ArticleList.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("ArticleList.OcxState")));
            this.ArticleList.Size = new System.Drawing.Size(408, 160);
            this.ArticleList.TabIndex = 7;
            this.ArticleList.KeyDownEvent += new AxPBGrid6.__PBGrid_KeyDownEventHandler(this.ArticleList_KeyDown);
            this.ArticleList.Resize += new System.EventHandler(this.ArticleList_Resize);
            this.ArticleList.MouseDownEvent += new AxPBGrid6.__PBGrid_MouseDownEventHandler(this.ArticleList_MouseDown);
            this.ArticleList.ColumnWidthStartChange += new AxPBGrid6.__PBGrid_ColumnWidthStartChangeEventHandler(this.ArticleList_ColumnWidthStartChange);
            this.ArticleList.DblClick += new AxPBGrid6.__PBGrid_DblClickEventHandler(this.ArticleList_DblClick);
            this.ArticleList.ColumnOrderChanged += new System.EventHandler(this.ArticleList_ColumnOrderChanged);
            this.ArticleList.ColumnWidthChanging += new AxPBGrid6.__PBGrid_ColumnWidthChangingEventHandler(this.ArticleList_ColumnWidthChanging);
            this.ArticleList.ColumnWidthChanged += new AxPBGrid6.__PBGrid_ColumnWidthChangedEventHandler(this.ArticleList_ColumnWidthChanged);
            this.ArticleList.ColumnClick += new AxPBGrid6.__PBGrid_ColumnClickEventHandler(this.ArticleList_ColumnClick);
            this.ArticleList.SelectionChange += new AxPBGrid6.__PBGrid_SelectionChangeEventHandler(this.ArticleList_SelectionChange);
            this.ArticleList.MouseMoveEvent += new AxPBGrid6.__PBGrid_MouseMoveEventHandler(this.ArticleList_MouseMove);
            this.ArticleList.MouseUpEvent += new AxPBGrid6.__PBGrid_MouseUpEventHandler(this.ArticleList_MouseUp);
            this.ArticleList.AfterMouseDown += new AxPBGrid6.__PBGrid_AfterMouseDownEventHandler(this.ArticleList_AfterMouseDown);
            // 
            // BrowserImages
            // 
            this.BrowserImages.ImageSize = new System.Drawing.Size(16, 16);
            this.BrowserImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("BrowserImages.ImageStream")));
            this.BrowserImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // PlopsTab
            // 
            this.PlopsTab.Controls.Add(this.cmdExternUI);
            this.PlopsTab.Controls.Add(this.PlopConfigPanel);
            this.PlopsTab.Controls.Add(this.splitter2);
            this.PlopsTab.Controls.Add(this.PlopList);
            this.PlopsTab.ImageIndex = 14;
            this.PlopsTab.ImageList = this.BrowserImages;
            this.PlopsTab.Location = new System.Drawing.Point(0, 0);
            this.PlopsTab.Name = "PlopsTab";
            this.PlopsTab.Selected = false;
            this.PlopsTab.Size = new System.Drawing.Size(408, 191);
            this.PlopsTab.TabIndex = 4;
            this.PlopsTab.Title = "Plops";
            // 
            // cmdExternUI
            // 
            this.cmdExternUI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdExternUI.BackColor = System.Drawing.Color.Transparent;
            this.cmdExternUI.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmdExternUI.Image = ((System.Drawing.Image)(resources.GetObject("cmdExternUI.Image")));
            this.cmdExternUI.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.cmdExternUI.Location = new System.Drawing.Point(382, 2);
            this.cmdExternUI.Name = "cmdExternUI";
            this.cmdExternUI.Size = new System.Drawing.Size(24, 24);
            this.cmdExternUI.TabIndex = 7;
            this.cmdExternUI.Click += new System.EventHandler(this.cmdExternUI_Click);
            // 
            // PlopConfigPanel
            // 
            this.PlopConfigPanel.AutoScroll = true;
            this.PlopConfigPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PlopConfigPanel.Location = new System.Drawing.Point(124, 0);
            this.PlopConfigPanel.Name = "PlopConfigPanel";
            this.PlopConfigPanel.Size = new System.Drawing.Size(284, 191);
            this.PlopConfigPanel.TabIndex = 3;
            // 
            // splitter2
            // 
            this.splitter2.Location = new System.Drawing.Point(120, 0);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(4, 191);
            this.splitter2.TabIndex = 6;
            this.splitter2.TabStop = false;
            // 
            // PlopList
            // 
            this.PlopList.Dock = System.Windows.Forms.DockStyle.Left;
            this.PlopList.Location = new System.Drawing.Point(0, 0);
            this.PlopList.Name = "PlopList";
            this.PlopList.Size = new System.Drawing.Size(120, 191);
            this.PlopList.TabIndex = 5;
            this.PlopList.SelectedIndexChanged += new System.EventHandler(this.PlopList_SelectedIndexChanged);
            // 
            // PreloadTimer
            // 
            this.PreloadTimer.Tick += new System.EventHandler(this.PreloadTimer_Tick);
            // 
            // ArticleReadTimer
            // 
            this.ArticleReadTimer.Interval = 5000;
            this.ArticleReadTimer.Tick += new System.EventHandler(this.ArticleReadTimer_Tick);
            // 
            // FindPanel
            // 
            this.FindPanel.Controls.Add(this.PerformAdvSearchPanel);
            this.FindPanel.Controls.Add(this.DateFilterPanel);
            this.FindPanel.Controls.Add(this.SignificanceFilterPanel);
            this.FindPanel.Controls.Add(this.CategoryFilterPanel);
            this.FindPanel.Controls.Add(this.BodyFilterPanel);
            this.FindPanel.Controls.Add(this.TitleFilterPanel);
            this.FindPanel.Controls.Add(this.FilterAnyAllOptionPanel);
            this.FindPanel.Controls.Add(this.FindSimplePanel);
            this.FindPanel.Controls.Add(this.lblFind);
            this.FindPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.FindPanel.DockPadding.All = 4;
            this.FindPanel.Location = new System.Drawing.Point(0, 0);
            this.FindPanel.Name = "FindPanel";
            this.FindPanel.Size = new System.Drawing.Size(408, 272);
            this.FindPanel.TabIndex = 1;
            this.FindPanel.Visible = false;
            // 
            // PerformAdvSearchPanel
            // 
            this.PerformAdvSearchPanel.Controls.Add(this.cmdPerformAdvSearch);
            this.PerformAdvSearchPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.PerformAdvSearchPanel.DockPadding.All = 4;
            this.PerformAdvSearchPanel.Location = new System.Drawing.Point(68, 240);
            this.PerformAdvSearchPanel.Name = "PerformAdvSearchPanel";
            this.PerformAdvSearchPanel.Size = new System.Drawing.Size(336, 32);
            this.PerformAdvSearchPanel.TabIndex = 7;
            // 
            // cmdPerformAdvSearch
            // 
            this.cmdPerformAdvSearch.Dock = System.Windows.Forms.DockStyle.Left;
            this.cmdPerformAdvSearch.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmdPerformAdvSearch.Location = new System.Drawing.Point(4, 4);
            this.cmdPerformAdvSearch.Name = "cmdPerformAdvSearch";
            this.cmdPerformAdvSearch.Size = new System.Drawing.Size(144, 24);
            this.cmdPerformAdvSearch.TabIndex = 0;
            this.cmdPerformAdvSearch.Text = "Perform Advanced Search";
            this.cmdPerformAdvSearch.Click += new System.EventHandler(this.cmdPerformAdvSearch_Click);
            // 
            // DateFilterPanel
            // 
            this.DateFilterPanel.Controls.Add(this.label1);
            this.DateFilterPanel.Controls.Add(this.dtDateFilter2);
            this.DateFilterPanel.Controls.Add(this.dtDateFilter);
            this.DateFilterPanel.Controls.Add(this.DateRayFilterPanel);
            this.DateFilterPanel.Controls.Add(this.chkDateFilter);
            this.DateFilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.DateFilterPanel.DockPadding.Top = 8;
            this.DateFilterPanel.Location = new System.Drawing.Point(68, 160);
            this.DateFilterPanel.Name = "DateFilterPanel";
            this.DateFilterPanel.Size = new System.Drawing.Size(336, 80);
            this.DateFilterPanel.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(288, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 14;
            this.label1.Text = ".. to ..";
            // 
            // dtDateFilter2
            // 
            this.dtDateFilter2.CustomFormat = "M/d/yyyy h:mm:ss tt";
            this.dtDateFilter2.Enabled = false;
            this.dtDateFilter2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtDateFilter2.Location = new System.Drawing.Point(88, 56);
            this.dtDateFilter2.Name = "dtDateFilter2";
            this.dtDateFilter2.Size = new System.Drawing.Size(192, 21);
            this.dtDateFilter2.TabIndex = 13;
            // 
            // dtDateFilter
            // 
            this.dtDateFilter.CustomFormat = "M/d/yyyy h:mm:ss tt";
            this.dtDateFilter.Enabled = false;
            this.dtDateFilter.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtDateFilter.Location = new System.Drawing.Point(88, 32);
            this.dtDateFilter.Name = "dtDateFilter";
            this.dtDateFilter.Size = new System.Drawing.Size(192, 21);
            this.dtDateFilter.TabIndex = 12;
            // 
            // DateRayFilterPanel
            // 
            this.DateRayFilterPanel.Controls.Add(this.cboDateRangeFilterOption);
            this.DateRayFilterPanel.Controls.Add(this.cboDateRayDateRel);
            this.DateRayFilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.DateRayFilterPanel.Location = new System.Drawing.Point(88, 8);
            this.DateRayFilterPanel.Name = "DateRayFilterPanel";
            this.DateRayFilterPanel.Size = new System.Drawing.Size(248, 24);
            this.DateRayFilterPanel.TabIndex = 1;
            // 
            // cboDateRangeFilterOption
            // 
            this.cboDateRangeFilterOption.Dock = System.Windows.Forms.DockStyle.Left;
            this.cboDateRangeFilterOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDateRangeFilterOption.Enabled = false;
            this.cboDateRangeFilterOption.Items.AddRange(new object[] {
            "on",
            "before",
            "after",
            "range"});
            this.cboDateRangeFilterOption.Location = new System.Drawing.Point(128, 0);
            this.cboDateRangeFilterOption.Name = "cboDateRangeFilterOption";
            this.cboDateRangeFilterOption.Size = new System.Drawing.Size(80, 21);
            this.cboDateRangeFilterOption.TabIndex = 2;
            this.cboDateRangeFilterOption.SelectedIndexChanged += new System.EventHandler(this.cboDateRangeFilterOption_SelectedIndexChanged);
            // 
            // cboDateRayDateRel
            // 
            this.cboDateRayDateRel.Dock = System.Windows.Forms.DockStyle.Left;
            this.cboDateRayDateRel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDateRayDateRel.Enabled = false;
            this.cboDateRayDateRel.Items.AddRange(new object[] {
            "Create Date",
            "Modify Date",
            "Publish Date"});
            this.cboDateRayDateRel.Location = new System.Drawing.Point(0, 0);
            this.cboDateRayDateRel.Name = "cboDateRayDateRel";
            this.cboDateRayDateRel.Size = new System.Drawing.Size(128, 21);
            this.cboDateRayDateRel.TabIndex = 1;
            // 
            // chkDateFilter
            // 
            this.chkDateFilter.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkDateFilter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkDateFilter.Location = new System.Drawing.Point(0, 8);
            this.chkDateFilter.Name = "chkDateFilter";
            this.chkDateFilter.Size = new System.Drawing.Size(88, 72);
            this.chkDateFilter.TabIndex = 0;
            this.chkDateFilter.Text = "Date";
            this.chkDateFilter.CheckedChanged += new System.EventHandler(this.chkDateFilter_CheckedChanged);
            // 
            // SignificanceFilterPanel
            // 
            this.SignificanceFilterPanel.Controls.Add(this.cboSignificanceFilter);
            this.SignificanceFilterPanel.Controls.Add(this.chkSignificanceFilter);
            this.SignificanceFilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.SignificanceFilterPanel.Location = new System.Drawing.Point(68, 136);
            this.SignificanceFilterPanel.Name = "SignificanceFilterPanel";
            this.SignificanceFilterPanel.Size = new System.Drawing.Size(336, 24);
            this.SignificanceFilterPanel.TabIndex = 5;
            // 
            // cboSignificanceFilter
            // 
            this.cboSignificanceFilter.Dock = System.Windows.Forms.DockStyle.Left;
            this.cboSignificanceFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSignificanceFilter.Enabled = false;
            this.cboSignificanceFilter.Items.AddRange(new object[] {
            "High",
            "Normal",
            "Low"});
            this.cboSignificanceFilter.Location = new System.Drawing.Point(88, 0);
            this.cboSignificanceFilter.Name = "cboSignificanceFilter";
            this.cboSignificanceFilter.Size = new System.Drawing.Size(104, 21);
            this.cboSignificanceFilter.TabIndex = 1;
            // 
            // chkSignificanceFilter
            // 
            this.chkSignificanceFilter.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkSignificanceFilter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkSignificanceFilter.Location = new System.Drawing.Point(0, 0);
            this.chkSignificanceFilter.Name = "chkSignificanceFilter";
            this.chkSignificanceFilter.Size = new System.Drawing.Size(88, 24);
            this.chkSignificanceFilter.TabIndex = 0;
            this.chkSignificanceFilter.Text = "Significance";
            this.chkSignificanceFilter.CheckedChanged += new System.EventHandler(this.chkSignificanceFilter_CheckedChanged);
            // 
            // CategoryFilterPanel
            // 
            this.CategoryFilterPanel.Controls.Add(this.txtCategoryFilter);
            this.CategoryFilterPanel.Controls.Add(this.chkCategoryFilter);
            this.CategoryFilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.CategoryFilterPanel.Location = new System.Drawing.Point(68, 112);
            this.CategoryFilterPanel.Name = "CategoryFilterPanel";
            this.CategoryFilterPanel.Size = new System.Drawing.Size(336, 24);
            this.CategoryFilterPanel.TabIndex = 8;
            // 
            // txtCategoryFilter
            // 
            this.txtCategoryFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCategoryFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCategoryFilter.Enabled = false;
            this.txtCategoryFilter.Location = new System.Drawing.Point(88, 0);
            this.txtCategoryFilter.Name = "txtCategoryFilter";
            this.txtCategoryFilter.Size = new System.Drawing.Size(248, 21);
            this.txtCategoryFilter.TabIndex = 1;
            this.txtCategoryFilter.Text = "";
            // 
            // chkCategoryFilter
            // 
            this.chkCategoryFilter.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkCategoryFilter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkCategoryFilter.Location = new System.Drawing.Point(0, 0);
            this.chkCategoryFilter.Name = "chkCategoryFilter";
            this.chkCategoryFilter.Size = new System.Drawing.Size(88, 24);
            this.chkCategoryFilter.TabIndex = 0;
            this.chkCategoryFilter.Text = "Category";
            this.chkCategoryFilter.CheckedChanged += new System.EventHandler(this.chkCategoryFilter_CheckedChanged);
            // 
            // BodyFilterPanel
            // 
            this.BodyFilterPanel.Controls.Add(this.txtBodyFilter);
            this.BodyFilterPanel.Controls.Add(this.chkBodyFilter);
            this.BodyFilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.BodyFilterPanel.Location = new System.Drawing.Point(68, 88);
            this.BodyFilterPanel.Name = "BodyFilterPanel";
            this.BodyFilterPanel.Size = new System.Drawing.Size(336, 24);
            this.BodyFilterPanel.TabIndex = 3;
            // 
            // txtBodyFilter
            // 
            this.txtBodyFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtBodyFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBodyFilter.Enabled = false;
            this.txtBodyFilter.Location = new System.Drawing.Point(88, 0);
            this.txtBodyFilter.Name = "txtBodyFilter";
            this.txtBodyFilter.Size = new System.Drawing.Size(248, 21);
            this.txtBodyFilter.TabIndex = 1;
            this.txtBodyFilter.Text = "";
            // 
            // chkBodyFilter
            // 
            this.chkBodyFilter.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkBodyFilter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkBodyFilter.Location = new System.Drawing.Point(0, 0);
            this.chkBodyFilter.Name = "chkBodyFilter";
            this.chkBodyFilter.Size = new System.Drawing.Size(88, 24);
            this.chkBodyFilter.TabIndex = 2;
            this.chkBodyFilter.Text = "Body";
            this.chkBodyFilter.CheckedChanged += new System.EventHandler(this.chkBodyFilter_CheckedChanged);
            // 
            // TitleFilterPanel
            // 
            this.TitleFilterPanel.Controls.Add(this.txtTitleFilter);
            this.TitleFilterPanel.Controls.Add(this.chkTitleFilter);
            this.TitleFilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitleFilterPanel.Location = new System.Drawing.Point(68, 64);
            this.TitleFilterPanel.Name = "TitleFilterPanel";
            this.TitleFilterPanel.Size = new System.Drawing.Size(336, 24);
            this.TitleFilterPanel.TabIndex = 4;
            // 
            // txtTitleFilter
            // 
            this.txtTitleFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtTitleFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTitleFilter.Enabled = false;
            this.txtTitleFilter.Location = new System.Drawing.Point(88, 0);
            this.txtTitleFilter.Name = "txtTitleFilter";
            this.txtTitleFilter.Size = new System.Drawing.Size(248, 21);
            this.txtTitleFilter.TabIndex = 1;
            this.txtTitleFilter.Text = "";
            // 
            // chkTitleFilter
            // 
            this.chkTitleFilter.Dock = System.Windows.Forms.DockStyle.Left;
            this.chkTitleFilter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkTitleFilter.Location = new System.Drawing.Point(0, 0);
            this.chkTitleFilter.Name = "chkTitleFilter";
            this.chkTitleFilter.Size = new System.Drawing.Size(88, 24);
            this.chkTitleFilter.TabIndex = 0;
            this.chkTitleFilter.Text = "Title";
            this.chkTitleFilter.CheckedChanged += new System.EventHandler(this.chkTitleFilter_CheckedChanged);
            // 
            // FilterAnyAllOptionPanel
            // 
            this.FilterAnyAllOptionPanel.Controls.Add(this.lblFilterMatchOption2);
            this.FilterAnyAllOptionPanel.Controls.Add(this.cboFilterMatchOption);
            this.FilterAnyAllOptionPanel.Controls.Add(this.lblFilterMatchOption1);
            this.FilterAnyAllOptionPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.FilterAnyAllOptionPanel.Location = new System.Drawing.Point(68, 28);
            this.FilterAnyAllOptionPanel.Name = "FilterAnyAllOptionPanel";
            this.FilterAnyAllOptionPanel.Size = new System.Drawing.Size(336, 36);
            this.FilterAnyAllOptionPanel.TabIndex = 2;
            // 
            // lblFilterMatchOption2
            // 
            this.lblFilterMatchOption2.Location = new System.Drawing.Point(184, 8);
            this.lblFilterMatchOption2.Name = "lblFilterMatchOption2";
            this.lblFilterMatchOption2.Size = new System.Drawing.Size(136, 16);
            this.lblFilterMatchOption2.TabIndex = 2;
            this.lblFilterMatchOption2.Text = "matching qualities:";
            // 
            // cboFilterMatchOption
            // 
            this.cboFilterMatchOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFilterMatchOption.Items.AddRange(new object[] {
            "any",
            "all"});
            this.cboFilterMatchOption.Location = new System.Drawing.Point(112, 8);
            this.cboFilterMatchOption.Name = "cboFilterMatchOption";
            this.cboFilterMatchOption.Size = new System.Drawing.Size(64, 21);
            this.cboFilterMatchOption.TabIndex = 1;
            // 
            // lblFilterMatchOption1
            // 
            this.lblFilterMatchOption1.Location = new System.Drawing.Point(8, 8);
            this.lblFilterMatchOption1.Name = "lblFilterMatchOption1";
            this.lblFilterMatchOption1.Size = new System.Drawing.Size(104, 16);
            this.lblFilterMatchOption1.TabIndex = 0;
            this.lblFilterMatchOption1.Text = "Match articles with";
            // 
            // FindSimplePanel
            // 
            this.FindSimplePanel.Controls.Add(this.txtSimpleFind);
            this.FindSimplePanel.Controls.Add(this.cmdSimpleSearch);
            this.FindSimplePanel.Controls.Add(this.cmdFindAdvanced);
            this.FindSimplePanel.Controls.Add(this.SimpleFindClosePanel);
            this.FindSimplePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.FindSimplePanel.Location = new System.Drawing.Point(68, 4);
            this.FindSimplePanel.Name = "FindSimplePanel";
            this.FindSimplePanel.Size = new System.Drawing.Size(336, 24);
            this.FindSimplePanel.TabIndex = 1;
            // 
            // txtSimpleFind
            // 
            this.txtSimpleFind.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSimpleFind.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSimpleFind.Location = new System.Drawing.Point(0, 0);
            this.txtSimpleFind.Name = "txtSimpleFind";
            this.txtSimpleFind.Size = new System.Drawing.Size(160, 21);
            this.txtSimpleFind.TabIndex = 0;
            this.txtSimpleFind.Text = "";
            // 
            // cmdSimpleSearch
            // 
            this.cmdSimpleSearch.Dock = System.Windows.Forms.DockStyle.Right;
            this.cmdSimpleSearch.Location = new System.Drawing.Point(160, 0);
            this.cmdSimpleSearch.Name = "cmdSimpleSearch";
            this.cmdSimpleSearch.Size = new System.Drawing.Size(56, 24);
            this.cmdSimpleSearch.TabIndex = 2;
            this.cmdSimpleSearch.Text = "Search";
            this.cmdSimpleSearch.Click += new System.EventHandler(this.cmdSimpleSearch_Click);
            // 
            // cmdFindAdvanced
            // 
            this.cmdFindAdvanced.Dock = System.Windows.Forms.DockStyle.Right;
            this.cmdFindAdvanced.Location = new System.Drawing.Point(216, 0);
            this.cmdFindAdvanced.Name = "cmdFindAdvanced";
            this.cmdFindAdvanced.Size = new System.Drawing.Size(88, 24);
            this.cmdFindAdvanced.TabIndex = 1;
            this.cmdFindAdvanced.Text = "Advanced >>";
            this.cmdFindAdvanced.Click += new System.EventHandler(this.cmdFindAdvanced_Click);
            // 
            // SimpleFindClosePanel
            // 
            this.SimpleFindClosePanel.Controls.Add(this.cmdFindClose);
            this.SimpleFindClosePanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.SimpleFindClosePanel.Location = new System.Drawing.Point(304, 0);
            this.SimpleFindClosePanel.Name = "SimpleFindClosePanel";
            this.SimpleFindClosePanel.Size = new System.Drawing.Size(32, 24);
            this.SimpleFindClosePanel.TabIndex = 4;
            // 
            // cmdFindClose
            // 
            this.cmdFindClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.cmdFindClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmdFindClose.Image = ((System.Drawing.Image)(resources.GetObject("cmdFindClose.Image")));
            this.cmdFindClose.Location = new System.Drawing.Point(8, 0);
            this.cmdFindClose.Name = "cmdFindClose";
            this.cmdFindClose.Size = new System.Drawing.Size(24, 24);
            this.cmdFindClose.TabIndex = 3;
            this.cmdFindClose.Click += new System.EventHandler(this.cmdFindClose_Click);
            // 
            // lblFind
            // 
            this.lblFind.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblFind.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblFind.Location = new System.Drawing.Point(4, 4);
            this.lblFind.Name = "lblFind";
            this.lblFind.Size = new System.Drawing.Size(64, 264);
            this.lblFind.TabIndex = 0;
            this.lblFind.Text = "Find";
            this.lblFind.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SaveRegSettingsTimer
            // 
            this.SaveRegSettingsTimer.Interval = 500;
            this.SaveRegSettingsTimer.Tick += new System.EventHandler(this.SaveRegSettingsTimer_Tick);
            // 
            // DisablerPanel
            // 
            this.DisablerPanel.BackColor = System.Drawing.Color.Transparent;
            this.DisablerPanel.Location = new System.Drawing.Point(80, 320);
            this.DisablerPanel.Name = "DisablerPanel";
            this.DisablerPanel.Size = new System.Drawing.Size(72, 16);
            this.DisablerPanel.TabIndex = 2;
            this.DisablerPanel.Visible = false;
            // 
            // BlogBrowser
            // 
            this.Controls.Add(this.DisablerPanel);
            this.Controls.Add(this.ArticleListTabs);
            this.Controls.Add(this.FindPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "BlogBrowser";
            this.Size = new System.Drawing.Size(408, 488);
            this.Load += new System.EventHandler(this.BlogBrowser_Load);
            this.ArticleListTabs.ResumeLayout(false);
            this.ArticleListTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ArticlePreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ArticleList)).EndInit();
            this.PlopsTab.ResumeLayout(false);
            this.FindPanel.ResumeLayout(false);
            this.PerformAdvSearchPanel.ResumeLayout(false);
            this.DateFilterPanel.ResumeLayout(false);
            this.DateRayFilterPanel.ResumeLayout(false);
            this.SignificanceFilterPanel.ResumeLayout(false);
            this.CategoryFilterPanel.ResumeLayout(false);
            this.BodyFilterPanel.ResumeLayout(false);
            this.TitleFilterPanel.ResumeLayout(false);
            this.FilterAnyAllOptionPanel.ResumeLayout(false);
            this.FindSimplePanel.ResumeLayout(false);
            this.SimpleFindClosePanel.ResumeLayout(false);
            this.ResumeLayout(false);

	}
	#endregion

		/// <summary>
		/// Set once RefreshPreview has loaded the HTML shell into the browser; later calls only
		/// replace the body.
		/// </summary>
		private bool bPreviewInit = false;
		/// <summary>
		/// Moves the grid selection down one row, then raises SelectedArticleChanged itself with
		/// the new row; on the last row nothing happens.
		/// </summary>
		public void SelectNextArticle() {
			Article oldArt = this.SelectedArticle;
			if ( this.ArticleList.SelectedRow < this.ArticleList.Rows ) {
				ArticleList.SelectedRow = ArticleList.SelectedRow + 1;
				Article newArt = this.GetArticleFromRow(ArticleList.SelectedRow);
				this.evSelectedArticleChanged( this , new BlogBrowserArticleChangedEventArgs( newArt , oldArt , this.ArticleList.SelectedRow ) );
			}
		}

		/// <summary>
		/// Moves the grid selection up one row and raises SelectedArticleChanged; on row 1 or with
		/// no selection nothing happens.
		/// </summary>
		public void SelectPreviousArticle() {
			Article oldArt = this.SelectedArticle;
			if ( this.ArticleList.SelectedRow > 1 ) {
				ArticleList.SelectedRow = ArticleList.SelectedRow - 1;
				Article newArt = this.GetArticleFromRow(ArticleList.SelectedRow);
				this.evSelectedArticleChanged( this , new BlogBrowserArticleChangedEventArgs( newArt , oldArt , this.ArticleList.SelectedRow ) );
			}
		}

		/// <summary>
		/// Compares the selected article's row with the row count; an article that is not listed
		/// gives row 0, so this then reports true whenever the grid has rows.
		/// </summary>
		public bool CanSelectNextArticle {
			get { 
				if ( this.SelectedArticle != null ) {
					int row = this.GetArticleRow(this.SelectedArticle);
					return ( row < this.ArticleList.Rows );
				} else
					return false;
			}
		}

		/// <summary>
		/// True only when the selected article sits below row 1.
		/// </summary>
		public bool CanSelectPreviousArticle {
			get { 
				if ( this.SelectedArticle != null ) {
					int row = this.GetArticleRow(this.SelectedArticle);
					return ( row > 1 );
				} else
					return false;
			}
		}
		public bool CanDeleteArticle {
			get { return ( this.SelectedArticle != null ); }
		}

		/// <summary>
		/// First call on an undeleted article marks it deleted; a call on an already deleted
		/// article removes it from its blog. Filter matches before and after decide whether the row
		/// is removed or added; for the removal path the after-value is set to the opposite of the
		/// before-value.
		/// </summary>
		public void DeleteArticle( Article art ) {
			this.ArticleList.Redraw = false;
			bool bFilterPreMatch = this.Filter.Match(art);
			bool bFilterPostMatch = ! bFilterPreMatch;
			if ( art.Deleted )
				art.OwnerBlog.RemoveArticle(art);
			else {
				art.Deleted = true;
				bFilterPostMatch = this.Filter.Match(art);
			}
            
			// A listed row that stopped matching is removed. An article that newly matches is
			// added and the grid re-sorted; AddArticleListRow refuses articles no longer in their
			// blog, so a removed article is not re-added.
			if ( bFilterPreMatch && ( ! bFilterPostMatch ) && this.GetArticleRow(art) > 0 )
				this.RemoveArticleListRow(art);
			else
			if ( ! bFilterPreMatch )
				if ( bFilterPostMatch && this.GetArticleRow(art) == 0 ) {
					this.AddArticleListRow(art);
					this.ArticleList.Sort();
				}
			ArticleList.Redraw = true;
		}

		public void RemovePost( Article art , bool bRepublish , bool bDelete ) {
            art.OwnerBlog.RemoveRemotePost(art, bRepublish, bDelete);
		}

		public Article CreateArticle() { return this.CreateArticle(""); }
		/// <summary>
		/// Creates the article through the blog, titles it with the incremented global counter (a
		/// counter at 3 gives "Untitled4"), and adds it at the top of the grid.
		/// </summary>
		public Article CreateArticle(string id) {
            Article art = Blog.CreateArticle(id);
			art.Title = "Untitled" + ++App.NewArticleCount;
			if ( this.ArticleList.Rows > 0 ) this.AddArticleListRow(art,0); else this.AddArticleListRow(art);
			return art;
		}
		/// <summary>
		/// Rewrites the first COL_KEY cell holding the old Id, so row lookups keep working after an
		/// article's Id changes; a null old value is ignored.
		/// </summary>
		private void UpdateArticleId(string oldValue , string newValue) {
			if ( oldValue == null ) return;
			for ( int i = 1 ; i <= this.ArticleList.Rows ; i++ ) {
				string aid = this.ArticleIdFromRow(i);
				if ( aid == oldValue ) {
					cGridCell c = this.ArticleList.get_Cell(i,this.GetArticleListRealColIndex("COL_KEY"));
					c.Text = newValue;
					break;
				}
			}
		}
		/// <summary>
		/// "id" is matched case-sensitively, while the display-field names are compared in lower
		/// case; the sender must be the changed Article.
		/// </summary>
		private void Blog_ArticleSettingChanged(object sender, StringModifiedEventArgs e) {
			if ( e.Name == "id" )
				UpdateArticleId(e.OldValue,e.NewValue);
			string n = e.Name.ToLower();
			if ( n == "publishdate" || n == "title" || n == "significance" || n == "modifydate" || n == "createdate" || n == "author" || n == "category" )
				ResetArticleListRow((Article) sender);
		}

		/// <summary>
		/// Loops until no row holds the article, removing each copy; after each removal
		/// CurrentArticle follows whatever row the grid now has selected, which also refreshes the
		/// preview.
		/// </summary>
		private void Blog_ArticleRemoved(object sender, Galvirel.Applications.PowerBlog.BlogObjects.Blog.ArticleEventArgs e) {
			while ( GetArticleRow(e.Article) > 0 ) {
				RemoveArticleListRow(e.Article);
				if ( this.ArticleList.SelectedRow > 0 && this.ArticleList.SelectedRow <= this.ArticleList.Rows )
					CurrentArticle = GetArticleFromRow(this.ArticleList.SelectedRow);
			}
		}

		/// <summary>
		/// One-shot: marks the selected article read and rewrites its row, which clears the bold
		/// font. Failures are logged rather than thrown.
		/// </summary>
		private void ArticleReadTimer_Tick(object sender, System.EventArgs e) {
			ArticleReadTimer.Enabled = false;
			try {
				Article a = SelectedArticle;
				if ( a != null ) {
					a.ReadState = true;
					ResetArticleListRow(a);
				}
			} catch {
				App.Log("Could not mark article as read.", Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.Low , Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity.Error );
			}
		}

		/// <summary>
		/// Keeps row presence in step with Filter when an article is deleted or restored: matching
		/// but unlisted is added, and non-matching but listed is removed.
		/// </summary>
		private void Blog_ArticleDeletedStateChanged(object sender, Galvirel.Applications.PowerBlog.BlogObjects.Blog.ArticleEventArgs e) {
			Article art = e.Article;
			if ( Filter.Match(art) && GetArticleRow(art) == 0 ) // then added
				this.AddArticleListRow(art);
			else if ( ! Filter.Match(art) && GetArticleRow(art) != 0 ) // then removed
				this.RemoveArticleListRow(art);
		}

		private void Blog_ArticleChanged(object sender, ElementModifiedEventArgs e) {
			// Acts only when the sender's exact type is Article and something is selected; body is
			// included so the snippet column is refreshed, and the preview is redrawn only for the
			// selected article.
			if ( sender.GetType() == typeof(Article) && this.SelectedArticle != null ) {
				switch ( e.ElementName.ToLower().Trim() ) {
					case "title":
					case "body":
					case "description":
					case "createdate":
					case "modifydate":
					case "publishdate":
					case "category":
					case "author":
						this.ResetArticleListRow((Article)sender);
						if ( this.SelectedArticle.Id == ((Article)sender).Id )
							this.RefreshPreview();
						break;
				}
			}
		}

		/// <summary>
		/// The control's own subscriber to SelectedArticleChanged: it sets CurrentArticle and
		/// redraws the preview again.
		/// </summary>
		private void OnSelectedArticleChanged(object sender,BlogBrowserArticleChangedEventArgs e) {
			this.CurrentArticle = e.SelectedArticle;
			this.RefreshPreview();
		}

	#region plops
		/// <summary>
		/// Maps each plop to the SettingChanged handler subscribed on it, so ResetPlopList can
		/// unsubscribe before rebuilding.
		/// </summary>
		private Hashtable PlopHandles = new Hashtable();
		/// <summary>
		/// Unsubscribes from every plop, rebuilds PlopList in Blog.Plops order, and subscribes one
		/// shared handler to each plop. A plop object appearing twice in Blog.Plops would make
		/// Hashtable.Add throw; selecting index 0 shows the first plop's configuration.
		/// </summary>
		private void ResetPlopList() {
			IDictionaryEnumerator i;
			for ( i = PlopHandles.GetEnumerator() ; i.MoveNext() ; ) {
				((Plop)i.Key).SettingChanged -= (StringModifiedEventHandler)i.Value;
			}
			PlopHandles.Clear();
			this.PlopList.Items.Clear();
			StringModifiedEventHandler PlopSettingChanged = new StringModifiedEventHandler(this.Plop_SettingChanged);
            
			for ( int k = 0 ; k < Blog.Plops.Count ; k++ ) {
				this.PlopList.Items.Add( Blog.Plops[k].Name );
				this.Blog.Plops[k].SettingChanged += PlopSettingChanged;
				PlopHandles.Add(Blog.Plops[k],PlopSettingChanged);
			}
			if ( this.PlopList.Items.Count > 0 ) this.PlopList.SelectedIndex = 0;
		}
		/// <summary>
		/// Consulted by EventHandled, with keys that are either a plop Id or that Id joined to an
		/// event name by "_".
		/// </summary>
		private Hashtable EventHandles = new Hashtable();
		/// <summary>
		/// Hosts the plop's ConfigForm only when it derives from UserControl; otherwise, or when
		/// there is no form, it shows the "not available" label.
		/// </summary>
		private void PlopList_SelectedIndexChanged(object sender, System.EventArgs e) {
			int selIndex = this.PlopList.SelectedIndex;
			if ( selIndex == -1 ) return;
			Plop oPlop = Blog.Plops[selIndex];
			IPlopConfigForm form;
			form = oPlop.ConfigForm;
			if ( form != null )
				if ( form.GetType().IsSubclassOf(typeof(UserControl)) ) {
					UserControl uf = (UserControl)form;
					this.ShowPlopConfig(oPlop , uf );
				} else this.ShowNoPlopConfig();
			else this.ShowNoPlopConfig();
		}

		/// <summary>
		/// Replaces the panel contents with the plop's control, fills the panel with it and names
		/// it after the plop Id. It subscribes the script editor, template editor and saved events
		/// unless EventHandled reports them as already handled.
		/// </summary>
		private void ShowPlopConfig( Plop plop , UserControl ctrl ) {
			if ( ctrl == null )
				this.ShowNoPlopConfig();
			else {
				this.PlopConfigPanel.Controls.Clear();
				for ( int i = 0 ; i < PlopConfigPanel.Controls.Count ; i++ ) {
					Control c = PlopConfigPanel.Controls[ PlopConfigPanel.Controls.Count - i - 1 ];
					PlopConfigPanel.Controls.RemoveAt( PlopConfigPanel.Controls.Count - i - 1 );
				}
				this.PlopConfigPanel.Controls.Add(ctrl);
				ctrl.Dock = DockStyle.Fill;
				ctrl.Location = new Point(0, 0);
				ctrl.Name = plop.Id;
				ctrl.TabIndex = 5;
				if ( ! EventHandled(ctrl,"ShowScriptEditor",plop.Id) ) {
					DescribedEventHandler svs = new DescribedEventHandler(this.ConfigForm_ShowScriptEditor);
					((IPlopConfigForm)ctrl).ShowScriptEditor += svs;
				}
				if ( ! EventHandled(ctrl,"ShowTemplateEditor",plop.Id) ) {
					DescribedEventHandler svs = new DescribedEventHandler(this.ConfigForm_ShowTemplateEditor);
					((IPlopConfigForm)ctrl).ShowTemplateEditor += svs;
				}
				if ( ! EventHandled(ctrl,"ConfigSaved",plop.Id) ) {
					EventHandler svs = new EventHandler(this.ConfigForm_ConfigSaved);
					((IPlopConfigForm)ctrl).ConfigSaved += svs;
				}
			}
		}

		/// <summary>
		/// Shows a centred grey label in place of a configuration control.
		/// </summary>
		private void ShowNoPlopConfig() {
			this.PlopConfigPanel.Controls.Clear();
			Label mylabel = new Label();
			this.PlopConfigPanel.Controls.Add(mylabel);
			mylabel.Dock = DockStyle.Fill;
			mylabel.ForeColor = SystemColors.ControlDark;
			mylabel.Location = new Point(124, 0);
			mylabel.Name = "lblNoConfig";
			mylabel.Size = new Size(276, 303);
			mylabel.TabIndex = 5;
			mylabel.Text = "Plop Configuration Not Available";
			mylabel.TextAlign = ContentAlignment.MiddleCenter;
		}

		private void Plops_PlopListChanged(object sender, EventArgs e) {
			this.ResetPlopList();
		}

		/// <summary>
		/// Returns false when the object's type has no public event with that name. Otherwise it
		/// reports whether EventHandles holds the key itself (same reference) or a string key of
		/// key + "_" + eventName; for key "p1" and event "ConfigSaved" that is "p1_ConfigSaved".
		/// </summary>
		private bool EventHandled(object o , string eventName , string key) {
			System.Reflection.EventInfo[] evs = o.GetType().GetEvents();
			System.Reflection.EventInfo theEvent = null;
			for ( int i = 0 ; i < evs.Length ; i++ ) {
				if ( ((System.Reflection.EventInfo)evs.GetValue(i)).Name == eventName )
				{ theEvent = (System.Reflection.EventInfo)evs.GetValue(i); break; }
			}
            
			if ( theEvent != null ) {
				IDictionaryEnumerator h = EventHandles.GetEnumerator();
				for ( int i = 0 ; i < EventHandles.Count ; i++ ) {
					h.MoveNext();
					if ( h.Key == (object)key || h.Key.ToString() == key.ToString() + "_" + eventName ) 
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Opens the script editor through the main form, or as a standalone window without one; a
		/// non-blank Description selects the plop script of that name.
		/// </summary>
		private void ConfigForm_ShowScriptEditor(object sender, DescribedEventArgs e) {
			Plop plop = ((IPlopConfigForm) sender).Plop;
			if ( App.fMainForm != null ) {
				ScriptEditor SE = App.fMainForm.ShowScriptEditor(plop);
				if ( e.Description.Trim() != "" ) SE.CurrentScript = plop.Scripts[e.Description];
			} else {
				ScriptEditor SE = new ScriptEditor();
				SE.OwnerPlop = plop;
				if ( e.Description.Trim() != "" ) SE.CurrentScript = plop.Scripts[e.Description];
				SE.Show();
			}
		}
		/// <summary>
		/// Same flow as the script editor handler, for the plop's templates.
		/// </summary>
		private void ConfigForm_ShowTemplateEditor(object sender, DescribedEventArgs e) {
			Plop plop = ((IPlopConfigForm) sender).Plop;
			if ( App.fMainForm != null ) {
				TemplateEditor TE = App.fMainForm.ShowTemplateEditor(plop);
				if ( e.Description.Trim() != "" ) TE.CurrentTemplate = plop.Templates[e.Description];
			} else {
				TemplateEditor TE = new TemplateEditor();
				TE.OwnerPlop = plop;
				if ( e.Description.Trim() != "" ) TE.CurrentTemplate = plop.Templates[e.Description];
				TE.Show();
			}
		}
		/// <summary>
		/// Renames the first list entry equal to the old plop name; other settings are ignored.
		/// </summary>
		private void Plop_SettingChanged( object sender , StringModifiedEventArgs e ) {
			if ( e.Name == "plopName" ) {
				for ( int i = 0 ; i < PlopList.Items.Count ; i++ )
					if ( (string)PlopList.Items[i] == e.OldValue ) {
						PlopList.Items[i] = e.NewValue;
						break;
					}
			}
		}
		/// <summary>
		/// Saves the plop's owner blog and returns to the Articles tab only when blog auto-save is
		/// on.
		/// </summary>
		private void ConfigForm_ConfigSaved(object sender, System.EventArgs e) {
			if ( UserConfig.AutoSaveBlogs ) {
				( (IPlopConfigForm)sender ).Plop.OwnerBlog.Save();
				CurrentView = BlogBrowserView.Article;
			}
		}

		/// <summary>
		/// Finds the hosted control whose Plop is the given one; controls that are not
		/// IPlopConfigForm throw on the cast and are skipped by the catch. After removing it, the
		/// plop list is rebuilt, which reselects the first plop.
		/// </summary>
		public void UnloadPlopConfig( Plop plop ) {
			int removeIndex = -1;
			for ( int i = 0 ; i < this.PlopConfigPanel.Controls.Count ; i++ ) {
				try {
					IPlopConfigForm f = (IPlopConfigForm)this.PlopConfigPanel.Controls[i];
					if ( f.Plop == plop ) {
						removeIndex = i;
						break;
					}
				} catch {}
			}
			if ( removeIndex > -1 ) {
				this.PlopConfigPanel.Controls.RemoveAt(removeIndex);
				this.ResetPlopList();
			}
		}
	#endregion

		/// <summary>
		/// Tells the main form whether the user is now editing plops or browsing articles.
		/// </summary>
		private void ArticleListTabs_SelectionChanged(object sender, System.EventArgs e) {
			if ( App.fMainForm != null )
				if ( this.CurrentView == BlogBrowserView.Plop )
					App.fMainForm.CurrentStatus = MainForm.StatusType.EditingPlop;
				else
					App.fMainForm.CurrentStatus = MainForm.StatusType.BrowsingArticles;
		}

		/// <summary>
		/// Asks the selected plop to show its own configuration UI, owned by this control's parent
		/// form.
		/// </summary>
		private void cmdExternUI_Click(object sender, EventArgs e) {
			Plop p = SelectedPlop;
			if ( p != null )
				SelectedPlop.ShowConfigUI(true,this.ParentForm);
		}

		private void splitter1_MouseEnter(object sender, System.EventArgs e) {
			splitter1.BackColor = SystemColors.ControlDark;
		}

		private void splitter1_MouseLeave(object sender, System.EventArgs e) {
			splitter1.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Only the exact setting name "Name" is relayed, carrying the blog and its new value.
		/// </summary>
		private void Blog_SettingChanged(object sender, StringModifiedEventArgs e) {
			switch (e.Name) {
				case "Name": 
					if ( evBlogNameChanged != null ) evBlogNameChanged( this , new BasicBlogEventArgs( (Galvirel.Applications.PowerBlog.BlogObjects.Blog)sender , "Name" , e.NewValue ) );
					break;
			}
		}

		/// <summary>
		/// Runs only in simple mode, detected by the button caption. Each field filter clones
		/// OriginalFilter and adds text terms. Text with no space or comma is one term; text with a
		/// comma is split on commas only, so "foo, bar" gives "foo" and " bar"; otherwise it is
		/// split on spaces.
		/// </summary>
		private void cmdSimpleSearch_Click(object sender, EventArgs e) {
			if ( cmdFindAdvanced.Text == "Advanced >>" ) {
				string t = this.txtSimpleFind.Text;
				ArticleFilter aBodyChk = OriginalFilter.Clone();
				if ( t.IndexOf(" ") == -1 && t.IndexOf(",") == -1 )
					aBodyChk.RequireContains.Add("Body",t);
				else if ( t.IndexOf(",") > -1 )
					foreach ( string srch in t.Split(',') )
						aBodyChk.RequireContains.Add("Body",srch);
				else if ( t.IndexOf(" ") > -1 )
					foreach ( string srch in t.Split(' ') )
						aBodyChk.RequireContains.Add("Body",srch);
				ArticleFilter aTitleChk = OriginalFilter.Clone();
				if ( t.IndexOf(" ") == -1 && t.IndexOf(",") == -1 )
					aTitleChk.RequireContains.Add("Title",t);
				else if ( t.IndexOf(",") > -1 )
					foreach ( string srch in t.Split(',') )
						aTitleChk.RequireContains.Add("Title",srch);
				else if ( t.IndexOf(" ") > -1 )
					foreach ( string srch in t.Split(' ') )
						aTitleChk.RequireContains.Add("Title",srch);
				ArticleFilter aCategoryChk = OriginalFilter.Clone();
				if ( t.IndexOf(" ") == -1 && t.IndexOf(",") == -1 )
					aCategoryChk.RequireContains.Add("Category",t);
				else if ( t.IndexOf(",") > -1 )
					foreach ( string srch in t.Split(',') )
						aCategoryChk.RequireContains.Add("Category",srch);
				else if ( t.IndexOf(" ") > -1 )
					foreach ( string srch in t.Split(' ') )
						aCategoryChk.RequireContains.Add("Category",srch);
				ArticleFilter aCreateDateChk = null;
				try {
					DateTime __dt = MiscUtil.ParseDateTime(t);
					// A parse result not later than January 1, 1500 is treated as "not a date",
					// and a parse exception simply leaves the date filter out.
					if ( __dt > DateTime.Parse("January 1, 1500") ) {
						aCreateDateChk = OriginalFilter.Clone();
						aCreateDateChk.RequireMatch.Add("CreateDate",MiscUtil.DateToRFC822String(__dt,true));
					}
				} catch {}
				ArticleFilter aModifyDateChk = null;
				try {
					DateTime __dt = MiscUtil.ParseDateTime(t);
					if ( __dt > DateTime.Parse("January 1, 1500") ) {
						aModifyDateChk = OriginalFilter.Clone();
						aModifyDateChk.RequireMatch.Add("ModifyDate",MiscUtil.DateToRFC822String(__dt,true));
					}
				} catch {}
				ArticleFilter aPublishDateChk = null;
				try {
					DateTime __dt = MiscUtil.ParseDateTime(t);
					if ( __dt > DateTime.Parse("January 1, 1500") ) {
						aPublishDateChk = OriginalFilter.Clone();
						aPublishDateChk.RequireMatch.Add("PublishDate",MiscUtil.DateToRFC822String(__dt,true));
					}
				} catch {}
				// The body, title and category filters, plus any date filters, become sub-filters
				// of one clone with match quality Any, and assigning Filter reloads the list.
				ArticleFilter aSimpleQuery = OriginalFilter.Clone();
				aSimpleQuery.SubFilters.Add(aBodyChk);
				aSimpleQuery.SubFilters.Add(aTitleChk);
				aSimpleQuery.SubFilters.Add(aCategoryChk);
				if ( aCreateDateChk != null ) aSimpleQuery.SubFilters.Add(aCreateDateChk);
				if ( aModifyDateChk != null ) aSimpleQuery.SubFilters.Add(aModifyDateChk);
				if ( aPublishDateChk != null ) aSimpleQuery.SubFilters.Add(aPublishDateChk);
				aSimpleQuery.SubFiltersMatchQuality = ArticleFilter.MatchQuality.Any;
				this.Filter = aSimpleQuery;
			}
		}

		private void cmdPerformAdvSearch_Click(object sender, System.EventArgs e) {
			ArticleFilter searchFor = OriginalFilter.Clone( );
			// The combo holds "any" or "all", parsed case-insensitively into the enum.
			searchFor.SubFiltersMatchQuality = (ArticleFilter.MatchQuality) Enum.Parse(typeof(ArticleFilter.MatchQuality),cboFilterMatchOption.Text,true);
			if ( chkTitleFilter.Checked ) {
				ArticleFilter af = OriginalFilter.Clone();
				string t = txtTitleFilter.Text;
				if ( t.IndexOf(" ") == -1 && t.IndexOf(",") == -1 )
					af.RequireContains.Add("Title",t);
				else if ( t.IndexOf(",") > -1 )
					foreach ( string srch in t.Split(',') )
						af.RequireContains.Add("Title",srch);
				else if ( t.IndexOf(" ") > -1 )
					foreach ( string srch in t.Split(' ') )
						af.RequireContains.Add("Title",srch);
				searchFor.SubFilters.Add(af);
			}
			if ( chkBodyFilter.Checked ) {
				ArticleFilter af = OriginalFilter.Clone();
				string t = txtBodyFilter.Text;
				if ( t.IndexOf(" ") == -1 && t.IndexOf(",") == -1 )
					af.RequireContains.Add("Body",t);
				else if ( t.IndexOf(",") > -1 )
					foreach ( string srch in t.Split(',') )
						af.RequireContains.Add("Body",srch);
				else if ( t.IndexOf(" ") > -1 )
					foreach ( string srch in t.Split(' ') )
						af.RequireContains.Add("Body",srch);
				searchFor.SubFilters.Add(af);
			}
			if ( chkCategoryFilter.Checked ) {
				ArticleFilter af = OriginalFilter.Clone();
				string t = txtCategoryFilter.Text;
				if ( t.IndexOf(" ") == -1 && t.IndexOf(",") == -1 )
					af.RequireContains.Add("Category",t);
				else if ( t.IndexOf(",") > -1 )
					foreach ( string srch in t.Split(',') )
						af.RequireContains.Add("Category",srch);
				else if ( t.IndexOf(" ") > -1 )
					foreach ( string srch in t.Split(' ') )
						af.RequireContains.Add("Category",srch);
				searchFor.SubFilters.Add(af);
			}
			if ( chkSignificanceFilter.Checked ) {
				ArticleFilter af = OriginalFilter.Clone();
				// The significance combo holds single words, so its text is always added as one
				// term.
				string t = cboSignificanceFilter.Text;
				if ( t.IndexOf(" ") == -1 && t.IndexOf(",") == -1 )
					af.RequireContains.Add("Significance",t);
				else if ( t.IndexOf(",") > -1 )
					foreach ( string srch in t.Split(',') )
						af.RequireContains.Add("Significance",srch);
				else if ( t.IndexOf(" ") > -1 )
					foreach ( string srch in t.Split(' ') )
						af.RequireContains.Add("Significance",srch);
				searchFor.SubFilters.Add(af);
			}
			if ( chkDateFilter.Checked ) {
				ArticleFilter af = OriginalFilter.Clone();
				// The field name has its spaces removed, so "Create Date" becomes "CreateDate".
				string t = cboDateRayDateRel.Text;
				t = t.Replace(" ","");
				string t2 = this.cboDateRangeFilterOption.Text;
				// Builds the query string, for example "range (d1) to (d2)" or "before (d1)", with
				// each date formatted by DateToRFC822String.
				if ( t2 == "range" )
					t2 = t2 + " (" + MiscUtil.DateToRFC822String(dtDateFilter.Value,true) + ") to (" + MiscUtil.DateToRFC822String(dtDateFilter2.Value,true) + ")";
				else
					t2 = t2 + " (" + MiscUtil.DateToRFC822String(dtDateFilter.Value,true) + ")";
				af.RequireMatch.Add(t,t2,"DateQuery");
                
				searchFor.SubFilters.Add(af);
			}
			this.Filter = searchFor;
		}

		/// <summary>
		/// Collapsing to height 0 lets ShowFind reopen the panel, and restoring OriginalFilter
		/// reloads the unfiltered list.
		/// </summary>
		private void cmdFindClose_Click(object sender, EventArgs e) {
			this.FindPanel.Height = 0;
			this.Filter = this.OriginalFilter;
		}

		/// <summary>
		/// Toggles on the caption: expands the panel to 272 pixels and disables simple search, or
		/// collapses it back to 32 pixels and re-enables it.
		/// </summary>
		private void cmdFindAdvanced_Click(object sender, EventArgs e) {
			if ( cmdFindAdvanced.Text == "Advanced >>" ) {
				cmdFindAdvanced.Text = "<< Advanced";
				this.FindPanel.Height = 272;
				cmdSimpleSearch.Enabled = false;
				txtSimpleFind.Enabled = false;
			} else {
				this.FindPanel.Height = 32;
				cmdFindAdvanced.Text = "Advanced >>";
				cmdSimpleSearch.Enabled = true;
				txtSimpleFind.Enabled = true;
			}
		}

		/// <summary>
		/// Opens the panel in simple mode only when it is hidden or collapsed, taking the
		/// OriginalFilter snapshot at that moment; if already open, it only moves focus.
		/// </summary>
		public void ShowFind() {
			if ( this.FindPanel.Height == 0 || this.FindPanel.Visible == false ) {
				this.FindPanel.Height = 32;
				this.FindPanel.Visible = true;
				this.OriginalFilter = this.Filter;
				if ( cmdFindAdvanced.Text.StartsWith("<<") ) cmdFindAdvanced_Click(cmdFindAdvanced,new EventArgs());
			}
			this.FindPanel.Focus();
			if ( this.FindPanel.Height == 32 ) {
				this.txtSimpleFind.Focus();
			}
		}
		private void chkTitleFilter_CheckedChanged(object sender, EventArgs e) {
			this.txtTitleFilter.Enabled = this.chkTitleFilter.Checked;
		}

		private void chkBodyFilter_CheckedChanged(object sender, EventArgs e) {
			this.txtBodyFilter.Enabled = this.chkBodyFilter.Checked;
		}

		private void chkSignificanceFilter_CheckedChanged(object sender, EventArgs e) {
			this.cboSignificanceFilter.Enabled = this.chkSignificanceFilter.Checked;
		}

		/// <summary>
		/// The second date picker is enabled only for the "range" option while the date filter is
		/// checked.
		/// </summary>
		private void chkDateFilter_CheckedChanged(object sender, EventArgs e) {
			this.cboDateRayDateRel.Enabled = this.chkDateFilter.Checked;
			this.cboDateRangeFilterOption.Enabled = this.chkDateFilter.Checked;
			this.dtDateFilter.Enabled = this.chkDateFilter.Checked;
			this.dtDateFilter2.Enabled = this.chkDateFilter.Checked && ( this.cboDateRangeFilterOption.Text == "range" );
		}

		/// <summary>
		/// Kept in step with chkDateFilter_CheckedChanged so that switching away from "range"
		/// disables the end date.
		/// </summary>
		private void cboDateRangeFilterOption_SelectedIndexChanged(object sender, EventArgs e) {
			this.dtDateFilter2.Enabled = this.chkDateFilter.Checked && ( this.cboDateRangeFilterOption.Text == "range" );
		}

		private void chkCategoryFilter_CheckedChanged(object sender, EventArgs e) {
			this.txtCategoryFilter.Enabled = this.chkCategoryFilter.Checked;
		}

		/// <summary>
		/// Subscribed to the blog's plop publish-state event; it redraws the article's row so the
		/// publish column is updated.
		/// </summary>
		internal void Article_PublishedStateChanged(object sender, Galvirel.Applications.PowerBlog.BlogObjects.Article.ArticleEventArgs e) {
			this.ResetArticleListRow(e.Article);
		}

		private bool bResizedList = false;
		/// <summary>
		/// After load, each resize flags the height as changed and enables the save timer; the save
		/// happens on its next tick.
		/// </summary>
		private void ArticleList_Resize(object sender, EventArgs e) {
			if ( !bLoading ) {
                this.bResizedList = true;
				this.SaveRegSettingsTimer.Enabled = true;
			}
		}

		/// <summary>
		/// One-shot: writes the current list height to the user view settings.
		/// </summary>
		private void SaveRegSettingsTimer_Tick(object sender, EventArgs e) {
			this.SaveRegSettingsTimer.Enabled = false;
			if ( this.bResizedList )
				App.UserViewSettings.ArticleListHeight = this.ArticleList.Height;
		}

		/// <summary>
		/// Requires Blog and the subscriptions made by ResetBlogSync. It detaches each recorded
		/// handler by name, switches to the plop tab to clear the hosted configuration controls and
		/// back, then disposes the control and drops the preview reference.
		/// </summary>
		public void Unload() {
			this.Blog.ArticleSettingChanged -= (StringModifiedEventHandler)this.BlogEventHandlers["ArticleSettingChanged"];
			this.Blog.PlopArticlePublishedStateChanged -= (Galvirel.Applications.PowerBlog.BlogObjects.Article.ArticleEventHandler)this.BlogEventHandlers["PlopArticlePublishedStateChanged"];
			this.Blog.ArticleRemoved -= (Galvirel.Applications.PowerBlog.BlogObjects.Blog.ArticleEventHandler)this.BlogEventHandlers["ArticleRemoved"];
			this.Blog.ArticleDeletedStateChanged -= (Galvirel.Applications.PowerBlog.BlogObjects.Blog.ArticleEventHandler)this.BlogEventHandlers["ArticleDeletedStateChanged"];
			this.Blog.ArticleChanged -= (ElementModifiedEventHandler)this.BlogEventHandlers["ArticleChanged"];
			this.Blog.Plops.PlopListChanged -= (EventHandler)this.BlogEventHandlers["PlopListChanged"];
			this.Blog.SettingChanged -= (StringModifiedEventHandler)this.BlogEventHandlers["SettingChanged"];
			this.CurrentView = BlogBrowserView.Plop;
			this.PlopConfigPanel.Controls.Clear();
			this.CurrentView = BlogBrowserView.Article;
			Dispose(true);
			try {
				this.ArticlePreview.Visible = true;
			} catch {}
			this.ArticlePreview = null;
		}

		public bool ShowPlopsTab {
			get { return PlopsTab.Visible; }
			set { PlopsTab.Visible = value; }
		}
		
		/// <summary>
		/// Hides rather than overrides Enabled: the assignment sets base.Enabled and shows
		/// DisablerPanel exactly when the new value is false. Code that holds this control as a
		/// Control or UserControl sets base.Enabled directly, and the panel is then not toggled.
		/// </summary>
		public new bool Enabled {
			get { return base.Enabled; }
			set { this.DisablerPanel.Visible = ( base.Enabled = value ) == false; }
		}
	}
}
