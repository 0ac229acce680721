/*
 * Routes the main form's blog tree and web tree events, and relays blog, plop and article events
 * to the status bar, the progress value and the log. Double-clicking or selecting a tree node
 * opens a blog, switches the visible blog browser's article filter, or opens a template or script
 * editor. Removing a blog may save it, closes every tab showing it, drops it from LoadedBlogs and
 * rebuilds the tree. Plop handlers forward to the Blog_ handlers with the plop's OwnerBlog as
 * sender, so those handlers can cast sender to Blog. Most status handlers share CurrentStatus: a
 * Started handler sets it, and its Progress and Complete handlers act only while it still holds
 * that value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.Controls;

namespace Galvirel.Applications.PowerBlog.PersonalClient2 {
	public partial class MainForm : System.Windows.Forms.Form {

		/// <summary>
		/// Each node kind is tested by a separate if rather than else-if, so a node that matched
		/// several predicates would run every matching action. Plop nodes and plop-templates nodes
		/// open their UI only when double-clicked while collapsed, whereas a scripts node is
		/// expanded and its editor shown on every double-click.
		/// </summary>
		private void BlogTree_DoubleClick(object sender, System.EventArgs e) {
			TreeNode n = BlogTree.SelectedNode;
			if (BlogTree.IsBlogNode(n))
				this.OpenBlog(BlogTree.BlogFromNode(BlogTree.SelectedNode));
			if (BlogTree.IsPlopNode(n) && !n.IsExpanded) {
				n.Expand();
				Plop p = BlogTree.PlopFromNode(n);
				ShowPlopConfigUI(p);
			}
			if (BlogTree.IsPlopTemplatesNode(n) && !n.IsExpanded) {
				n.Expand();
				ShowTemplateEditor(n);
			}
			if (BlogTree.IsTemplateNode(n))
				ShowTemplateEditor(n);
			if (BlogTree.IsScriptsNode(n)) {
				n.Expand();
				ShowScriptEditor(n);
			}
			if (BlogTree.IsPlopScriptNode(n))
				ShowScriptEditor(n);
		}

		private void mnuRemoveBlog_Click(object sender, System.EventArgs e) {
			try {
				// The selected node's Tag, minus its last six characters, is the key into
				// LoadedBlogs. The catch swallows every failure: no selection, a null Tag, a tag
				// shorter than six characters (Substring throws), or a failed lookup.
				string selectedurl = this.BlogTree.SelectedNode.Tag.ToString();
				selectedurl = selectedurl.Substring(0, selectedurl.Length-6);
				Blog b = this.LoadedBlogs[selectedurl];
				this.QueryRemoveBlog(b);
			} catch {
				//no blog selected
				//Ignore
			}
		}

		/// <summary>
		/// Method to Query user if they want to remove the blog.
		/// This method will also handle all events from the QueryRemoveBlog.
		/// Designed for dealing with Tree Nodes (removed blogs).
		/// </summary>
		/// <param name="blog">Blog to remove.</param>
		public void QueryRemoveBlog(Blog blog) {
			// Only Cancel stops here; OK goes on to the removal.
			DialogResult R = MessageBox.Show(this, "Remove this blog from your list?", "Remove blog?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			if (R != DialogResult.Cancel) {
				// For a dirty blog, AutoSaveBlogs saves without asking; otherwise Yes saves, No
				// removes without saving, and Cancel abandons the whole removal.
				if (blog.Dirty) {
					if (UserConfig.AutoSaveBlogs) {
						blog.Save();
					} else {
						DialogResult R2 = MessageBox.Show(this, "Save blog before removing it?", "Save blog?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
						if (R2 == DialogResult.Cancel)
							return;
						if (R2 == DialogResult.Yes)
							blog.Save();
					}
				}
				// When the page at i is closed and later pages move down by one, decrementing i
				// makes the loop examine the page that moved into slot i rather than skip it.
				for (int i = 0; i < DocList.TabPages.Count; i++) {
					// The exact type is compared, so a control deriving from BlogBrowser is not
					// matched.
					if (DocList.TabPages[i].Control.GetType() == typeof(Galvirel.Applications.PowerBlog.Controls.BlogBrowser)) {
						Galvirel.Applications.PowerBlog.Controls.BlogBrowser Bb = (Galvirel.Applications.PowerBlog.Controls.BlogBrowser)DocList.TabPages[i].Control;
						if (Bb.Blog == blog) {
							this.CloseDocListPage(i);
							i--;
						}
					}
				}
				// The blog leaves LoadedBlogs only after its tabs are closed, and the tree is then
				// rebuilt from the updated list.
				this.LoadedBlogs.Remove(blog);
				this.BlogTree.UpdateTree();
			}
		}

		#region Events

		private void BlogTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			//doing nothing, at the moment, here
		}

		/// <summary>
		/// Selecting an articles node or a deleted-articles node opens its blog and, when the
		/// selected browser shows that same blog, puts it in Article view with the matching filter.
		/// Filters are told apart by their Description text alone. When the browser shows another
		/// blog, the mismatch message is raised; in the articles branch a null browser raises it
		/// too, while in the deleted branch a null browser does not. Every exception, including any
		/// from UpdateView, is swallowed.
		/// </summary>
		private void BlogTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			try {
				bool blogMismatch = false;
				TreeNode n = BlogTree.SelectedNode;
				if (BlogTree.IsArticlesNode(n)) {
					OpenBlog(BlogTree.BlogFromNode(n));
					if (this.SelectedBlogBrowser != null) {
						if (this.SelectedBlogBrowser.Blog == BlogTree.BlogFromNode(n)) {
							ArticleFilter Af = this.SelectedBlogBrowser.Filter;
							// The filter is replaced only when its description differs, so an
							// existing "all non-deleted" filter is left in place.
							if (Af.Description != "all non-deleted") {
								Af = new ArticleFilter();
								Af.ShowDeleted = false;
								Af.ShowUndeleted = true;
								Af.Description = "all non-deleted";
								this.SelectedBlogBrowser.Filter = Af;
							}
							this.SelectedBlogBrowser.CurrentView = BlogBrowser.BlogBrowserView.Article;
						} else {
							blogMismatch = true;
						}
					} else {
						blogMismatch = true;
					}
				} else if (BlogTree.IsDeletedArticlesNode(n)) {
					OpenBlog(BlogTree.BlogFromNode(n));
					if (this.SelectedBlogBrowser != null) {
						if (this.SelectedBlogBrowser.Blog == BlogTree.BlogFromNode(n)) {
							ArticleFilter Af = this.SelectedBlogBrowser.Filter;
							// As above, the "all deleted" filter is only rebuilt when a different
							// one is in place.
							if (Af.Description != "all deleted") {
								Af = new ArticleFilter();
								Af.ShowDeleted = true;
								Af.ShowUndeleted = false;
								Af.Description = "all deleted";
								this.SelectedBlogBrowser.Filter = Af;
							}
							this.SelectedBlogBrowser.CurrentView = BlogBrowser.BlogBrowserView.Article;
						} else {
							blogMismatch = true;
						}
					}
				}
				// A mismatch from either branch is reported.
				if (blogMismatch)
					MessageBox.Show(this
						, "Error: Couldn't match up selected blog with visible blog. BlogTree_DoubleClick"
						, "Error! Report me!");
				// The view is refreshed after any selection, not only after article nodes.
				this.UpdateView();
			} catch {
			}
		}

		private void MainForm_Activated(object sender, System.EventArgs e) {
			RevertStatus(StatusType.EditingArticle);
		}

		private void BlogTree_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			// Blog nodes swap between the open and closed blog icons as they expand and collapse;
			// other nodes keep their image.
			if (BlogTree.IsBlogNode(e.Node)) e.Node.ImageIndex = ICON_BLOG_OPEN;
		}

		private void BlogTree_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			if (BlogTree.IsBlogNode(e.Node)) e.Node.ImageIndex = ICON_BLOG_CLOSED;
		}

		/// <summary>
		/// The editor is dropped from OpenedTemplateEditors under its owner plop's Id; any failure,
		/// such as a null OwnerPlop, is logged as Severe instead of thrown.
		/// </summary>
		private void TemplateEditor_Closed(object sender, System.EventArgs e) {
			try {
				this.OpenedTemplateEditors.Remove(((TemplateEditor)sender).OwnerPlop.Id);
			} catch (Exception ex) {
				Log(ex.Message + "\r\n" + ex.StackTrace, LogLevel.Severe);
			}
		}

		private void ScriptEditor_Closed(object sender, System.EventArgs e) {
			try {
				this.OpenedScriptEditors.Remove(((ScriptEditor)sender).OwnerPlop.Id);
			} catch (Exception ex) {
				Log(ex.Message + "\r\n" + ex.StackTrace, LogLevel.Severe);
			}
		}

		private void TemplateEditor_Saved(object sender, System.EventArgs e) {
			this.UpdateBlogTree();
		}

		private void ScriptEditor_Saved(object sender, EventArgs e) {
			this.UpdateBlogTree();
		}

		private void BlogTree_Enter(object sender, System.EventArgs e) {
			this.SelectedControl = BlogTree;
		}

		#region Web Tree

		/// <summary>
		/// A site node is a non-null node showing IMG_WEB that is not a folder.
		/// </summary>
		private bool IsWebSiteNode(TreeNode node) {
			if (node == null)
				return false;
			if (!IsWebSiteFolder(node) && node.ImageIndex == IMG_WEB)
				return true;
			return false;
		}

		private bool IsWebSiteFolder(TreeNode node) {
			if (node == null)
				return false;
			if (node.Tag == null)
				return false;
			string tag = node.Tag.ToString();
			// The tag must be longer than seven characters, so a tag of exactly "_FOLDER" does not
			// count as a folder; "news_FOLDER" does.
			if (tag.Length > 7 && tag.Substring(tag.Length - 7) == "_FOLDER")
				return true;
			return false;
		}

		private void WebTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
		}

		/// <summary>
		/// A node without a Tag yields its Text, and a site node yields its Tag. Otherwise the
		/// first direct child that is a site node yields its Tag, and failing that the result is
		/// "". Grandchildren are not searched, and node itself must not be null.
		/// </summary>
		public string WebTreeUrl(TreeNode node) {
			if (node.Tag == null)
				return node.Text;
			if (IsWebSiteNode(node))
				return node.Tag.ToString();
			for (int i = 0; i < node.Nodes.Count; i++) {
				if (IsWebSiteNode(node.Nodes[i]))
					return node.Nodes[i].Tag.ToString();
			}
			return "";
		}

		private void WebTree_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			// Image 64 becomes 65 on expand, and the collapse handler reverses it; nodes with
			// other images are untouched.
			if (e.Node.ImageIndex == 64) e.Node.ImageIndex = 65;
		}

		private void WebTree_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			if (e.Node.ImageIndex == 65) e.Node.ImageIndex = 64;
		}

		#endregion Web Tree

		/// <summary>
		/// A new collection is built on every read from the tabs whose control is exactly a
		/// BlogBrowser, in tab order.
		/// </summary>
		public BlogCollection OpenBlogs {
			get {
				BlogCollection B = new BlogCollection();
				for (int i = 0; i < DocList.TabPages.Count; i++) {
					if (DocList.TabPages[i].Control.GetType() == typeof(Galvirel.Applications.PowerBlog.Controls.BlogBrowser))
						B.Add(((Galvirel.Applications.PowerBlog.Controls.BlogBrowser)DocList.TabPages[i].Control).Blog);
				}
				return B;
			}
		}

		private void Rss_SynchronizeStarted(object sender, Plop.PlopEventArgs e) {
			string StatusText = "Synchronizing " + e.Plop.OwnerBlog.Name;
			Log(StatusText);
			// TempStatusText carries the same message that is logged.
			TempStatusText = StatusText;
		}

		private void Rss_SynchronizeProgress(object sender, StatusUpdateEventArgs e) {
		}

		private void Rss_SynchronizeStopped(object sender, Plop.PlopEventArgs e) {
			string StatusText = "Synchronization ended for " + e.Plop.OwnerBlog.Name;
			Log(StatusText);
			TempStatusText = StatusText;		
		}

		private void Plop_PublishBlogStarted(object sender, Plop.PublishEventArgs e) {
			// The owning blog is passed as sender, because Blog_PlopPublishStarted casts sender to
			// Blog.
			Blog_PlopPublishStarted(((Plop)sender).OwnerBlog, e);
		}

		private void Plop_LogEvent(object sender, Plop.PlopLogEventArgs e) {
			// Sender is passed unchanged; Blog_PlopLogEvent reads only e.
			Blog_PlopLogEvent(sender, e);
		}

		private void Plop_PublishBlogProgress(object sender, StatusUpdateEventArgs e) {
			Blog_PlopPublishBlogProgress(((Plop)sender).OwnerBlog, e);
		}

		private void Plop_CredentialsRequested(object sender, CredentialsRequestedEventArgs e) {
			ShowCredentialsDialog(e);
		}

		private void Plop_PublishBlogStopped(object sender, Plop.PublishResultsEventArgs e) {
			Blog_PlopPublishStopped(((Plop)sender).OwnerBlog, e);
		}

		private void Plop_RemovePostStarted(object sender, System.EventArgs e) {
			CurrentStatus = StatusType.RemovingArticle;
			StatusText = "Removing article";
			// Progress starts at 20 before the first progress event arrives.
			Progress = 20;
		}
		private void Plop_RemovePostProgress(object sender, StatusUpdateEventArgs e) {
			// Progress arriving after another operation has claimed CurrentStatus is ignored.
			if (CurrentStatus == StatusType.RemovingArticle) {
				Progress = e.Progress;
				StatusText = e.Status;
			}
		}
		private void Plop_RemovePostComplete(object sender, EventArgs e) {
			if (CurrentStatus == StatusType.RemovingArticle) {
				// Progress is cleared and the status reverted before the completion text is set,
				// so the text is not overwritten by the revert.
				Progress = 0;
				RevertStatus();
				StatusText = "Remove post completed";
			}
		}

		private void Plop_ImportStarted(object sender, DescribedEventArgs e) {
			Plop P = (Plop)sender;
			CurrentStatus = StatusType.PlopImporting;
			StatusText = "Importing from plop " + P.Name;
			Log("Plop \"" + P.Name + "\" (" + P.Id + "): " + e.Description
				, LogLevel.Normal, LogEventSeverity.Information);
		}
		private void Plop_ImportProgress(object sender, StatusUpdateEventArgs e) {
			if (CurrentStatus == StatusType.PlopImporting) {
				Progress = e.Progress;
				StatusText = e.Status;
			}
		}
		private void Plop_ImportStopped(object sender, DescribedEventArgs e) {
			Plop P = (Plop)sender;
			// Unlike the other stop handlers, this one does not first check CurrentStatus;
			// RevertStatus receives PlopImporting itself, and the log entry and sound always
			// follow.
			RevertStatus(StatusType.PlopImporting);
			Progress = 0;
			Log("Import completed for plop \"" + P.Name + "\" (" + P.Id + "). " + e.Description
				, LogLevel.Normal, LogEventSeverity.Information);
			StatusText = "Import complete.";
			App.PlayEventSound(App.SoundEvent.ImportComplete);
		}

		private void Plop_ExportStarted(object sender, EventArgs e) {
			Plop P = (Plop)sender;
			CurrentStatus = StatusType.PlopExporting;
			StatusText = "Exporting using plop " + P.Name;
		}
		private void Plop_ExportProgress(object sender, StatusUpdateEventArgs e) {
			if (CurrentStatus == StatusType.PlopExporting) {
				Progress = e.Progress;
				StatusText = e.Status;
			}
		}
		private void Plop_ExportComplete(object sender, EventArgs e) {
			if (CurrentStatus == StatusType.PlopExporting) {
				Progress = 0;
				RevertStatus();
				StatusText = "Export completed";
			}
		}

		private void Plop_ModifyAssetStarted(object sender, System.EventArgs e) {
			Plop p = (Plop)sender;
			CurrentStatus = StatusType.ModifyingPlopAsset;
			StatusText = "Modifying asset for " + p.Name;
		}
		private void Plop_ModifyAssetProgress(object sender, StatusUpdateEventArgs e) {
			if (CurrentStatus == StatusType.ModifyingPlopAsset) {
				Progress = e.Progress;
				StatusText = e.Status;
			}
		}

		private void Plop_ModifyAssetStopped(object sender, System.EventArgs e) {
			if (CurrentStatus == StatusType.ModifyingPlopAsset) {
				Progress = 0;
				RevertStatus();
				StatusText = "Completed";
			}
		}

		private void sbStatusBar_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent) {			
			// Only the progress panel is drawn here; other owner-drawn panels are left alone.
			if (sbdevent.Panel == StatusProgressBar) this.PaintStatusProgressBar(sbdevent);
		}

		private void Blog_PlopSynchronizeStarted(object sender, Plop.PlopEventArgs e) {
			Log("Synchronizing blog \"" + ((Blog)sender).Name + "\" with plop \"" + e.Plop.Name + "\"");
		}

		private void Blog_PlopSynchronizeProgress(object sender, StatusUpdateEventArgs e) {
			Plop P = null;
			// The last Plop in the context objects wins.
			for (int i = 0; i < e.ContextObjects.Length; i++) if (e.ContextObjects[i] is Plop) P = ((Plop)(e.ContextObjects.GetValue(i)));			
			// A positive Progress adds the percentage to the log line; zero or a negative value
			// omits it.
			if (e.Progress > 0) {
				if (P != null) {
					Log("Blog " + ((Blog)sender).Name + " synchronization with plop " + P.Name + " progress (" + e.Progress + "%): " + e.Status);
				} else {
					Log("Blog " + ((Blog)sender).Name + " synchronization with a plop progress (" + e.Progress + "%): " + e.Status);
				}
			} else {
				if (P != null) {
					Log("Blog " + ((Blog)sender).Name + " synchronization with plop " + P.Name + " progress: " + e.Status);
				} else {
					Log("Blog " + ((Blog)sender).Name + " synchronization with a plop progress: " + e.Status);
				}

			}
		}

		private void Blog_PlopSynchronizeStopped(object sender, Plop.PlopEventArgs e) {
			Log("Blog \"" + ((Blog)sender).Name + "\" synchronization with plop \"" + e.Plop.Name + "\" ended."
				, LogLevel.Aggressive, LogEventSeverity.Information);
		}
		
		private void Blog_OtherLogEvent(object sender, LogEventArgs e) {
			string M = e.Message;
			// Any Function other than "" is appended, so a message "Saved" with Function "Save" is
			// logged as "Saved: (Save) ".
			if (e.Function != "") M += ": (" + e.Function + ") ";
			Log(M, e.LogLevel, e.LogEventSeverity);			
		}

		private void Blog_PublishStarted(object sender, EventArgs e) {
			CurrentStatus = StatusType.PublishingBlog;
			Log("Publishing blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") ..."
				, LogLevel.Normal, LogEventSeverity.Information);
		}

		/// <summary>
		/// Indicates an article's published state changed without any progress.
		/// </summary>
		/// <param name="sender">Blog.</param>
		/// <param name="e">ArticleEventArgs</param>
		private void Blog_PlopArticlePublishedStateChanged(object sender, Article.ArticleEventArgs e) {
			UpdateArticle(e.Article);
		}

		private void Blog_PublishProgress(object sender, StatusUpdateEventArgs e) {
			//shouldn't be happening
		}

		private void Blog_ArticlePublishProgress(object sender, StatusUpdateEventArgs e) {
			// CurrentStatus is set on every progress event, so article progress reclaims the
			// status even if another operation had taken it.
			CurrentStatus = StatusType.PublishingBlog;
			Progress = e.Progress;
			TempStatusText = e.Status;
			Log("Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish progress: " + e.Progress + "% - " + e.Status
				, LogLevel.Aggressive, LogEventSeverity.Information);
		}

		private void Blog_PublishStopped(object sender, Plop.PublishResultsEventArgs e) {
			// The status is reverted only if publishing still owns it.
			if (CurrentStatus == StatusType.PublishingBlog) RevertStatus();
			bool publishSuccess = e.Result.PublishSuccess;
			bool postSuccess = e.Result.PostSuccess;
			// PublishSuccess gives the success sound; failing that, PostSuccess gives the
			// semi-success sound; otherwise the fail sound plays and any non-empty Details are
			// logged as an error.
			if (publishSuccess) {
				Log("Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish completed successfully."
					, LogLevel.Normal, LogEventSeverity.Information);
				App.PlayEventSound(App.SoundEvent.BlogPublishSuccess);
			} else if (postSuccess) {
				Log("Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish completed or was stopped."
					, LogLevel.Normal, LogEventSeverity.Information);
				App.PlayEventSound(App.SoundEvent.BlogPublishSemiSuccess);
			} else {
				Log("Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish completed or was stopped."
					, LogLevel.Normal, LogEventSeverity.Information);
				if (e.Result.Details != "" && e.Result.Details != null) {
					Log(e.Result.Details, LogLevel.Normal, LogEventSeverity.Error);
				}
				App.PlayEventSound(App.SoundEvent.BlogPublishFail);
			}
			TempStatusText = "Blog publish ended.";
			// The blog is auto-saved whatever the outcome.
			ExecAutoSaveBlog((Blog)sender);
		}

		private void Blog_PlopPublishStarted(object sender, Plop.PublishEventArgs e) {
			Log("Starting publish of blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") to plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + ")."
				, LogLevel.Normal, LogEventSeverity.Information);
		}

		private void Blog_PlopPublishBlogProgress(object sender, StatusUpdateEventArgs e) {
			Plop P = null;
			for (int i = 0; i < e.ContextObjects.Length; i++) {
				// IsSubclassOf is false for Plop itself, so only objects of types deriving from
				// Plop match, and the first one found is used. A null context entry throws on
				// GetType.
				if (e.ContextObjects.GetValue(i).GetType().IsSubclassOf(typeof(Plop))) {
					P = (Plop)e.ContextObjects.GetValue(i);
					break;
				}
			}

			// Empty statuses and the generic "Publishing blog" status are neither logged nor
			// shown; the progress value is still updated when positive.
			if (e.Status != "" && e.Status != "Publishing blog") {
				if (P != null) {
					Log("Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish progress in plop \"" + P.Name + "\" (" + P.Id + ") [" + e.Progress + "%]: " + e.Status
						, LogLevel.Aggressive, LogEventSeverity.Information);
				} else {
					Log("Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish progress in current plop (" + e.Progress + "%): " + e.Status
						, LogLevel.Aggressive, LogEventSeverity.Information);
				}
				TempStatusText = e.Status;
			}
			if (e.Progress > 0)
				Progress = e.Progress;
		}

		private void Blog_PlopPublishArticleProgress(object sender, StatusUpdateEventArgs e) {
			Article A = null;
			for (int i = 0; i < e.ContextObjects.Length; i++) {
				// Only objects whose exact type is Article match, so a subclass instance is
				// skipped and no article row is refreshed.
				if (e.ContextObjects.GetValue(i).GetType() == typeof(Article)) { 
					A = (Article)e.ContextObjects.GetValue(i);
					break;
				}
			}
			if (A != null) {
				Log("Article \"" + A.Title + "\" (" + A.Id + ") publish progress in current plop (" + e.Progress + "%): " + e.Status
					, LogLevel.Aggressive , LogEventSeverity.Information);
				this.UpdateArticle(A);
			}
			// The status text is set even when no article was found.
			TempStatusText = e.Status;
		}

		private void Blog_PlopLogEvent(object sender, Plop.PlopLogEventArgs e) {
			TempStatusText = e.Message;
			// The message appears on the status bar as well as in the log, with the plop's level
			// and severity passed through.
			Log("Plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + "): " + e.Message, e.LogLevel, e.LogEventSeverity);
		}

		private void Blog_PlopPublishStopped(object sender, Plop.PublishResultsEventArgs e) {
			Log("Publishing ended for blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") on plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + ")."
				, LogLevel.Normal, LogEventSeverity.Information);
			// Details are logged as an error only when neither null nor empty.
			if (e.Result.Details != "" && e.Result.Details != null) {
				Log("Plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + "): " + e.Result.Details, LogLevel.Normal, LogEventSeverity.Error);
			}
		}

		private void Blog_PlopCredentialsRequested(object sender, CredentialsRequestedEventArgs e) {
			ShowCredentialsDialog(e);
		}

		private void Article_PublishStarted(object sender, EventArgs e) {
			CurrentStatus = StatusType.PublishingArticle;
			Log("Publishing article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") ..."
				, LogLevel.Normal, LogEventSeverity.Information);
		}

		private void Article_PublishProgress(object sender, StatusUpdateEventArgs e) {
			// Like the blog handler, this claims PublishingArticle on every event, so progress
			// shows even when the Started event was missed.
			CurrentStatus = StatusType.PublishingArticle;
			Progress = e.Progress;
			TempStatusText = e.Status;
			Log("Article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") publish progress: " + e.Progress + "% - " + e.Status
				, LogLevel.Aggressive, LogEventSeverity.Information);
		}

		#endregion Events
	}
}
