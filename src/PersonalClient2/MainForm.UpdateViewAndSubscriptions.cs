/*
 * Keeps the main window's menus and toolbar in step with what is selected, and handles the web,
 * RSS and newsgroup trees and their context menus. UpdateView reads the current blog, plop,
 * article, template, script and active tab once. It then enables or checks each menu command,
 * found by its caption path, and each toolbar button, found by its Tag string. Browser progress
 * and navigation events call UpdateView again so the Stop and Refresh buttons follow the page
 * state. The tree handlers look up a subscription by the node's Tag id in RssBlogs or NntpBlogs.
 * They then open it in a tab, synchronize it or remove it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Compatibility.VB6;
using Microsoft.Win32;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each member carries an explicit value instead of its position in the list, so adding or
		/// reordering members leaves existing values unchanged.
		/// </summary>
		public enum StatusType
		{
			Idle = 36,
			OpeningBlog = 18,
			SavingBlog = 10,
			EditingArticle = 33,
			EditingPlop = 2,
			EditingTemplate = 13,
			EditingScript = 15,
			PublishingBlog = 14,
			PublishingArticle = 38,
			RemovingArticle = 6,
			PlopImporting = 32,
			PlopExporting = 54,
			Finding = 24,
			FindingReplacing = 25,
			BrowsingWeb = 37,
			BrowsingArticles = 47,
			ModifyingPlopAsset = 3,
		}

		public void UpdateView()
		{
			// Nothing is touched until the form reports itself initialized, because the menu
			// commands and tabs looked up below may not exist yet.
			if (!Initialized)
				return;

			// Each selection is read once into a local so every decision below in this pass sees
			// the same state.
			Blog bg = SelectedBlog;
			BlogBrowser bb = SelectedBlogBrowser;
			Controls.WebBrowser wb = SelectedWebBrowser;
			Plop p = SelectedPlop;
			Article a = SelectedArticle;
			Template t = SelectedTemplate;
			Script sc = SelectedScript;
			Crownwood.Magic.Menus.MenuCommand mnuItem;

			Control cc = SelectedTabControl;
			// With no tab control selected, the focused control stands in for the per-control
			// checks under View.
			if (cc == null)
				cc = SelectedControl;

			// File
			mnuItem = MenuCmdByName(new string[] { "File", "New Blog Article" });
			// Menu commands are found by their caption path from the top menu down, so renaming a
			// caption in the menu also means changing the path here.
			mnuItem.Enabled = (bg != null);

			mnuItem = MenuCmdByName(new string[] { "File", "Import", "Blog Articles" });
			mnuItem.Enabled = (bg != null);

			mnuItem = MenuCmdByName(new string[] { "File", "Export", "RSS 2.0 Document" });
			mnuItem.Enabled = (bg != null);

			mnuItem = MenuCmdByName(new string[] { "File", "Close" });
			mnuItem.Enabled = (DocList.TabPages.Count > 0);

			mnuItem = MenuCmdByName(new string[] { "File", "Close All" });
			mnuItem.Enabled = (DocList.TabPages.Count > 0);

			mnuItem = MenuCmdByName(new string[] { "File", "Save Blog" });
			mnuItem.Enabled = (bg != null);

			mnuItem = MenuCmdByName(new string[] { "File", "Save Blog As..." });
			mnuItem.Enabled = (bg != null);

			mnuItem = MenuCmdByName(new string[] { "File", "Save Article (copy) As..." });
			mnuItem.Enabled = (a != null);

			mnuItem = MenuCmdByName(new string[] { "File", "Save All" });
			mnuItem.Enabled = (OpenBlogs.Count > 0);

			// Edit
			mnuItem = MenuCmdByName(new string[] { "Edit", "Find..." });
			mnuItem.Enabled = (bb != null || wb != null);

			mnuItem = MenuCmdByName(new string[] { "Edit", "Replace..." });
			// The Replace lookup is null-checked, so that item may be missing; when present it
			// depends only on a selected blog, while Find needs an open blog browser or web
			// browser.
			if (mnuItem != null)
				mnuItem.Enabled = (bg != null);

			// View
			Crownwood.Magic.Menus.MenuCommand mnuShowToolbar = MenuCmdByName(new string[] { "View", "Toolbar", "Show Toolbar" });
			mnuItem = MenuCmdByName(new string[] { "View", "Toolbar", "Show Captions" });
			// Show Captions is only meaningful while the toolbar is shown, so it follows the Show
			// Toolbar check mark.
			mnuItem.Enabled = mnuShowToolbar.Checked;

			mnuItem = MenuCmdByName(new string[] { "View", "Refresh Lists" });
			mnuItem.Enabled = (bb != null);

			mnuItem = MenuCmdByName(new string[] { "View", "Refresh Current Browser" });
			// These checks compare exact runtime types with typeof, so a control derived from
			// WebBrowser or BlogBrowser would not count.
			mnuItem.Enabled = (cc.GetType() == typeof(Controls.WebBrowser));

			mnuItem = MenuCmdByName(new string[] { "View", "AutoPreview" });
			mnuItem.Enabled = (bg != null && cc.GetType() == typeof(BlogBrowser));

			mnuItem = MenuCmdByName(new string[] { "View", "Preview Pane" });
			mnuItem.Enabled = (bg != null && cc.GetType() == typeof(BlogBrowser));

			mnuItem = MenuCmdByName(new string[] { "View", "Highlight Hover" });
			mnuItem.Enabled = (bg != null && cc.GetType() == typeof(BlogBrowser));

			// Blog
			mnuItem = MenuCmdByName(new string[] { "Blog" });
			// When no blog is selected the whole Blog menu is disabled, so its children are not
			// updated and keep their previous state while unreachable.
			mnuItem.Enabled = (bg != null);

			if (bg != null)
			{
				mnuItem = MenuCmdByName(new string[] { "Blog", "New Blog Article" });
				mnuItem.Enabled = true;

				// The doubled ampersand in the caption path matches a menu caption that displays a
				// single ampersand.
				mnuItem = MenuCmdByName(new string[] { "Blog", "Publish New && Updated (default)" });
				mnuItem.Enabled = bg.PublishEnabled;

				mnuItem = MenuCmdByName(new string[] { "Blog", "Publish" });
				mnuItem.Enabled = bg.PublishEnabled;

				bool viewable = false;
				mnuItem = MenuCmdByName(new string[] { "Blog", "View In Browser" });
				// A blog can be viewed only through its default plop, and only when that plop has
				// a non-empty Url.
				if (bg.DefaultPlop != null)
				{
					if (bg.DefaultPlop.Url != "")
						viewable = true;
				}
				mnuItem.Enabled = viewable;

				mnuItem = MenuCmdByName(new string[] { "Blog", "View In External Browser" });
				mnuItem.Enabled = viewable;

				mnuItem = MenuCmdByName(new string[] { "Blog", "Enabled" });
				mnuItem.Checked = bg.PublishEnabled;

				mnuItem = MenuCmdByName(new string[] { "Blog", "Primary" });
				// Primary is checked by reference identity with the blog tree's primary blog.
				mnuItem.Checked = (bg == BlogTree.PrimaryBlog);
			}

			// Plop
			mnuItem = MenuCmdByName(new string[] { "Plop" });
			mnuItem.Enabled = (p != null);

			if (p != null)
			{
				mnuItem = MenuCmdByName(new string[] { "Plop", "Publish New && Updated (default)" });
				mnuItem.Enabled = p.PublishEnabled;

				mnuItem = MenuCmdByName(new string[] { "Plop", "Publish" });
				mnuItem.Enabled = p.PublishEnabled;

				mnuItem = MenuCmdByName(new string[] { "Plop", "Primary" });
				if (bg != null)
				{
					if (bg.DefaultPlop != null)
						mnuItem.Checked = (bg.DefaultPlop.Id == p.Id);
					else
						mnuItem.Checked = false;
				}
				else
					mnuItem.Enabled = false;

				mnuItem = MenuCmdByName(new string[] { "Plop", "Import Recent Articles" });
				// Import and custom template or script commands are driven by the plop's
				// SupportList, keyed by capability name.
				mnuItem.Enabled = p.SupportList["ImportRecentPosts"];

				mnuItem = MenuCmdByName(new string[] { "Plop", "Import All Articles" });
				mnuItem.Enabled = p.SupportList["ImportAllPosts"];

				mnuItem = MenuCmdByName(new string[] { "Plop", "Import Template(s)" });
				mnuItem.Enabled = p.SupportList["ImportTemplates"];

				mnuItem = MenuCmdByName(new string[] { "Plop", "Configuration..." });
				mnuItem.Enabled = p.UsesConfigUI;

				mnuItem = MenuCmdByName(new string[] { "Plop", "Disable" });
				// This item's caption flips between Disable and Enable below, so the lookup tries
				// whichever caption it currently has.
				if (mnuItem == null)
					mnuItem = MenuCmdByName(new string[] { "Plop", "Enable" });

				if (mnuItem != null)
				{
					if (p.PublishEnabled)
						mnuItem.Text = "Disable";
					else
						mnuItem.Text = "Enable";
				}

				mnuItem = MenuCmdByName(new string[] { "Plop", "Templates", "New Template..." });
				mnuItem.Enabled = p.SupportList["CustomTemplates"];

				mnuItem = MenuCmdByName(new string[] { "Plop", "Templates", "Edit Template..." });
				mnuItem.Enabled = (t != null);

				mnuItem = MenuCmdByName(new string[] { "Plop", "Templates", "Delete Template..." });
				if (t != null)
					mnuItem.Enabled = !t.Locked;
				else
					mnuItem.Enabled = false;

				mnuItem = MenuCmdByName(new string[] { "Plop", "Scripts", "New Script..." });
				mnuItem.Enabled = p.SupportList["CustomScripts"];

				mnuItem = MenuCmdByName(new string[] { "Plop", "Scripts", "Edit Script..." });
				mnuItem.Enabled = (sc != null);

				mnuItem = MenuCmdByName(new string[] { "Plop", "Scripts", "Delete Script..." });
				if (sc != null)
					mnuItem.Enabled = !sc.Locked;
				else
					mnuItem.Enabled = false;
			}

			// Article
			mnuItem = MenuCmdByName(new string[] { "Article" });
			mnuItem.Enabled = (a != null);

			if (a != null)
			{
				mnuItem = MenuCmdByName(new string[] { "Article", "Publish Article" });
				// Publishing an article depends on its owning blog being enabled for publishing,
				// not on the selected blog.
				mnuItem.Enabled = a.OwnerBlog.PublishEnabled;

				Control tControlOn = null;
				if (DocList.TabPages.Count > 0)
					tControlOn = DocList.SelectedTab.Control;

				// Previous and Next are updated only when the visible tab holds a BlogBrowser,
				// which is the control that knows the article order.
				if (tControlOn != null && tControlOn.GetType() == typeof(BlogBrowser))
				{
					BlogBrowser blogBrowserOn = (BlogBrowser)tControlOn;

					mnuItem = MenuCmdByName(new string[] { "Article", "Previous Article" });
					mnuItem.Enabled = blogBrowserOn.CanSelectPreviousArticle;

					mnuItem = MenuCmdByName(new string[] { "Article", "Next Article" });
					mnuItem.Enabled = blogBrowserOn.CanSelectNextArticle;
				}

				mnuItem = MenuCmdByName(new string[] { "Article", "View In Browser" });
				mnuItem.Enabled = (a.Url != "");

				mnuItem = MenuCmdByName(new string[] { "Article", "View In External Browser" });
				mnuItem.Enabled = (a.Url != "");
			}

			// Toolbar
			for (int k = 0; k < MainToolbar.Buttons.Count; k++)
			{
				ToolBarButton btn = MainToolbar.Buttons[k];
				// Toolbar buttons are identified by their Tag string; buttons without a Tag, or
				// with a Tag not listed below, are left as they are.
				if (btn.Tag == null)
					continue;

				switch (btn.Tag.ToString())
				{
					case "NewArticle":
						if (bg != null)
							btn.Enabled = bg.PublishEnabled;
						else
							btn.Enabled = false;
						break;

					case "SaveBlog":
						btn.Enabled = (bg != null);
						break;

					case "AddPlop":
						btn.Enabled = (bg != null);
						break;

					case "Publish":
						if (bg != null)
							btn.Enabled = bg.PublishEnabled;
						else
							btn.Enabled = false;
						break;

					case "Up":
					{
						// Up and Down mirror the Article menu's Previous and Next items, using the
						// control of the selected tab.
						Control cc2 = null;
						if (DocList.TabPages.Count > 0)
							cc2 = DocList.SelectedTab.Control;
						if (cc2 != null)
						{
							if (cc2.GetType() == typeof(BlogBrowser))
								btn.Enabled = ((BlogBrowser)cc2).CanSelectPreviousArticle;
							else
								btn.Enabled = false;
						}
						else
							btn.Enabled = false;
						break;
					}

					case "Down":
					{
						Control cc3 = null;
						if (DocList.TabPages.Count > 0)
							cc3 = DocList.SelectedTab.Control;
						if (cc3 != null)
						{
							if (cc3.GetType() == typeof(BlogBrowser))
								btn.Enabled = ((BlogBrowser)cc3).CanSelectNextArticle;
							else
								btn.Enabled = false;
						}
						else
							btn.Enabled = false;
						break;
					}

					case "Browse":
					{
						// Browse is enabled when any selection can supply a URL; in the web tree
						// only nodes that are web sites count, while any RSS node counts.
						bool anyURL = false;
						if (SelectedArticle != null)
							anyURL = true;
						if (SelectedPlop != null)
							anyURL = true;
						if (SelectedBlog != null)
							anyURL = true;
						if (SelectedControl == WebTree && WebTree.SelectedNode != null && IsWebSiteNode(WebTree.SelectedNode))
							anyURL = true;
						if (SelectedControl == RssTree && RssTree.SelectedNode != null)
							anyURL = true;
						btn.Enabled = anyURL;
						break;
					}

					case "Synchronize":
					{
						bool anyRefresh = false;
						if (DocList.SelectedTab != null)
						{
							Control cc4 = DocList.SelectedTab.Control;
							if (cc4 != null && cc4.GetType() == typeof(BlogBrowser))
							{
								// Synchronize is enabled when at least one plop of the blog shown
								// in the active BlogBrowser tab supports synchronizing; the scan
								// stops at the first such plop.
								Blog tabBlog = ((BlogBrowser)cc4).Blog;
								for (int i = 0; i < tabBlog.Plops.Count; i++)
								{
									if (tabBlog.Plops[i].SupportList["Synchronize"])
									{
										anyRefresh = true;
										break;
									}
								}
							}
						}
						else
							anyRefresh = false;
						btn.Enabled = anyRefresh;
						break;
					}

					case "Refresh":
						if (DocList.SelectedTab != null)
						{
							Control cc5 = DocList.SelectedTab.Control;
							if (cc5 != null)
							{
								// Refresh applies only to a blog browser or a web browser tab.
								if (cc5.GetType() == typeof(BlogBrowser) || cc5.GetType() == typeof(Controls.WebBrowser))
									btn.Enabled = true;
								else
									btn.Enabled = false;
							}
							else
								btn.Enabled = false;
						}
						else
							btn.Enabled = false;
						break;

					case "Stop":
						if (DocList.SelectedTab != null)
						{
							Control cc6 = DocList.SelectedTab.Control;
							// Stop reflects activity in the visible tab: a busy web browser, or a
							// BlogBrowser that is still loading; any other tab has nothing to stop.
							Type t6 = (cc6 != null) ? cc6.GetType() : null;
							if (t6 == typeof(Controls.WebBrowser))
								btn.Enabled = ((Controls.WebBrowser)cc6).Browser.Busy;
							else if (t6 == typeof(BlogBrowser))
								btn.Enabled = ((BlogBrowser)cc6).Loading;
							else
								btn.Enabled = false;
						}
						else
							btn.Enabled = false;
						break;

					case "Delete":
						// The Delete button acts on the selected article, so it follows that
						// selection alone.
						btn.Enabled = (a != null);
						break;
				}
			}
		}

		/// <summary>
		/// Shows the Article menu's own commands as a popup at the grid's mouse position, so the
		/// context menu and main menu always offer the same items.
		/// </summary>
		private void BlogBrowser_RequestArticleListContextMenu(object sender, AxPBGrid6.__PBGrid_MouseUpEvent e)
		{
			Crownwood.Magic.Menus.PopupMenu mnuCmd = new Crownwood.Magic.Menus.PopupMenu();
			Crownwood.Magic.Menus.MenuCommand menuRef;

			menuRef = MenuCmdByName(new string[] { "Article" });
			for (int i = 0; i < menuRef.MenuCommands.Count; i++)
				mnuCmd.MenuCommands.Add(menuRef.MenuCommands[i]);

			float twipsX = Support.TwipsPerPixelX();
			float twipsY = Support.TwipsPerPixelY();
			Point origin = ((Control)sender).PointToScreen(new Point(0, 0));

			// The grid reports coordinates in twips, so they are divided by twips per pixel and
			// added to the sender's screen origin. At 15 twips per pixel, x = 1500 becomes 100
			// pixels right of the control's left edge.
			mnuCmd.TrackPopup(new Point(origin.X + (int)(e.x / twipsX), origin.Y + (int)(e.y / twipsY)));
		}

		private void BlogBrowser_BlogNameChanged(object sender, BasicBlogEventArgs e)
		{
			// update the tab name
			for (int i = 0; i < DocList.TabPages.Count; i++)
			{
				// Every tab showing the renamed blog gets the new title, matched by reference to
				// the event's Blog.
				if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser)
					&& ((BlogBrowser)DocList.TabPages[i].Control).Blog == e.Blog)
					DocList.TabPages[i].Title = (string)e.Value;
			}
		}

		private void Browser_ProgressChange(object sender, AxSHDocVw.DWebBrowserEvents2_ProgressChangeEvent e)
		{
			// The percentage is progress scaled to 0–100. For example, 512 of 2048 gives 25.
			// A zero maximum or the negative progress sent when navigation ends gives 0.
			if (e.progressMax > 0 && e.progress > 0)
				Progress = (short)((double)e.progress / (double)e.progressMax * 100d);
			else
				Progress = 0;
			// Refreshing the view here lets the Stop button follow the browser's Busy state while
			// a page loads.
			UpdateView();
		}

		private void Browser_NavigateComplete(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			// When the navigating browser is the visible tab, the selection-changed handling is
			// re-run so state tied to the current tab reflects the new page.
			if (DocList.SelectedTab.Control == sender)
				DocList_SelectionChanged(DocList, new EventArgs());
			UpdateView();
		}

		private void WebsContextMenu_Remove_Click(object sender, EventArgs e)
		{
			// The site is removed from WebSites by the node's Tag string before the node itself is
			// removed from the tree.
			WebSites.Remove(WebTree.SelectedNode.Tag.ToString());
			WebTree.SelectedNode.Remove();
		}

		private void RssContextMenu_Remove_Click(object sender, EventArgs e)
		{
			if (RssTree.SelectedNode != null && RssTree.SelectedNode.Tag != null)
			{
				for (int i = 0; i < RssBlogs.Count; i++)
				{
					// The subscription is matched by comparing its Id with the node's Tag; the
					// loop breaks after the first match, so the RemoveAt index is never used after
					// the list shifts.
					if (RssBlogs[i].Id == RssTree.SelectedNode.Tag.ToString())
					{
						// Any answer other than Cancel removes both the list entry and its tree
						// node together, keeping the two in step.
						if (MessageBox.Show(this, "Remove RSS subscription \"" + RssBlogs[i].Name + "\"?", "Remove?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.Cancel)
						{
							RssBlogs.RemoveAt(i);
							RssTree.SelectedNode.Remove();
						}
						break;
					}
				}
			}
		}

		private void NewsgroupContextMenu_Remove_Click(object sender, EventArgs e)
		{
			if (NntpTree.SelectedNode != null && NntpTree.SelectedNode.Tag != null)
			{
				for (int i = 0; i < NntpBlogs.Count; i++)
				{
					// Same flow as the RSS removal, applied to NntpBlogs and the newsgroup tree.
					if (NntpBlogs[i].Id == NntpTree.SelectedNode.Tag.ToString())
					{
						if (MessageBox.Show(this, "Remove newsgroup subscription \"" + NntpBlogs[i].Name + "\"?", "Remove?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.Cancel)
						{
							NntpBlogs.RemoveAt(i);
							NntpTree.SelectedNode.Remove();
						}
						break;
					}
				}
			}
		}

        private void RssTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
		}
        private void RssTree_DoubleClick(object sender, EventArgs e)
		{

				TreeNode node;

				node = RssTree.SelectedNode;
				// Nodes without a Tag carry no subscription id and are ignored.
				if (node == null || node.Tag == null)
					return ;

				var id = node.Tag.ToString();
				Blog blog = null;

				// The loop does not break, so if several subscriptions share an id the last one
				// wins.
				for (int i = 0; i < RssBlogs.Count; i++)
				{
					if (RssBlogs[i].Id == id)
						blog = RssBlogs[i];
				}

                // An already open tab showing this blog is brought to the front instead of opening
                // a second copy.
                foreach (Crownwood.Magic.Controls.TabPage t in DocList.TabPages)
				{
					if (t.Control.GetType() == typeof(BlogBrowser))
					{
						if (((BlogBrowser)(t.Control)).Blog == blog)
						{
							DocList.SelectedTab = t;
							return ;
						}
					}
				}

				if (blog != null)
					OpenBlog(blog, true, true);

}

        private void WebTree_Click(object sender, EventArgs e)
		{
}

        private void WebTree_DoubleClick(object sender, EventArgs e)
		{

				// Double-clicking a web tree node does the same as the context menu's View
				// command.
				WebsContextMenu_View_Click(sender, e);

}

		private void WebsContextMenu_View_Click(object sender, EventArgs e)
		{
			TreeNode node;

			node = WebTree.SelectedNode;
			if (node == null)
				return;

			// Only web site nodes have a URL to open; other nodes are logged as a warning and
			// nothing opens.
			if (IsWebSiteNode(node))
				OpenBrowser(WebTreeUrl(node));
			else
				Log(node.Text + " is not a web site node.", LogLevel.Warning);
		}

        private void RssContextMenu_View_Click(object sender, EventArgs e)
		{

				// Viewing from the RSS context menu reuses the double-click path, so both open or
				// focus the same tab.
				RssTree_DoubleClick(sender, e);

}

		private void RssContextMenu_Sync_Click(object sender, EventArgs e)
		{
			TreeNode node;
			Blog blog;

			node = RssTree.SelectedNode;
			if (node == null || node.Tag == null)
				return;

			var id = node.Tag.ToString();
			blog = null;

			// The subscription is found by the node's Tag id before it is synchronized; if none
			// matches, nothing happens.
			for (int i = 0; i < RssBlogs.Count; i++)
			{
				if (RssBlogs[i].Id == id)
					blog = RssBlogs[i];
			}

			if (blog != null)
				SynchronizeBlog(blog);
		}

        private void NewsgroupContextMenu_View_Click(object sender, EventArgs e)
		{

				TreeNode node;
				Blog blog;

				node = NntpTree.SelectedNode;
				if (node == null)
					return ;

				var id = node.Tag.ToString();
				blog = null;

				for (int i = 0; i < NntpBlogs.Count; i++)
				{
					if (NntpBlogs[i].Id == id)
						blog = NntpBlogs[i];
				}

                // As with RSS feeds, an open tab for the same newsgroup blog is reused before a
                // new one is opened.
                foreach (Crownwood.Magic.Controls.TabPage t in DocList.TabPages)
				{
					if (t.Control.GetType() == typeof(BlogBrowser))
					{
						if (((BlogBrowser)(t.Control)).Blog == blog)
						{
							DocList.SelectedTab = t;
							return ;
						}
					}
				}

				if (blog != null)
					OpenBlog(blog, true, true);

}
        private void NewsgroupContextMenu_Sync_Click(object sender, EventArgs e)
		{

				TreeNode node;
				Blog blog;

				node = NntpTree.SelectedNode;
				if (node == null)
					return ;

				var id = node.Tag.ToString();
				blog = null;

				for (int i = 0; i < NntpBlogs.Count; i++)
				{
					if (NntpBlogs[i].Id == id)
						blog = NntpBlogs[i];
				}

				if (blog != null)
					SynchronizeBlog(blog);

}

        private void WebTree_MouseUp(object sender, MouseEventArgs e)
		{

				TreeNode node;

				if (e.Button == MouseButtons.Right)
				{
					// A right click first selects the node under the pointer so the context menu's
					// handlers act on that node, not on the earlier selection.
					node = WebTree.GetNodeAt(e.X, e.Y);
					if (node != null)
					{
						WebTree.SelectedNode = node;
						WebsContextMenu.Show(((Control)(sender)), new Point(e.X, e.Y));
					}
				}

}

        private void RssTree_MouseUp(object sender, MouseEventArgs e)
		{

				TreeNode node;

				if (e.Button == MouseButtons.Right)
				{
					node = RssTree.GetNodeAt(e.X, e.Y);
					if (node != null)
					{
						RssTree.SelectedNode = node;
						RssContextMenu.Show(((Control)(sender)), new Point(e.X, e.Y));
					}
				}
				else if (e.Button == MouseButtons.Left)
					RssTree_DoubleClick(sender, new EventArgs());
}

        private void NntpTree_DoubleClick(object sender, EventArgs e)
		{

				TreeNode node;
				Blog blog;

				node = NntpTree.SelectedNode;
				if (node != null)
				{
					var id = node.Tag.ToString();
					blog = null;

					for (int i = 0; i < NntpBlogs.Count; i++)
					{
						// Unlike the RSS lookups, this loop stops at the first matching newsgroup.
						if (NntpBlogs[i].Id == id)
						{
							blog = NntpBlogs[i];
							break;
						}
					}

					// The matched blog is passed to OpenBlog with the same two flags the other
					// open paths use.
					OpenBlog(blog, true, true);
				}
}
        private void NewsgroupsTree_MouseUp(object sender, MouseEventArgs e)
		{

				TreeNode node;

				if (e.Button == MouseButtons.Right)
				{
					node = NntpTree.GetNodeAt(e.X, e.Y);
					if (node != null)
					{
						// The node is selected before the menu appears so Remove, View and Sync
						// act on the node that was clicked.
						NntpTree.SelectedNode = node;
						NewsgroupContextMenu.Show(((Control)(sender)), new Point(e.X, e.Y));
					}
				}
				else if (e.Button == MouseButtons.Left)
					NntpTree_DoubleClick(sender, new EventArgs());
}

		private void LogMenuClear_Click(object sender, EventArgs e)
		{
				// Only the visible log text is cleared.
				txtLog.Text = "";
		}

		private void Article_PublishedStateChanged(object sender, EventArgs e)
		{

				BlogBrowser blogBr;

				// The article's owning blog locates its open BlogBrowser; if that blog is not
				// open, the change is not forwarded.
				blogBr = this.GetOpenBlogBrowser(((Article)(sender)).OwnerBlog);

				if (blogBr != null)
					blogBr.Article_PublishedStateChanged(this, new Article.ArticleEventArgs((Article)(sender)));
}

		private void PublishQueue_RequestExit(object sender, EventArgs e)
		{

				//Exit anyway.

				this.Close();
}
	}
}
