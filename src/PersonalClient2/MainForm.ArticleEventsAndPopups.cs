/*
 * Turns events raised by an article during publishing into log entries, status text, progress
 * updates, sounds and an optional save of its owning blog; each handler casts the sender to
 * Article. Right-clicks on the toolbar and the blog tree open popup menus built by copying the
 * child commands of a main-menu entry, looked up by its path of names, to the click point.
 * Left-clicks on tree nodes bring up the matching blog browser tab. UpdateArticle refreshes one
 * article's row in each open browser for its blog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AxSHDocVw;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;


namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	#region MainForm
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region MainForm events handlers
		/// <summary>
		/// The outcome picks the sound: PublishSuccess wins, PostSuccess alone gives the
		/// semi-success sound, and neither gives the failure sound. The last two branches log the
		/// same text, so only the sound tells them apart. The status is reverted only while it is
		/// PublishingArticle, so any other status is left as it is.
		/// </summary>
		private void Article_PublishStopped(
			object sender,
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishResultsEventArgs e)
		{
			// Reset status if publishing article
			if (CurrentStatus == StatusType.PublishingArticle)
				RevertStatus();
			
			bool pubResult = e.Result.PublishSuccess;
			bool postResult = e.Result.PostSuccess;
			if (pubResult)
			{
				Log("Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id +
					") post and publish completed successfully.",
				    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.SubStep,
				    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity.Information);
				App.PlayEventSound(App.SoundEvent.ArticlePublishSuccess);
			}
			else if (postResult)
			{
				Log("Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id +
					") publish completed or was stopped.",
				    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.SubStep,
				    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity.Information);
				App.PlayEventSound(App.SoundEvent.ArticlePublishSemiSuccess);
			}
			else
			{
				Log("Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id +
					") publish completed or was stopped.",
				    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.SubStep,
				    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity.Information);
				App.PlayEventSound(App.SoundEvent.ArticlePublishFail);
			}

			TempStatusText = "Publish article ended.";
			
			// With AutoSaveBlogs on, the owner blog is saved here, and ExecAutoSaveBlog is then
			// called whether or not that setting is on.
			if (UserConfig.AutoSaveBlogs)
				((Article) sender).OwnerBlog.Save();
			ExecAutoSaveBlog(((Article) sender).OwnerBlog);
		}

		private void Article_PlopPublishStarted(
			object sender,
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishEventArgs e)
		{
			Log("Starting publish of article \"" + ((Article) sender).Title + "\" (" +
				((Article) sender).Id + ") to plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + ").",
			    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.SubStep,
			    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity.Information);
		}

		private void Article_PlopPublishProgress(object sender, StatusUpdateEventArgs e)
		{
			// Empty statuses and the exact text "Publishing blog" are neither logged nor shown.
			// Progress is still applied when positive; a value of 0 leaves the previous bar
			// position in place.
			if ((e.Status != "") && (e.Status != "Publishing blog"))
			{
				Log("Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id +
					") publish progress in current plop (" + e.Progress + "%): " + e.Status,
				    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.Details,
				    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity.Information);
				TempStatusText = e.Status;
			}

			if (e.Progress > 0)
				Progress = e.Progress;
		}

		/// <summary>
		/// Passes the plop's own log level and severity through unchanged and only prefixes its
		/// name and id; the sender is not used.
		/// </summary>
		private void Article_PlopLogEvent(
			object sender,
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PlopLogEventArgs e)
		{
			Log("Plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + "): " + e.Message, e.LogLevel,
			    e.LogEventSeverity);
		}

		private void Article_PlopPublishStopped(
			object sender,
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishResultsEventArgs e)
		{
			Log("Publishing ended for article \"" + ((Article) sender).Title + "\" (" +
				((Article) sender).Id + ") on plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + ").",
			    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.SubStep,
			    Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity.Information);
		}

		/// <summary>
		/// The event args object itself is handed to the dialog, so the dialog works directly on
		/// the request raised by the plop.
		/// </summary>
		private void Article_PlopCredentialsRequested(
			object sender,
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.CredentialsRequestedEventArgs e)
		{
			ShowCredentialsDialog(e);
		}

		/// <summary>
		/// Only the right button opens a menu, which holds the children of the View &gt; Toolbar
		/// entry.
		/// </summary>
		private void MainToolbar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				Crownwood.Magic.Menus.PopupMenu popup = new Crownwood.Magic.Menus.PopupMenu();
				Crownwood.Magic.Menus.MenuCommand viewMenu =
					MenuCmdByName(new string[] {"View", "Toolbar"});
				for (int i = 0; i < viewMenu.MenuCommands.Count; i++)
					popup.MenuCommands.Add(viewMenu.MenuCommands[i]);
				// The control's origin in screen coordinates plus the control-relative click
				// position gives the popup's screen position: a control at (100, 50) clicked at
				// (10, 5) puts the menu at (110, 55).
				Point mp = ((Control) sender).PointToScreen(new Point(0, 0));
				popup.TrackPopup(new Point(mp.X + e.X, mp.Y + e.Y));
			}
		}

		private void BlogTree_TreeUpdated(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void BlogTree_BlogNameChanged(
			object sender,
			Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventArgs e)
		{
			// The title is changed only when the renamed blog is the one shown in the selected
			// browser; e.Value is cast to string.
			if ((SelectedBlogBrowser != null) && (SelectedBlogBrowser.Blog == e.Blog))
				BlogTitle.Text = (string) e.Value;
		}

		private void BlogTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// node is null when the click hits no node. Each node type below is tested in its own
			// if statement rather than an else-if chain.
			TreeNode node = BlogTree.GetNodeAt(e.X, e.Y);

			if (e.Button == MouseButtons.Right)
			{
				// On a blog node? then show blog menu
				if (BlogTree.IsBlogNode(node))
				{
					if (node != null)
						BlogTree.SelectedNode = node;
					// Blog nodes get the Blog menu after the clicked node becomes selected, so the
					// menu's commands act on it.
					Crownwood.Magic.Menus.PopupMenu popup = new Crownwood.Magic.Menus.PopupMenu();
					Crownwood.Magic.Menus.MenuCommand viewMenu = MenuCmdByName(new string[] {"Blog"});
					for (int i = 0; i < viewMenu.MenuCommands.Count; i++)
						popup.MenuCommands.Add(viewMenu.MenuCommands[i]);
					Point mp = ((Control) sender).PointToScreen(new Point(0, 0));
					popup.TrackPopup(new Point(mp.X + e.X, mp.Y + e.Y));
				}

				// On an articles or deleted articles node? then show blog menu
				if (BlogTree.IsArticlesNode(node) || BlogTree.IsDeletedArticlesNode(node))
				{
					// No need to change the selection
					Crownwood.Magic.Menus.PopupMenu popup = new Crownwood.Magic.Menus.PopupMenu();
					// Articles and deleted-articles nodes also get the Blog menu, but the
					// selection stays as it was.
					Crownwood.Magic.Menus.MenuCommand viewMenu = MenuCmdByName(new string[] {"Blog"});
					for (int i = 0; i < viewMenu.MenuCommands.Count; i++)
						popup.MenuCommands.Add(viewMenu.MenuCommands[i]);
					Point mp = ((Control) sender).PointToScreen(new Point(0, 0));
					popup.TrackPopup(new Point(mp.X + e.X, mp.Y + e.Y));
				}

				// On a plop or the plops folder node? then show plop menu
				if (BlogTree.IsPlopNode(node) || BlogTree.IsPlopsNode(node))
				{
					if (node != null)
						BlogTree.SelectedNode = node;
					Crownwood.Magic.Menus.PopupMenu popup = new Crownwood.Magic.Menus.PopupMenu();
					Crownwood.Magic.Menus.MenuCommand viewMenu = MenuCmdByName(new string[] {"Plop"});
					for (int i = 0; i < viewMenu.MenuCommands.Count; i++)
						popup.MenuCommands.Add(viewMenu.MenuCommands[i]);
					Point mp = ((Control) sender).PointToScreen(new Point(0, 0));
					popup.TrackPopup(new Point(mp.X + e.X, mp.Y + e.Y));
				}

				// On a scripts folder node or script node? then show script gallery menu
				if (BlogTree.IsScriptNode(node) || BlogTree.IsScriptsNode(node))
				{
					if (node != null)
						BlogTree.SelectedNode = node;
					Crownwood.Magic.Menus.PopupMenu popup = new Crownwood.Magic.Menus.PopupMenu();
					Crownwood.Magic.Menus.MenuCommand viewMenu =
						MenuCmdByName(new string[] {"Plop", "Scripts"});
					for (int i = 0; i < viewMenu.MenuCommands.Count; i++)
						popup.MenuCommands.Add(viewMenu.MenuCommands[i]);
					Point mp = ((Control) sender).PointToScreen(new Point(0, 0));
					popup.TrackPopup(new Point(mp.X + e.X, mp.Y + e.Y));
				}

				// On a template folder node or template node? then show template gallery menu
				if (BlogTree.IsTemplateNode(node) || BlogTree.IsTemplatesNode(node))
				{
					if (node != null)
						BlogTree.SelectedNode = node;
					Crownwood.Magic.Menus.PopupMenu popup = new Crownwood.Magic.Menus.PopupMenu();
					Crownwood.Magic.Menus.MenuCommand viewMenu =
						MenuCmdByName(new string[] {"Plop", "Templates"});
					for (int i = 0; i < viewMenu.MenuCommands.Count; i++)
						popup.MenuCommands.Add(viewMenu.MenuCommands[i]);
					Point mp = ((Control) sender).PointToScreen(new Point(0, 0));
					popup.TrackPopup(new Point(mp.X + e.X, mp.Y + e.Y));
				}
			}
			// Left click on a node?
			else if ((e.Button == MouseButtons.Left) && (node != null))
			{
				// For a plop node, the loop stops at the first tab whose control is exactly a
				// BlogBrowser (subclasses fail the type equality) for the node's blog. It selects
				// that tab, switches it to the Plop view and selects the plop. If no tab matches,
				// nothing happens.
				if (BlogTree.IsPlopNode(node))
				{
					// Seek; then select corresponding blog browser tab and set browser view to plop
					for (int i = 0; i < DocList.TabPages.Count; i++)
						if (typeof(BlogBrowser) == DocList.TabPages[i].Control.GetType())
						{
							BlogBrowser bb = (BlogBrowser) DocList.TabPages[i].Control;
							if (bb.Blog == BlogTree.BlogFromNode(node))
							{
								DocList.SelectedIndex = i;
								bb.CurrentView = BlogBrowser.BlogBrowserView.Plop;
								bb.SelectedPlop = BlogTree.PlopFromNode(node);
								break;
							}
						}
				}
				else if (BlogTree.IsArticlesNode(node) || BlogTree.IsDeletedArticlesNode(node))
				{
					// Runs the AfterSelect handler with a synthetic ByMouse event, so the
					// selection logic runs even when the node was already selected and the
					// TreeView raises no AfterSelect of its own.
					System.Windows.Forms.TreeViewEventArgs tvEvent = new
						System.Windows.Forms.TreeViewEventArgs(node,
						                                       System.Windows.Forms.TreeViewAction.ByMouse);
					BlogTree_AfterSelect(sender, tvEvent);
				}
			}
		}
		#endregion

		#region MainForm Utility functons
		/// <summary>
		/// Every tab whose control is exactly a BlogBrowser showing the article's owner blog gets
		/// its row reset, so several browsers of one blog are all refreshed.
		/// </summary>
		public void UpdateArticle(Article art)
		{
			for (int i = 0; i < DocList.TabPages.Count; i++)
				if (typeof(BlogBrowser) == DocList.TabPages[i].Control.GetType())
				{
					BlogBrowser bb = (BlogBrowser) DocList.TabPages[i].Control;
					if (bb.Blog == art.OwnerBlog)
					{
						try
						{
							// An exception from one browser is swallowed, so the loop still
							// reaches the remaining tabs.
							bb.ResetArticleListRow(art);
						}
						catch
						{
							// Silently catch error as this bug is non-critical
						}
					}
				}
		}
		#endregion
	}
	#endregion
}
