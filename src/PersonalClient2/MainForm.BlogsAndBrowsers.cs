/*
 * Loads, opens, tracks and saves the user's blogs, RSS feeds, newsgroup subscriptions and web
 * sites, and shows each one as a tab in DocList. At startup LoadUserDefaults reads the lists kept
 * in UserConfig and sends each entry through LoadBlog, OpenRssBlog or OpenNntpBlog. At shutdown
 * SaveUserDefaults rebuilds those lists from the current state. All of these methods share
 * LoadedBlogs, RssBlogs, NntpBlogs, WebSites, the three trees and DocList. OpenBlog and
 * OpenBrowser reuse a matching tab when one exists and otherwise create and select a new one. The
 * Selected* properties read the current tab or tree node.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AxSHDocVw;
using Microsoft.Win32;
using Galvirel.Threading;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Rss;
using Galvirel.Applications.PowerBlog.Controls;
using Crownwood.Magic.Controls;
using mshtml;
using Galvirel;
using System.Xml;
using TabPage = Crownwood.Magic.Controls.TabPage;
using WebBrowser = Galvirel.Applications.PowerBlog.Controls.WebBrowser;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using Util = Galvirel.Applications.PowerBlog.BlogObjects.Util;
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Properties
		
		/// <summary>
		/// Restores the session in a fixed order: blogs, then the primary blog, web sites, RSS
		/// feeds, newsgroups, and finally a fallback tab. Each blog, feed and newsgroup entry has
		/// its own try block, so one bad path is logged and the remaining entries still load.
		/// </summary>
		public void LoadUserDefaults()
		{
			foreach(string blogPath in this.UserConfig.DefaultBlogs)
			{
				
				try
				{
					LoadBlog(blogPath);
				}
				catch(Exception error)
				{
					Log(error.Message + " : " + blogPath, Util.LogLevel.Error, Util.LogEventSeverity.Critical);
				}
				
			}
			// Runs after all blogs are loaded and matches by Id. If no loaded blog has the stored
			// Id, PrimaryBlog keeps its current value.
			string primaryBlog = this.UserConfig.PrimaryDefaultBlog;
			foreach (Blog blog in LoadedBlogs)
			{
				if (blog.Id == primaryBlog)
				{
					LoadedBlogs.PrimaryBlog = blog;
					break;
				} 
			}
            // Web sites go straight into WebSites and WebTree rather than through AddWebSite, so
            // no browser tab opens at startup. The URL is used as both text and tag.
            string[] webs = this.UserConfig.DefaultWebs;
            for (int i=0; i < webs.Length; i++)
            {
                string webUrl = webs[i];
                TreeNode webSite = CreateWebSiteNode(webUrl, webUrl);
                webSite.Tag = webUrl;
                WebSites.Add(webUrl, webUrl);
                WebTree.Nodes.Add(webSite);
            }
            // Feeds are opened with showConfig and display both false, so each one is registered
            // and listed in RssTree without a dialog or a tab.
            foreach(string rssUrl in this.UserConfig.DefaultRssSubscriptions)
			{
				try
				{
					Blog blog = new Blog(rssUrl);
					OpenRssBlog(blog, false, false);
				}
				catch (Exception error)
				{
					Log(error.Message + " : " + rssUrl, Util.LogLevel.Error, Util.LogEventSeverity.Critical);
				}
			}
			// Newsgroups are restored the same way as feeds: registered and listed in NntpTree
			// with no dialog and no tab.
			foreach(string newsgroupPath in this.UserConfig.DefaultNewsgroupSubscriptions)
			{
				try
				{
					Blog blog = new Blog(newsgroupPath);
					OpenNntpBlog(blog, false, false);
				}
				catch (Exception error)
				{
					Log(error.Message + " : " + newsgroupPath, Util.LogLevel.Error, Util.LogEventSeverity.Critical);
				}
			}
			// Runs only when nothing above opened a tab. Exactly one loaded blog is opened in a
			// BlogBrowser; zero or several loaded blogs lead to the start page instead.
			if (DocList.TabPages.Count == 0) 
			{
				if (LoadedBlogs.Count == 1)
				{
					try 
					{
						OpenBlog(LoadedBlogs[0]);						
					}
					catch (Exception error)
					{
						Log(error.Message, Util.LogLevel.Error, Util.LogEventSeverity.Critical);
					}
				}
				else
				{
					OpenBrowser();					
				}
			}
		}
		/// <summary>
		/// Saves every blog, feed and newsgroup only when AutoSaveBlogs is set. After that, the
		/// four path lists in UserConfig are rebuilt from scratch, so anything closed during the
		/// session drops out, and UserConfig.Save writes them out.
		/// </summary>
		public void SaveUserDefaults()
		{
			if (UserConfig.AutoSaveBlogs)
			{
				for (int i=0;i<LoadedBlogs.Count;i++)
				{
					LoadedBlogs[i].Save();
				}
				for (int i=0;i<this.RssBlogs.Count;i++)
				{
					this.RssBlogs[i].Save();
				}
				for (int i=0;i<this.NntpBlogs.Count;i++)
				{
					this.NntpBlogs[i].Save();
				}
			}
			ArrayList list = new ArrayList();
			for (int i=0;i<LoadedBlogs.Count;i++)
			{
				// Blogs whose SourceFile is blank or only spaces have no path to store, so they
				// are left out of DefaultBlogs.
				if (LoadedBlogs[i].SourceFile.Trim()!="")
					list.Add(LoadedBlogs[i].SourceFile);
			}
			this.UserConfig.DefaultBlogs = (string[])list.ToArray(typeof(string));
			// With no primary blog set, the previous PrimaryDefaultBlog value is kept rather than
			// cleared.
			if (LoadedBlogs.PrimaryBlog != null)
				this.UserConfig.PrimaryDefaultBlog = LoadedBlogs.PrimaryBlog.Id;
			list.Clear();
            // Stores each node's Text. LoadUserDefaults passes the URL as both arguments to
            // CreateWebSiteNode, and that pairing is what lets these entries be read back as URLs.
            for (int i = 0; i < this.WebTree.Nodes.Count; i++)
            {
                list.Add(this.WebTree.Nodes[i].Text);
            }
			this.UserConfig.DefaultWebs = (string[])list.ToArray(typeof(string));
			list.Clear();
			// Feed and newsgroup paths are stored without a blank filter. The Open* methods save
			// remote or unsaved subscriptions under UserDir, so SourceFile is normally that local
			// .blog path.
			for (int i=0;i<this.RssBlogs.Count;i++)
			{
				list.Add(RssBlogs[i].SourceFile);
			}
			this.UserConfig.DefaultRssSubscriptions = (string[])list.ToArray(typeof(string));
			list.Clear();
			for (int i=0;i<this.NntpBlogs.Count;i++)
			{
				list.Add(this.NntpBlogs[i].SourceFile);
			}
			this.UserConfig.DefaultNewsgroupSubscriptions = (string[])list.ToArray(typeof(string));
			
			this.UserConfig.Save();
		}
		
		#endregion
		#region Public Methods
		/// <summary>
		/// Forwards to App.UserConfig, so every read and write in this class goes to that shared
		/// object.
		/// </summary>
		public UserConfig UserConfig
		{
			get { return App.UserConfig; }
		}
		/// <summary>
		/// The site's display name defaults to its URL, and the site is shown in a browser tab.
		/// </summary>
		public bool AddWebSite(string url)
		{
			return AddWebSite(url, url);
		}
		public bool AddWebSite(string url, string name)
		{
			return AddWebSite(url, name, true);
		}
		/// <summary>
		/// Adds the site to WebSites and rebuilds the tree, then opens a tab if showSite is set.
		/// Any exception on this path is shown in a message box and returned as false instead of
		/// being propagated.
		/// </summary>
		public bool AddWebSite(string url, string name, bool showSite)
		{
			try
			{
				WebSites.Add(url, name);
				UpdateWebSiteTree();
				if (showSite) OpenBrowser(url);
				return true;
			}
			catch (Exception x)
			{
				MessageBox.Show(this, x.Message, "Error while adding web site", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		/// <summary>
		/// Accepts a file: URL, a local path or a remote URL. An existing local file that is
		/// already loaded returns the loaded instance instead of a second copy. Anything else is
		/// downloaded, cut down to its &lt;blog element and parsed as XML. Every result is then
		/// registered through LoadBlog(Blog), which also removes duplicates by Id and SourceFile.
		/// </summary>
		public Blog LoadBlog(string blogFile)
		{
			Blog blog = null;
			// File URLs are decoded into a local path so that File.Exists and the SourceFile
			// comparison below work on plain paths.
			if(blogFile.Substring(0,5) == "file:")
				blogFile = App.FileUrlDecode(blogFile);
			if (File.Exists(blogFile))
			{
				// Duplicates are found by an exact SourceFile string match, so two spellings of
				// the same path are not treated as equal.
				for (int i=0; i<LoadedBlogs.Count;i++)
				{
					if (LoadedBlogs[i].SourceFile == blogFile)
						return LoadedBlogs[i];
				}
				blog = new Blog(blogFile);
			}
			else
			{
				try
				{
					string blogContent = Util.StringFromURL(blogFile);
					if (blogContent != null && blogContent != "")
					{
						// Drops anything before the first "<blog" so a page with leading text or
						// markup can still be parsed. If "<blog" is absent IndexOf gives -1 and
						// Substring throws; the catch below hands that error to the caller.
						blogContent = blogContent.Substring(blogContent.IndexOf("<blog"), blogContent.Length - blogContent.IndexOf("<blog"));
						XmlDocument xmlDoc = new XmlDocument();
						// With no resolver, LoadXml does not fetch external DTDs or entities named
						// in the downloaded text.
						xmlDoc.XmlResolver = null;
						xmlDoc.LoadXml(blogContent);
						if (xmlDoc.OuterXml != "")
						{
							blog = new Blog(xmlDoc);
							// Recording the URL as SourceFile lets LoadBlog(Blog) recognise a
							// later download of the same blog, because that method matches on Id
							// plus SourceFile.
							blog.SourceFile = blogFile;
						}
					}
				}
				catch (Exception x)
				{
					// Every failure on the remote path becomes an IOException that keeps the
					// original as its inner exception.
					throw new IOException("The blog could not be loaded: " + x.Message, x);
				}
			}
			// A missing file, a failed download or content without a blog is an error for the
			// caller (LoadUserDefaults logs it per path); no null blog is passed on.
			if (blog == null)
				throw new IOException("The blog could not be loaded: no blog found.");
			return LoadBlog(blog);
		}
		public Blog LoadBlog(Blog blog)
		{
			return LoadBlog(blog, false);
		}
		/// <summary>
		/// Returns the loaded blog when it is the same instance, or when it has the same Id and
		/// SourceFile. For example, two Blog objects read from the same file with Id "a" give back
		/// the first one. A new blog is registered through BlogTree.AddBlog, and only then is the
		/// Saved logger attached, so each save is logged once.
		/// </summary>
		public Blog LoadBlog(Blog blog, bool open)
		{
			foreach (Blog b in LoadedBlogs)
			{
				if (b == blog) {
					if (open)
						OpenBlog(b);
					return b;
				}
				if (b.Id == blog.Id && b.SourceFile == blog.SourceFile)
				{
					if (open)
						OpenBlog(b);
					return b;
				}
			}
			// The object returned by AddBlog is used from here on in place of the argument.
			blog = BlogTree.AddBlog(blog);
			blog.Saved += new DescribedEventHandler(LogBlogSave);
			if (open) blog = OpenBlog(blog, true, false);
			
			return blog;
		}

		/// <summary>
		/// Expects a Blog as sender. The event's Description holds where the blog was saved, and it
		/// is logged at Info level.
		/// </summary>
		private void LogBlogSave(object sender, DescribedEventArgs e)
		{
			Blog blog = (Blog)sender;
			Log("Blog \"" + blog.Name + "\" (" + blog.Id + ") saved to " + e.Description + ".", Util.LogLevel.Info);
		}

		public Blog OpenBlog(string blogFile)
		{
			Blog blog = LoadBlog(blogFile);
			return OpenBlog(blog);
		}
		public Blog OpenBlog(Blog blog)
		{
			return OpenBlog(blog, true, false);
		}
		/// <summary>
		/// With bDisplay set, an existing BlogBrowser tab for this exact instance is focused and
		/// returned. With bNotEditable unset, a loaded blog with the same Id is used, or, in the
		/// reused-tab case, the blog is added to BlogTree. Feed and newsgroup callers pass true for
		/// bNotEditable, which keeps them out of LoadedBlogs. Returns the instance being shown.
		/// </summary>
		public Blog OpenBlog(Blog blog, bool bDisplay, bool bNotEditable)
		{
			bool ownBlog = false;

			// Find an already opened browser
			if (bDisplay)
			{
				for (int i = 0; i < DocList.TabPages.Count; i++)
				{
					// A tab matches only when its control type is exactly BlogBrowser and its Blog
					// is this same instance.
					if (DocList.TabPages[i].Control.GetType() == typeof (BlogBrowser) &&
						((BlogBrowser)DocList.TabPages[i].Control).Blog != null &&
						((BlogBrowser)DocList.TabPages[i].Control).Blog == blog)
					{
						DocList.SelectedTab = DocList.TabPages[i];
						DocList.TabPages[i].Focus();
						DocList.TabPages[i].Control.Select();
                        
                        if (!bNotEditable)
                        {
                            for (int k = 0; k < LoadedBlogs.Count; k++)
                            {
                                Blog b = LoadedBlogs[k];
                                if (b.Id == blog.Id)
                                    ownBlog = true;
                            }
                            // A blog opened for editing that already has a tab, but has no loaded
                            // blog with its Id, is registered in BlogTree here.
                            if (!ownBlog)
                                BlogTree.AddBlog(blog); 
                        }

						return blog;
					}
				}
			}
			// find if blog is editable

            if (!bNotEditable)
            {
                for (int k = 0; k < LoadedBlogs.Count; k++)
                {
                    Blog b = LoadedBlogs[k];
                    if (b.Id == blog.Id)
                        ownBlog = true;
                }
                // The LoadedBlogs indexer is looked up by Id, so a copy with the same Id opens the
                // loaded object instead.
                if (ownBlog)
                    blog = LoadedBlogs[blog.Id];
            }

			// Creates the tab, wires the browser's load, selection, status, context-menu and
			// rename events to this form, and uses the blog's name and icon.
			// CheckDocListVisibility runs before the tab is selected, so the first tab makes
			// DocList visible.
			if (bDisplay)
			{
				BlogBrowser browser = new BlogBrowser(blog);
				browser.BlogLoaded += new EventHandler(BlogBrowser_BlogLoaded);
				browser.BlogLoading += new EventHandler(BlogBrowser_BlogLoading);
				browser.SelectedArticleChanged += new BlogBrowser.BlogBrowserArticleChangedEventHandler(BlogBrowser_SelectedArticleChanged);
				browser.StatusTextChange += new TempStatusTextEventHandler(BlogBrowser_StatusTextChange);
				browser.RequestArticleListContextMenu += new AxPBGrid6.__PBGrid_MouseUpEventHandler(BlogBrowser_RequestArticleListContextMenu);
				browser.BlogNameChanged += new BasicBlogEventHandler(BlogBrowser_BlogNameChanged);
				TabPage tp = new TabPage(blog.Name, browser, ImageToIcon(new Bitmap(Images16.Images[IMG_BLOG])));
				DocList.TabPages.Add(tp);
				CheckDocListVisibility();
				DocList.SelectedTab = tp;
				tp.Select();
			}
			return blog;
		}
		/// <summary>
		/// Switches to the RSS tab, downloads and parses the feed, and fills an empty channel
		/// Source with the URL so the blog records where it came from.
		/// </summary>
		public Blog OpenRssBlog(string url, bool showConfig, bool display)
		{
			RssListTab.Selected = true;
			string blogContent;
			blogContent = Util.StringFromURL(url);
			RssDocument rss = new RssDocument(blogContent);
			if (rss.Channel.Source == "")
				rss.Channel.Source = url;
			return OpenRssBlog(rss, showConfig, display);
		}
		/// <summary>
		/// Uses Plops[0], so the blog built by ToBlog is expected to have at least one plop. That
		/// plop is set to synchronize on load.
		/// </summary>
		public Blog OpenRssBlog(RssDocument rss, bool showConfig, bool display)
		{
			Blog blog = rss.ToBlog();
			blog.Plops[0].SynchronizeOnLoad = true;
			return OpenRssBlog(blog, showConfig, display);
		}
		/// <summary>
		/// The plop loop does not break, so the last RssSubscription plop wins. A blog already in
		/// RssBlogs only gets its config dialog or tab. A new one is added, given a subscription
		/// plop if it has none, and listed in RssTree once per Id.
		/// </summary>
		public Blog OpenRssBlog(Blog blog, bool showConfig, bool display)
		{
			bool blogHasSubscriptionPlop = false;
			Plop subscription = null;
			for (int i=0; i< blog.Plops.Count;i++)
			{
				if (blog.Plops[i].Type == "RssSubscription")
				{
					blogHasSubscriptionPlop = true;
					subscription = blog.Plops[i];
				}			
			}
			
			for (int i=0;i<this.RssBlogs.Count; i++)
			{
				// Only the very same instance counts as already open.
				if (this.RssBlogs[i] == blog)
				{
					if(showConfig) ShowPlopConfigUI(subscription);
					if(display) this.OpenBlog(blog, true, true);
					return blog;
				}
			}
			this.RssBlogs.Add(blog);
			if (!blogHasSubscriptionPlop)
				subscription = blog.CreatePlop("RssSubscription");
			bool hasNode = false;
			for (int i = 0; i < RssTree.Nodes.Count; i++)
			{
				if (RssTree.Nodes[i].Tag != null && RssTree.Nodes[i].Tag.ToString()  == blog.Id)
				{
					hasNode = true;
					break;
				}
			}
			if (hasNode == false)
			{
				TreeNode blogNode = new TreeNode(blog.Name,47,47);
				// The tag holds the blog Id, which the duplicate check above compares against.
				blogNode.Tag = blog.Id;
				RssTree.Nodes.Add(blogNode);
			}
			if(showConfig) ShowPlopConfigUI(subscription);
			if(display) this.OpenBlog(blog, true, true);
			// An unsaved or http/https feed is written to a local file, creating the folder first.
			// For example, Id "abc" becomes UserDir + "\Rss\abc.blog".
			if (blog.SourceFile == "" || blog.SourceFile.StartsWith("http:") || blog.SourceFile.StartsWith("https:"))
			{
				string localFile = App.UserDir + "\\Rss\\" + blog.Id + ".blog";
				Galvirel.MiscUtil.CreatePath(Galvirel.MiscUtil.GetFileDir(localFile));
				blog.SaveAs(localFile);
			}

			return blog;
		}
		public Blog OpenNntpBlog(string url, bool showConfig, bool display)
		{
			NewsgroupsTab.Selected = true;

			Blog newBlog = new Blog();
			newBlog.Name = new Uri(url.Replace("news://", "nntp://")).AbsolutePath.Replace("/", "");
			// -1 means no match. The inner break only leaves the plop loop, so the check below is
			// what ends the outer loop.
			int index = -1;
			for (int i = 0; i < NntpBlogs.Count; i++)
			{
				for (int j = 0; j < NntpBlogs[i].Plops.Count; j++)
				{
					if (NntpBlogs[i].Plops[j].Type == "NntpSubscription")
					{
						string groupUrl = new Uri(NntpBlogs[i].Plops[j].Url.Replace("news://", "nntp://")).AbsolutePath.Replace("/", "");
						if (groupUrl == newBlog.Name)
						{
							index = i;
							break;
						}
					}
				}
				if (index > -1)
				{
					break;
				}
			}
			if (index > -1)
				return OpenBlog(NntpBlogs[index], true, true);
			// The plop is created before registration, so OpenNntpBlog(Blog) finds it and does not
			// add a second one.
			Plop sub = newBlog.CreatePlop("NntpSubscription");
			sub.Url = url;
			sub.SynchronizeOnLoad = true;
			newBlog = OpenNntpBlog(newBlog,showConfig,display);
			SynchronizeBlog(newBlog);
			// An unsaved or nntp: blog is written to UserDir\Nntp\<Id>.blog so that
			// SaveUserDefaults stores a local path.
			if (newBlog.SourceFile == "" || newBlog.SourceFile.StartsWith("nntp:"))
			{
				string localFile = App.UserDir + "\\Nntp\\" + newBlog.Id + ".blog";
				Galvirel.MiscUtil.CreatePath(Galvirel.MiscUtil.GetFileDir(localFile));
				newBlog.SaveAs(localFile);
			}
			return newBlog;
		}
		/// <summary>
		/// Works like the RSS overload but does not save to a local file. When display is set, the
		/// blog returned is the one OpenBlog gives back.
		/// </summary>
		public Blog OpenNntpBlog(Blog blog, bool showConfig, bool display)
		{
			bool blogHasSubscriptionPlop = false;
			Plop subscription = null;
			for (int i=0; i< blog.Plops.Count;i++)
			{
				if (blog.Plops[i].Type == "NntpSubscription")
				{
					blogHasSubscriptionPlop = true;
					subscription = blog.Plops[i];
				}			
			}

			for (int i=0;i<NntpBlogs.Count; i++)
			{
				if (NntpBlogs[i] == blog)
				{
					if(showConfig) ShowPlopConfigUI(subscription);
					if(display) blog = this.OpenBlog(blog, true, true);
					return blog;
				}
			}
			this.NntpBlogs.Add(blog);
			if (!blogHasSubscriptionPlop)
				subscription = blog.CreatePlop("NntpSubscription");
			bool hasNode = false;
			for (int i = 0; i < NntpTree.Nodes.Count; i++)
			{
				if (NntpTree.Nodes[i].Tag != null && NntpTree.Nodes[i].Tag.ToString()  == blog.Id)
				{
					hasNode = true;
					break;
				}
			}
			if (hasNode == false)
			{
				TreeNode blogNode = new TreeNode(blog.Name,47,47);
				blogNode.Tag = blog.Id;
				NntpTree.Nodes.Add(blogNode);
			}
			if(showConfig) ShowPlopConfigUI(subscription);
			if(display) blog = this.OpenBlog(blog, true, true);
			return blog;
		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// Synchronizes each RssSubscription plop whose LastSynchronized plus syncInterval minutes
		/// has passed. For example, a plop last synchronized at 10:00 with an interval of 30 runs
		/// once the time is after 10:30. syncInterval is read with int.Parse, so a missing or
		/// non-numeric value throws.
		/// </summary>
		private void RssSyncTimer_Tick(object sender, EventArgs e)
		{
			for (int i=0;i<RssBlogs.Count;i++)
			{
				Plop plopSub = null;
				for (int j=0; j<RssBlogs[i].Plops.Count;j++)
				{
					if (RssBlogs[i].Plops[j].Type == "RssSubscription")
					{
						plopSub = RssBlogs[i].Plops[j];
						if (plopSub.LastSynchronized.AddMinutes(int.Parse(plopSub.Settings["syncInterval"])) < DateTime.Now)
						{
							// Handlers are attached only for this run and removed afterwards, so
							// they do not pile up over repeated ticks.
							Plop.PlopEventHandler plop_SynchronizeStartedEvent = new Plop.PlopEventHandler(Rss_SynchronizeStarted);
							plopSub.SynchronizeStarted += plop_SynchronizeStartedEvent;

							StatusUpdateEventHandler plop_SynchronizeProgressEvent = new StatusUpdateEventHandler(Rss_SynchronizeProgress);
							plopSub.SynchronizeProgress += plop_SynchronizeProgressEvent;

							Plop.PlopEventHandler plop_SynchronizeStoppedEvent = new Plop.PlopEventHandler(Rss_SynchronizeStopped);
							plopSub.SynchronizeStopped += plop_SynchronizeStoppedEvent;
														
							AsyncCaller syncThread = plopSub.Async_Synchronize();
							// Messages are pumped while the worker thread runs, so the window
							// keeps responding. The tick still waits for each plop to finish,
							// which means plops are synchronized one at a time.
							while (syncThread.Thread.IsAlive)
							{
								System.Windows.Forms.Application.DoEvents();
								System.Threading.Thread.Sleep(0);}
							plopSub.SynchronizeStarted -= plop_SynchronizeStartedEvent;
							plopSub.SynchronizeProgress -= plop_SynchronizeProgressEvent;
							plopSub.SynchronizeStopped -= plop_SynchronizeStoppedEvent;
						}
					}
					plopSub = null;
				}
			}
		}
		/// <summary>
		/// Clears the OpeningBlog status only when no other BlogBrowser tab's status begins with
		/// "Loading". With two blogs loading, the last one to finish reverts the status. The early
		/// return also skips UpdateView.
		/// </summary>
		private void BlogBrowser_BlogLoaded(object sender, EventArgs e)
		{
			if (this.CurrentStatus == StatusType.OpeningBlog)
			{
				for (int i=0; i<this.DocList.TabPages.Count;i++)
				{
					if (this.DocList.TabPages[i].Control.GetType() == typeof (BlogBrowser) && 
						this.DocList.TabPages[i].Control != (Control) sender)
					{
						BlogBrowser b = (BlogBrowser)this.DocList.TabPages[i].Control;
                        if (b.Status.IndexOf("Loading") == 0) { return; } 
					}
				}
				RevertStatus(StatusType.OpeningBlog);
			}
			UpdateView();
		}
		/// <summary>
		/// Sets the status that BlogLoaded later reverts.
		/// </summary>
		private void BlogBrowser_BlogLoading(object sender, EventArgs e)
		{
			if (this.CurrentStatus != StatusType.OpeningBlog)
				this.CurrentStatus = StatusType.OpeningBlog;
			UpdateView();
		}
		/// <summary>
		/// Close buttons, arrows and DocList itself are shown only while at least one tab exists.
		/// </summary>
		private void CheckDocListVisibility()
		{
			if (DocList.TabPages.Count > 0)
			{
				DocList.ShowClose = true;
				DocList.ShowArrows = true;
				DocList.Visible = true;
			}
			else
			{
				DocList.ShowClose = false;
				DocList.ShowArrows = false;
				DocList.Visible = false;
			}
		}
		/// <summary>
		/// Opens the start page and passes the product version, URL-encoded, in its query string.
		/// </summary>
		public WebBrowser OpenBrowser()
		{
			return OpenBrowser("http://www.blogclient.example/?inApp=true&version=" + Util.UrlEncode(Application.ProductVersion));
		}
		public WebBrowser OpenBrowser(string Url)
		{
			return OpenBrowser(Url, Url, false);
		}
		/// <summary>
		/// When newWindow is false, a WebBrowser tab whose WindowId equals Url is selected, and it
		/// navigates only if its current URL differs. Otherwise a new tab is created with Url as
		/// its title. Container is pointed at the tab so that Browser_TitleChanged can retitle it.
		/// </summary>
		public WebBrowser OpenBrowser(string Url, string windowId, bool newWindow)
		{
			if(!newWindow)
			{
				for(int i = 0; i < DocList.TabPages.Count; i++)
				{
					if(DocList.TabPages[i].Control.GetType() == typeof(WebBrowser))
					{
						WebBrowser browser = (WebBrowser) DocList.TabPages[i].Control;
						if(browser.WindowId == Url)
						{
							DocList.SelectedIndex = i;
							if (browser.CurrentUrl != Url)
								browser.Navigate(Url);
							return browser;
						}
					}
				}
			}
			WebBrowser thisBrowser = new WebBrowser();
			thisBrowser.NavigateComplete += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(Browser_NavigateComplete);
			thisBrowser.Browser.ProgressChange += new AxSHDocVw.DWebBrowserEvents2_ProgressChangeEventHandler(Browser_ProgressChange);
			thisBrowser.TitleChanged += new StringModifiedEventHandler(Browser_TitleChanged);
			thisBrowser.StatusTextChanged += new DescribedEventHandler(Browser_StatusTextChanged);
			thisBrowser.Navigate(Url);
			thisBrowser.WindowId = windowId;
			TabPage tp = new TabPage(Url, thisBrowser, ImageToIcon(new Bitmap(Images16.Images[IMG_WEB])));
			thisBrowser.Container = tp;
			DocList.TabPages.Add(tp);
			thisBrowser.TitleChanged += new StringModifiedEventHandler(Browser_TitleChanged);
			CheckDocListVisibility();
			DocList.SelectedTab = tp;
			tp.Select();
			return thisBrowser;
		}

        /// <summary>
        /// Returns false when no BlogBrowser or no article is selected. Otherwise it returns the
        /// result of the delete dialog: true when the deletion went ahead.
        /// </summary>
        public bool QueryDeleteSelectedArticle ()
        {
            Article art = null;
            if (SelectedBlogBrowser != null) {
                BlogBrowser browser = SelectedBlogBrowser;
                art = browser.SelectedArticle;
                if (art == null)
                    return false;

                return QueryDeleteArticle(art);
            }
            return false;

        }
		/// <summary>
		/// Returns the first tab's BlogBrowser that shows this exact Blog instance, or null.
		/// </summary>
		public BlogBrowser GetOpenBlogBrowser (Blog blog)
		{
			for(int i = 0; i < DocList.TabPages.Count; i++)
			{
				Control pcontrol = DocList.TabPages[i].Control;

				if (pcontrol.GetType() == typeof (BlogBrowser) && 

					((BlogBrowser)pcontrol).Blog == blog)

					return (BlogBrowser) pcontrol;
			}
			return null;
		}
		public bool QueryDeleteArticle(Article art)
		{
			return QueryDeleteArticle(art, this);
		}
        /// <summary>
        /// Cancel at either prompt returns false and changes nothing. When the article's blog is
        /// open in a tab, deletion goes through that BlogBrowser; otherwise it goes to the Article
        /// or its Blog.
        /// </summary>
        public bool QueryDeleteArticle(Article art, IWin32Window window)
        {
            BlogBrowser browser = GetOpenBlogBrowser(art.OwnerBlog);
            bool hasRemotePosts = false;

            DialogResult res =MessageBox.Show(window, "Delete this article?", "Delete", MessageBoxButtons.OKCancel , MessageBoxIcon.Warning);

            if (res == DialogResult.Cancel)
                return false;

            // A non-empty publishDate on any plop reference means the article was posted, which is
            // what triggers the second prompt.
            if (art.PlopReferences.Count > 0)
            {
                for (int i = 0; i < art.PlopReferences.Count; i++)
                {
                    if (art.PlopReferences[i].Settings["publishDate"] != "")
                    {
                        hasRemotePosts = true;
                        break;
                    }
                        
                }
            }
            if (hasRemotePosts)
            {
                res = MessageBox.Show(window, "Remove this article from the web as well?", "Remove from web?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);
                if (res == DialogResult.Cancel)
                    return false;
                // Removes the remote posts. An article already marked Deleted is then deleted
                // through the browser; otherwise it is only marked Deleted.
                if (res == DialogResult.Yes || res == DialogResult.OK)
                {
                    if (browser != null)
                    {
                        browser.RemovePost(art, true, art.Deleted);
                        if (art.Deleted)
                            browser.DeleteArticle(art); 
                        else 
                            art.Deleted = true;
                    }
                    else
                    {
                        art.OwnerBlog.RemoveRemotePost(art, true, art.Deleted);
                        if (!art.Deleted)
                            art.Deleted = true;
                    }
                    

                }
                else
                {
                    if (browser != null) 
                        browser.DeleteArticle(art); 
                    else 
                        art.Deleted = true;
                }
            }
            else
            {
                // With no tab open, deletion takes two steps: the first call marks the article
                // Deleted, and a second call removes it from its blog.
                if (browser != null)
                    browser.DeleteArticle(art);
                else
                {
                    if (art.Deleted)
                        art.OwnerBlog.RemoveArticle(art);
                    else
                        art.Deleted = true;
                }
            }
            return true;
        }
		/// <summary>
		/// Forwards the browser's status text to TempStatusText.
		/// </summary>
		private void Browser_StatusTextChanged(object sender, DescribedEventArgs e)
		{
			TempStatusText = e.Description;
		}
		/// <summary>
		/// Acts only when the sender is the selected tab: it refreshes selection-dependent UI and
		/// sets the tab title. Any exception is ignored, for example a NullReferenceException when
		/// no tab is selected.
		/// </summary>
		private void Browser_TitleChanged(object sender, StringModifiedEventArgs e)
		{
			try{
				if (DocList.SelectedTab.Control == sender)
				{
					DocList_SelectionChanged(DocList, new EventArgs());
					((TabPage)((WebBrowser)sender).Container).Title = e.NewValue;
				}
			}catch (Exception)
			{
			}
		}
		/// <summary>
		/// On platforms other than Win32NT, the icon from FromHandle is returned as it is. The
		/// bitmap passed in is always disposed, so callers hand over a fresh Bitmap.
		/// </summary>
		public System.Drawing.Icon ImageToIcon (Bitmap img)
		{
			// GetHicon creates an unmanaged icon handle, and Icon.FromHandle does not take
			// ownership of it; on Windows the icon is copied into one that owns its handle and the
			// first handle is destroyed. The bitmap is released too.
			IntPtr Hicon = img.GetHicon();
			System.Drawing.Icon NewIcon = System.Drawing.Icon.FromHandle(Hicon);
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				NewIcon = (System.Drawing.Icon)NewIcon.Clone();
				DestroyIcon(Hicon);
			}
			img.Dispose();
			return NewIcon;
		}
		/// <summary>
		/// Frees the HICON that GetHicon created once the managed copy exists.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")] private static extern bool DestroyIcon(IntPtr hIcon);
		/// <summary>
		/// Get returns an article only when the selected tab is a BlogBrowser in Article view; the
		/// type is matched by its Name string. Set ignores null, opens or focuses the owning blog's
		/// tab, and then selects the article in SelectedBlogBrowser, which relies on OpenBlog
		/// having selected that tab.
		/// </summary>
		public Article SelectedArticle
		{
			get
			{
				Article art = null;
				Control thisControl = null;
                if (DocList.TabPages.Count > 0)
                {
                    thisControl = DocList.SelectedTab.Control;
                    if (thisControl != null)
                    {
                        switch (thisControl.GetType().Name)
                        {
                            case "BlogBrowser":
                                if (((BlogBrowser)thisControl).CurrentView == BlogBrowser.BlogBrowserView.Article)
                                    art = ((BlogBrowser)thisControl).SelectedArticle;
                                break;
                        }
                    }
                }

				return art;
			}
			set
			{
				if (value == null)
					return;
				OpenBlog(value.OwnerBlog);
				SelectedBlogBrowser.SelectedArticle = value;
			}
		}
		/// <summary>
		/// Fallbacks in order: a BlogBrowser in Plop view; a BlogTreeView node that is neither a
		/// blog node nor an articles-type node; any node when the BlogTree tab is active; and
		/// finally the selected blog's DefaultPlop. Returns null when none of these applies.
		/// </summary>
		public Plop SelectedPlop
		{
			get
			{
				Plop plop = null;

				switch (SelectedControl.GetType().Name)
				{
					case "BlogBrowser":
						if (((BlogBrowser)SelectedControl).CurrentView == BlogBrowser.BlogBrowserView.Plop)
							plop = ((BlogBrowser)SelectedControl).SelectedPlop;
						break;
					case "BlogTreeView":
						if (BlogTree.SelectedNode != null &&
							!BlogTree.IsBlogNode(BlogTree.SelectedNode) &&
							!BlogTree.IsArticlesTypeNode(BlogTree.SelectedNode))
							plop = BlogTree.PlopFromNode(BlogTree.SelectedNode);
						break;
				}
				if (plop == null && ViewTabs.SelectedTab == BlogTreeTab) plop = BlogTree.PlopFromNode(BlogTree.SelectedNode);
				if (plop == null)
				{
					Blog blog = SelectedBlog;
					if (blog != null && blog.DefaultPlop != null)
						plop = blog.DefaultPlop;
				}
				return plop;
			}
		}
		/// <summary>
		/// Returns a template only when the BlogTreeView is the selected control and its node is a
		/// template node; otherwise null.
		/// </summary>
		public Template SelectedTemplate
		{
			get
			{
				Template template = null;
				switch (SelectedControl.GetType().Name)
				{
					case "BlogTreeView":
						if (BlogTree.SelectedNode != null &&
							!BlogTree.IsBlogNode(BlogTree.SelectedNode) &&
							!BlogTree.IsArticlesTypeNode(BlogTree.SelectedNode) &&
							BlogTree.IsTemplateNode(BlogTree.SelectedNode))
							template = BlogTree.TemplateFromNode(BlogTree.SelectedNode);
						break;
				}
				return template;
			}
		}
		#endregion
	}
}
