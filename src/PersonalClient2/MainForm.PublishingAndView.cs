/*
 * Queues publishing work and handles the view commands of the main window. PublishBlog and
 * PostArticle use reflection to find the method to run on a plop, blog or article, wrap it in a
 * PublishQueueItem and store that item in QueueItems under a generated id before adding it to
 * App.PublishQueue. The Wire/Unwire pairs subscribe this form's handlers to a queue item's target
 * and keep each delegate in QueueEventHandlers under the key "<item id>_<event name>", and
 * unwiring looks up those same keys. The remaining methods show modal dialogs that copy edited
 * values back onto a blog or plop, flip view options while keeping menu check marks and
 * App.UserViewSettings in step, and move the article selection.
 */
namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using System.Reflection;
	using System.Security.Principal;
	using System.Security.Policy;
	using System.Windows.Forms.Design;

	using Crownwood.Magic.Controls;
	using Crownwood.Magic.Common;
	using Crownwood.Magic.Menus;

	using Galvirel.Applications.PowerBlog.BlogObjects;
	using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
	using Galvirel.Applications.PowerBlog.Controls;
	using Microsoft.VisualBasic;

	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Plop Publishing events

		/// <summary>
		/// Subscribes the five plop publishing events for one queue item, storing each delegate
		/// under the item id plus the event name so UnwirePlopPublishBlog can find the same
		/// instance later. The target must be a Plop, or the cast throws InvalidCastException.
		/// </summary>
		private void WirePlopPublishBlog(PublishQueueItem qitem)
		{
			// Prefix for every QueueEventHandlers key of this item, so handlers of items queued at
			// the same time cannot overwrite each other.
			string qitemId = qitem.Id.ToString();
			Plop plop = (Plop) qitem.Target;

			// setup event handlers

			Plop.PublishEventHandler plop_PublishBlogStarted = new Plop.PublishEventHandler(Plop_PublishBlogStarted);
			plop.PublishBlogStarted += plop_PublishBlogStarted;
			// The stored delegate is the instance UnwirePlopPublishBlog later detaches, so the key
			// used here must match the one it reads.
			this.QueueEventHandlers.Add(qitemId + "_PublishBlogStarted", plop_PublishBlogStarted);

			StatusUpdateEventHandler plop_PublishBlogProgress = new StatusUpdateEventHandler(Plop_PublishBlogProgress);
			plop.PublishBlogProgress += plop_PublishBlogProgress;
			this.QueueEventHandlers.Add(qitemId + "_PublishBlogProgress", plop_PublishBlogProgress);

			Plop.PlopLogEventHandler plop_LogEvent = new Plop.PlopLogEventHandler(Plop_LogEvent);
			plop.LogEvent += plop_LogEvent;
			this.QueueEventHandlers.Add(qitemId + "_LogEvent", plop_LogEvent);

			Plop.PublishResultsEventHandler plop_PublishBlogStopped = new Plop.PublishResultsEventHandler(Plop_PublishBlogStopped);
			plop.PublishBlogStopped += plop_PublishBlogStopped;
			this.QueueEventHandlers.Add(qitemId + "_PublishBlogStopped", plop_PublishBlogStopped);

			CredentialsRequestedEventHandler plop_CredentialsRequested = new CredentialsRequestedEventHandler(Plop_CredentialsRequested);
			plop.CredentialsRequested += plop_CredentialsRequested;
			this.QueueEventHandlers.Add(qitemId + "_CredentialsRequested", plop_CredentialsRequested);
		} // method WirePlopPublishBlog

		/// <summary>
		/// Reverses WirePlopPublishBlog for the same item by reading back the delegates stored
		/// under the same five keys. It detaches each one and removes its entry so
		/// QueueEventHandlers does not keep the handlers or the form alive for finished items.
		/// </summary>
		private void UnwirePlopPublishBlog(PublishQueueItem qitem)
		{
			string qitemId = qitem.Id.ToString();
			Plop plop = (Plop) qitem.Target;

			// The cast must name the same delegate type used when wiring, or it throws
			// InvalidCastException.
			plop.PublishBlogStarted -= (Plop.PublishEventHandler) this.QueueEventHandlers[qitemId + "_PublishBlogStarted"];
			this.QueueEventHandlers.Remove(qitemId + "_PublishBlogStarted");

			plop.PublishBlogProgress -= (StatusUpdateEventHandler) this.QueueEventHandlers[qitemId + "_PublishBlogProgress"];
			this.QueueEventHandlers.Remove(qitemId + "_PublishBlogProgress");

			plop.LogEvent -= (Plop.PlopLogEventHandler) this.QueueEventHandlers[qitemId + "_LogEvent"];
			this.QueueEventHandlers.Remove(qitemId + "_LogEvent");

			plop.PublishBlogStopped -= (Plop.PublishResultsEventHandler) this.QueueEventHandlers[qitemId + "_PublishBlogStopped"];
			this.QueueEventHandlers.Remove(qitemId + "_PublishBlogStopped");

			plop.CredentialsRequested -= (CredentialsRequestedEventHandler) this.QueueEventHandlers[qitemId + "_CredentialsRequested"];
			this.QueueEventHandlers.Remove(qitemId + "_CredentialsRequested");
		} // method UnwirePlopPublishBlog

		#endregion

		#region Plop (Service Provider) Publishing

		/// <summary>
		/// Adds a plop publish to the queue using the specified mode.
		/// </summary>
		/// <param name="plop"></param>
		/// <param name="publishMode"></param>
		public void PublishBlog(Plop plop, Plop.PublishMode publishMode)
		{
			// The new id is used both as this item's id and as its key in QueueItems. The Wire
			// methods later rebuild their key prefix from qitem.Id.
			string qitemId = Galvirel.Applications.PowerBlog.BlogObjects.Util.CreateId("QUEUEITEM", 25);

			// Picks the PublishBlog overload that takes a single PublishMode. Type.GetMethod
			// returns null when no public method matches, so renaming or re-signing that overload
			// breaks the lookup without a compile error.
			System.Reflection.MethodInfo target = typeof(Plop).GetMethod("PublishBlog", new Type[] { typeof(Plop.PublishMode) });
			// The item is built from the method, the plop as its target and publishMode as its
			// argument. Wire/UnwirePlopPublishBlog later cast Target back to Plop.
			PublishQueueItem qitem = new PublishQueueItem(target, true, plop, QueueItemClass.PlopPublish, QueueItemAction.PublishPlop, qitemId, publishMode);
			qitem.Text = "Publish Plop: " + plop.Name + " [" + plop.Id + "]";
			// The item is registered in this form's lookup before the shared queue sees it.
			this.QueueItems.Add(qitemId, qitem);
			App.PublishQueue.AddQueueItem(qitem);
		} // method PublishBlog

		#endregion

		#region Blog Publishing events

		/// <summary>
		/// Wires all the publish events of the blog to methods based on the PublishQueueItem specified. 
		/// </summary>
		/// <param name="qitem">The PublishQueueItem to lookup the blog publish events from.</param>
		public void WireBlogPublishBlog(PublishQueueItem qitem)
		{
			// Same key scheme as the plop wiring. Here the target must be a Blog, and nine events
			// are wired, including the plop-level events the blog exposes.
			string qitemId = qitem.Id.ToString();
			Blog blog = (Blog) qitem.Target;

			// setup event handlers

			EventHandler blog_PublishStarted = new EventHandler(Blog_PublishStarted);
			blog.PublishStarted += blog_PublishStarted;
			this.QueueEventHandlers.Add(qitemId + "_PublishStarted", blog_PublishStarted);

			// plop publish        
			Article.ArticleEventHandler blog_PlopArticlePublishedStateChanged = new Article.ArticleEventHandler(Blog_PlopArticlePublishedStateChanged);
			blog.PlopArticlePublishedStateChanged += blog_PlopArticlePublishedStateChanged;
			this.QueueEventHandlers.Add(qitemId + "_PlopArticlePublishedStateChanged", blog_PlopArticlePublishedStateChanged);

			StatusUpdateEventHandler blog_PublishProgress = new StatusUpdateEventHandler(Blog_PublishProgress);
			blog.PublishProgress += blog_PublishProgress;
			this.QueueEventHandlers.Add(qitemId + "_PublishProgress", blog_PublishProgress);

			Plop.PublishResultsEventHandler blog_PublishStopped = new Plop.PublishResultsEventHandler(Blog_PublishStopped);
			blog.PublishStopped += blog_PublishStopped;
			this.QueueEventHandlers.Add(qitemId + "_PublishStopped", blog_PublishStopped);

			Plop.PublishEventHandler blog_PlopPublishStarted = new Plop.PublishEventHandler(Blog_PlopPublishStarted);
			blog.PlopPublishStarted += blog_PlopPublishStarted;
			this.QueueEventHandlers.Add(qitemId + "_PlopPublishStarted", blog_PlopPublishStarted);

			StatusUpdateEventHandler blog_PlopPublishBlogProgress = new StatusUpdateEventHandler(Blog_PlopPublishBlogProgress);
			blog.PlopPublishBlogProgress += blog_PlopPublishBlogProgress;
			this.QueueEventHandlers.Add(qitemId + "_PlopPublishBlogProgress", blog_PlopPublishBlogProgress);

			StatusUpdateEventHandler blog_PlopPublishArticleProgress = new StatusUpdateEventHandler(Blog_PlopPublishArticleProgress);
			blog.PlopPublishArticleProgress += blog_PlopPublishArticleProgress;
			this.QueueEventHandlers.Add(qitemId + "_PlopPublishArticleProgress", blog_PlopPublishArticleProgress);

			Plop.PlopLogEventHandler blog_PlopLogEvent = new Plop.PlopLogEventHandler(Blog_PlopLogEvent);
			blog.PlopLogEvent += blog_PlopLogEvent;
			this.QueueEventHandlers.Add(qitemId + "_PlopLogEvent", blog_PlopLogEvent);
			
			Plop.PublishResultsEventHandler blog_PlopPublishStopped = new Plop.PublishResultsEventHandler(Blog_PlopPublishStopped);
			blog.PlopPublishStopped += blog_PlopPublishStopped;
			this.QueueEventHandlers.Add(qitemId + "_PlopPublishStopped", blog_PlopPublishStopped);

			CredentialsRequestedEventHandler blog_PlopCredentialsRequested = new CredentialsRequestedEventHandler(Blog_PlopCredentialsRequested);
			blog.PlopCredentialsRequested += blog_PlopCredentialsRequested;
			this.QueueEventHandlers.Add(qitemId + "_PlopCredentialsRequested", blog_PlopCredentialsRequested);
		} // method WireBlogPublishBlog

		/// <summary>
		/// Unwires all the publish events of the blog from methods based on the PublishQueueItem specified. 
		/// </summary>
		/// <param name="qitem">The PublishQueueItem to release the blog publish events from.</param>
		public void UnwireBlogPublishBlog(PublishQueueItem qitem)
		{
			// Detaches the nine delegates stored by WireBlogPublishBlog. It runs in a different
			// order from the wiring, but every key here matches one added there.
			string qitemId = qitem.Id.ToString();
			Blog blog = (Blog) qitem.Target;

			blog.PublishStarted -= (EventHandler) this.QueueEventHandlers[qitemId+"_PublishStarted"];
			this.QueueEventHandlers.Remove(qitemId+"_PublishStarted");

			blog.PublishProgress -= (StatusUpdateEventHandler) this.QueueEventHandlers[qitemId+"_PublishProgress"];
			this.QueueEventHandlers.Remove(qitemId+"_PublishProgress");

			blog.PublishStopped -= (Plop.PublishResultsEventHandler) this.QueueEventHandlers[qitemId+"_PublishStopped"];
			this.QueueEventHandlers.Remove(qitemId+"_PublishStopped");

			// plop publish
			blog.PlopPublishStarted -= (Plop.PublishEventHandler) this.QueueEventHandlers[qitemId+"_PlopPublishStarted"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopPublishStarted");

			blog.PlopArticlePublishedStateChanged -= (Article.ArticleEventHandler) this.QueueEventHandlers[qitemId+"_PlopArticlePublishedStateChanged"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopArticlePublishedStateChanged");

			blog.PlopPublishBlogProgress -= (StatusUpdateEventHandler) this.QueueEventHandlers[qitemId+"_PlopPublishBlogProgress"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopPublishBlogProgress");

			blog.PlopPublishArticleProgress -= (StatusUpdateEventHandler) this.QueueEventHandlers[qitemId+"_PlopPublishArticleProgress"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopPublishArticleProgress");

			blog.PlopLogEvent -= (Plop.PlopLogEventHandler) this.QueueEventHandlers[qitemId+"_PlopLogEvent"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopLogEvent");

			blog.PlopPublishStopped -= (Plop.PublishResultsEventHandler) this.QueueEventHandlers[qitemId+"_PlopPublishStopped"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopPublishStopped");

			blog.PlopCredentialsRequested -= (CredentialsRequestedEventHandler) this.QueueEventHandlers[qitemId+"_PlopCredentialsRequested"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopCredentialsRequested");
		} // method UnwireBlogPublishBlog

		#endregion

		#region Publishing (Blog)

		/// <summary>
		/// Adds a blog publish to the queue using the specified mode.
		/// </summary>
		/// <param name="blog"></param>
		/// <param name="mode"></param>
		public void PublishBlog(Blog blog, Plop.PublishMode mode)
		{
			// Builds the queue item the same way as the plop overload, but points it at
			// Blog.Publish(PublishMode) with the blog as target. Wire/UnwireBlogPublishBlog then
			// cast Target to Blog.
			string qitemId = Galvirel.Applications.PowerBlog.BlogObjects.Util.CreateId("QUEUEITEM", 25);

			// Resolved by name and parameter type, so this returns null if
			// Blog.Publish(PublishMode) is renamed or its signature changes.
			System.Reflection.MethodInfo target = typeof(Blog).GetMethod("Publish", new Type[] { typeof(Plop.PublishMode) });
			PublishQueueItem qitem = new PublishQueueItem(target, true, blog, QueueItemClass.BlogPublish, QueueItemAction.PublishPlop, qitemId, mode);
			qitem.Text = "Publish Blog: " + blog.Name + " [" + blog.Id + "]";
			this.QueueItems.Add(qitemId, qitem);
			App.PublishQueue.AddQueueItem(qitem);
		} // method PublishBlog

		#endregion

		#region Article Publishing events
		
		/// <summary>
		/// Wires all the publish events of the article to methods based on the PublishQueueItem specified. 
		/// </summary>
		/// <param name="qitem">The PublishQueueItem to lookup the article publish events from.</param>
		private void WireArticlePostArticle(PublishQueueItem qitem)
		{
			// The target must be an Article. Nine events are wired, one more than a blog has for
			// this stage: PublishedStateChanged, which carries the article's own published-state
			// change.
			string qitemId = qitem.Id.ToString();
			Article article = (Article) qitem.Target;
			
			// setup event handlers
			
			EventHandler article_PublishStarted = new EventHandler(Article_PublishStarted);
			article.PublishStarted += article_PublishStarted;
			this.QueueEventHandlers.Add(qitemId + "_PublishStarted", article_PublishStarted);

			StatusUpdateEventHandler article_PublishProgress = new StatusUpdateEventHandler(Article_PublishProgress);
			article.PublishProgress += article_PublishProgress;
			this.QueueEventHandlers.Add(qitemId + "_PublishProgress", article_PublishProgress);
				
			Plop.PublishResultsEventHandler article_PublishStopped = new Plop.PublishResultsEventHandler(Article_PublishStopped);
			article.PublishStopped += article_PublishStopped;
			this.QueueEventHandlers.Add(qitemId + "_PublishStopped", article_PublishStopped);
			
			Plop.PublishEventHandler article_PlopPublishStarted = new Plop.PublishEventHandler(Article_PlopPublishStarted);
			article.PlopPublishStarted += article_PlopPublishStarted;
			this.QueueEventHandlers.Add(qitemId + "_PlopPublishStarted", article_PlopPublishStarted);
				
			StatusUpdateEventHandler article_PlopPublishProgress = new StatusUpdateEventHandler(Article_PlopPublishProgress);
			article.PlopPublishProgress += article_PlopPublishProgress;
			this.QueueEventHandlers.Add(qitemId + "_PlopPublishProgress", article_PlopPublishProgress);
				
			Plop.PlopLogEventHandler article_PlopLogEvent = new Plop.PlopLogEventHandler(Article_PlopLogEvent);
			article.PlopLogEvent += article_PlopLogEvent;
			this.QueueEventHandlers.Add(qitemId + "_PlopLogEvent", article_PlopLogEvent);
				
			Plop.PublishResultsEventHandler article_PlopPublishStopped = new Plop.PublishResultsEventHandler(Article_PlopPublishStopped);
			article.PlopPublishStopped += article_PlopPublishStopped;
			this.QueueEventHandlers.Add(qitemId + "_PlopPublishStopped", article_PlopPublishStopped);
				
			CredentialsRequestedEventHandler article_PlopCredentialsRequested = new CredentialsRequestedEventHandler(Article_PlopCredentialsRequested);
			article.PlopCredentialsRequested += article_PlopCredentialsRequested;
			this.QueueEventHandlers.Add(qitemId + "_PlopCredentialsRequested", article_PlopCredentialsRequested);
				
			EventHandler article_PublishedStateChanged = new EventHandler(Article_PublishedStateChanged);
			article.PublishedStateChanged += article_PublishedStateChanged;
			this.QueueEventHandlers.Add(qitemId + "_PublishedStateChanged", article_PublishedStateChanged);
		} // method WireArticlePostArticle
		
		/// <summary>
		/// Unwires all the publish events of the article from methods based on the PublishQueueItem specified. 
		/// </summary>
		/// <param name="qitem">The PublishQueueItem to release the article publish events from.</param>
		private void UnwireArticlePostArticle(PublishQueueItem qitem)
		{
			// Detaches and removes the nine delegates stored by WireArticlePostArticle, using the
			// same keys.
			string qitemId = qitem.Id.ToString();
			Article article = (Article) qitem.Target;
			
			article.PublishStarted -= (EventHandler) this.QueueEventHandlers[qitemId+"_PublishStarted"];
			this.QueueEventHandlers.Remove(qitemId+"_PublishStarted");

			article.PublishProgress -= (StatusUpdateEventHandler) this.QueueEventHandlers[qitemId+"_PublishProgress"];
			this.QueueEventHandlers.Remove(qitemId+"_PublishProgress");
			
			article.PublishStopped -= (Plop.PublishResultsEventHandler) this.QueueEventHandlers[qitemId+"_PublishStopped"];
			this.QueueEventHandlers.Remove(qitemId+"_PublishStopped");
			
			article.PlopPublishStarted -= (Plop.PublishEventHandler) this.QueueEventHandlers[qitemId+"_PlopPublishStarted"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopPublishStarted");
			
			article.PlopPublishProgress -= (StatusUpdateEventHandler) this.QueueEventHandlers[qitemId+"_PlopPublishProgress"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopPublishProgress");
			
			article.PlopLogEvent -= (Plop.PlopLogEventHandler) this.QueueEventHandlers[qitemId+"_PlopLogEvent"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopLogEvent");

			article.PlopPublishStopped -= (Plop.PublishResultsEventHandler) this.QueueEventHandlers[qitemId+"_PlopPublishStopped"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopPublishStopped");
			
			article.PlopCredentialsRequested -= (CredentialsRequestedEventHandler) this.QueueEventHandlers[qitemId+"_PlopCredentialsRequested"];
			this.QueueEventHandlers.Remove(qitemId+"_PlopCredentialsRequested");

			article.PublishedStateChanged -= (EventHandler) this.QueueEventHandlers[qitemId+"_PublishedStateChanged"];
			this.QueueEventHandlers.Remove(qitemId+"_PublishedStateChanged");
		} // method UnwireArticlePostArticle

		#endregion

		#region Publishing (Article)

		/// <summary>
		/// Adds an article post to the queue using the specified publish flag.
		/// </summary>
		public void PostArticle(Article article, bool publish)
		{
			// The cancel flag sits on the owning blog, not the article, and is cleared before
			// queueing, so a cancel set earlier on that blog does not carry over into this post.
			// An article without an owner blog throws NullReferenceException here.
			article.OwnerBlog.CancelPublish = false;
			
			string qitemId = Galvirel.Applications.PowerBlog.BlogObjects.Util.CreateId("QUEUEITEM", 25);

			// Resolves Article.Post(bool). The publish flag passed to the item below is that
			// method's argument.
			System.Reflection.MethodInfo target = typeof(Article).GetMethod("Post", new Type[] { typeof(bool) });
			PublishQueueItem qitem = new PublishQueueItem(target, true, article, QueueItemClass.ArticlePost, QueueItemAction.PublishArticle, qitemId, publish);
			qitem.Text = "Publish Article: " + article.Title + " [" + article.Id + "]";
			this.QueueItems.Add(qitemId, qitem);
			App.PublishQueue.AddQueueItem(qitem);
		} // method PostArticle

		/// <summary>
		/// Pushes the editor's changes into the article before anything else. With AutoSaveBlogs
		/// on, editor.Save() is used; otherwise UpdateToArticle() only copies the edits onto the
		/// article object. The editor is then closed and the article queued, so the queued post
		/// sees the latest content even though the editor is gone.
		/// </summary>
		public void PostAndCloseEditor(ArticleEditor editor, Galvirel.Applications.PowerBlog.BlogObjects.Article article, bool publish)
		{
			if (Galvirel.Applications.PowerBlog.PersonalClient2.UserConfig.AutoSaveBlogs)
				editor.Save();
			else
				editor.UpdateToArticle();
			CloseArticleEditor(editor);
			PostArticle(article, publish);
		} // method PostAndCloseEditor
		
		#endregion

		#region Blog Config / dialogs

		/// <summary>
		/// Displays the Blog Configuration dialog.
		/// </summary>
		/// <param name="blog"></param>
		/// <returns></returns>
		public bool ShowBlogConfigurationDialog(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog)
		{
			// Returns false only when the dialog ends with DialogResult.Cancel. Any other result,
			// such as OK or None, counts as accepted.
			BlogConfig formBlogConfig = new BlogConfig();
			formBlogConfig.Blog = blog;
			if (formBlogConfig.ShowDialog(this) == DialogResult.Cancel)
				return false;
			return true;
		} // method ShowBlogConfigurationDialog

		/// <summary>
		/// Displays the blog description dialog, which lets the user edit blog information
		/// such as name, description, author information, etc.
		/// </summary>
		/// <param name="blog"></param>
		/// <returns></returns>
		public bool ShowBlogDescriptionDialog(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog)
		{
			// Fills a shared DescriptionDialog with the blog's current values. The title text is
			// the only thing that tells it apart from the plop version below.
			DescriptionDialog descDialog = new DescriptionDialog();
			descDialog.Text = "Blog Description";
			descDialog.Value_Name = blog.Name;
			descDialog.Value_Description = blog.Description;
			descDialog.BrowseUrl = blog.Url;
			descDialog.Author = blog.Author;
			descDialog.AuthorEmail = blog.AuthorEmail;
			descDialog.AuthorNickname = blog.AuthorNickname;
			descDialog.AuthorUrl = blog.AuthorUrl;

			// The edit is rejected if either the dialog result is Cancel or the dialog's own
			// Cancel property is set. Because of the short-circuit, Cancel is read only when the
			// result is something else.
			if (descDialog.ShowDialog(this) == DialogResult.Cancel || descDialog.Cancel)
				return false; 
			else
			{
				// Each property is assigned only when its value differs, so unchanged fields never
				// go through their setters. For example, if only the name is edited, blog.Name is
				// the only property written.
				if (blog.Url != descDialog.BrowseUrl)
					blog.Url = descDialog.BrowseUrl;

				if (blog.Name != descDialog.Value_Name)
					blog.Name = descDialog.Value_Name;

				if (blog.Description != descDialog.Value_Description)
					blog.Description = descDialog.Value_Description;

				if (blog.Author != descDialog.Author)
					blog.Author = descDialog.Author;
		
				if (blog.AuthorEmail != descDialog.AuthorEmail)
					blog.AuthorEmail = descDialog.AuthorEmail;

				if (blog.AuthorNickname != descDialog.AuthorNickname)
					blog.AuthorNickname = descDialog.AuthorNickname;

				if (blog.AuthorUrl != descDialog.AuthorUrl)
					blog.AuthorUrl = descDialog.AuthorUrl;
				
				return true;
			} // else
		} // method ShowBlogDescriptionDialog

		/// <summary>
		/// Displays the plop description dialog, which lets the user edit plop information
		/// such as name, description, author information, etc.
		/// </summary>
		/// <param name="plop"></param>
		/// <returns></returns>
		public bool ShowPlopDescriptionDialog(Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop plop)
		{
			// Mirrors ShowBlogDescriptionDialog for a plop, with the same two cancel checks and
			// change-only assignments.
			DescriptionDialog descDialog = new DescriptionDialog();
			descDialog.Text = "Plop Description";
			descDialog.Value_Name = plop.Name;
			descDialog.Value_Description = plop.Description;
			descDialog.BrowseUrl = plop.Url;
			descDialog.Author = plop.Author;
			descDialog.AuthorEmail = plop.AuthorEmail;
			descDialog.AuthorNickname = plop.AuthorNickname;
			descDialog.AuthorUrl = plop.AuthorUrl;

			if (descDialog.ShowDialog(this) == DialogResult.Cancel || descDialog.Cancel)
				return false; 
			else
			{
				if (plop.Name != descDialog.Value_Name)
					plop.Name = descDialog.Value_Name;

				if (plop.Description != descDialog.Value_Description)
					plop.Description = descDialog.Value_Description;

				if (plop.Url != descDialog.BrowseUrl)
					plop.Url = descDialog.BrowseUrl;
				
				if (plop.Author != descDialog.Author)
					plop.Author = descDialog.Author;
		
				if (plop.AuthorEmail != descDialog.AuthorEmail)
					plop.AuthorEmail = descDialog.AuthorEmail;

				if (plop.AuthorNickname != descDialog.AuthorNickname)
					plop.AuthorNickname = descDialog.AuthorNickname;

				if (plop.AuthorUrl != descDialog.AuthorUrl)
					plop.AuthorUrl = descDialog.AuthorUrl;

				return true;
			} // else
		} // method ShowPlopDescriptionDialog
		
		/// <summary>
		/// Any exception thrown while creating or showing the bug report dialog is reported as
		/// false, the same as a dialog that closes without OK.
		/// </summary>
		public bool ShowBugReport()
		{
			try
			{
				BugReport bugReport = new BugReport();
				return (bugReport.ShowDialog(this) == DialogResult.OK);
			}
			catch
			{
				return false;
			}
		} // method ShowBugReport

		#endregion

		#region Blog commands

		/// <summary>
		/// Returns the blog's own Save result unchanged.
		/// </summary>
		public bool SaveBlog(Galvirel.Applications.PowerBlog.BlogObjects.Blog blog)
		{
			return blog.Save();
		} // method SaveBlog

		#endregion

		#region Window / toolbar commands

		/// <summary>
		/// bMenuToggle is true only while this toggle runs and is set back to false at the end, so
		/// code reading it can tell this menu-driven change apart from others.
		/// </summary>
		public void ToggleLogView()
		{
			this.bMenuToggle = true;
			
			MenuCommand logMenuCmd = MenuCmdByName("View", "Log", "Show Log"); 
			// The menu check mark is the source of truth: the saved setting and the tab's presence
			// both follow it after the flip.
			logMenuCmd.Checked = !logMenuCmd.Checked;
			App.UserViewSettings.DisplayLog = logMenuCmd.Checked;
			if (logMenuCmd.Checked)
			{
				// Showing the log adds LogTab back to OutputTabs and then rechecks whether the
				// output area should be visible. Hiding it goes through CloseOutputTab instead.
				this.OutputTabs.TabPages.Add(this.LogTab);
				CheckOutputTabsVisibility();
			}
			else
			{
				CloseOutputTab(this.LogTab);
			}
			
			this.bMenuToggle = false;
		} // method ToggleLogView
		
		
		/// <summary>
		/// Flips the Highlight Hover menu check, saves it, and pushes the new value to every open
		/// blog browser tab.
		/// </summary>
		public void ToggleHoverRows()
		{
			MenuCommand mcmd = MainMenu.MenuCommands["&View"].MenuCommands["&Highlight Hover"];
			mcmd.Checked = !mcmd.Checked;
			App.UserViewSettings.ArticleListHoverRows = mcmd.Checked;

			for (int i=0; i < this.DocList.TabPages.Count;i++)
			{
				// Compares exact runtime types, so a control of a type derived from BlogBrowser is
				// skipped.
				if (this.DocList.TabPages[i].Control.GetType() == typeof(Controls.BlogBrowser))
				{
					((Controls.BlogBrowser) this.DocList.TabPages[i].Control).HoverRows = mcmd.Checked;
				}
			}
		} // method ToggleHoverRows
		
		/// <summary>
		/// Same pattern as ToggleHoverRows, but it sets ShowPreviewPane on each BlogBrowser tab.
		/// </summary>
		public void TogglePreviewPane()
		{
			MenuCommand mcmd = MainMenu.MenuCommands["&View"].MenuCommands["&Preview Pane"];
			mcmd.Checked = !mcmd.Checked;
			App.UserViewSettings.DisplayPreviewPane = mcmd.Checked;

			for (int i=0; i < this.DocList.TabPages.Count;i++)
			{
				if (this.DocList.TabPages[i].Control.GetType() == typeof(Controls.BlogBrowser))
				{
					((Controls.BlogBrowser) this.DocList.TabPages[i].Control).ShowPreviewPane = mcmd.Checked;
				}
			}
		} // method TogglePreviewPane
		
		/// <summary>
		/// Unlike the other toggles, this sets no property on the browsers. It saves the setting
		/// and resets each BlogBrowser's article list.
		/// </summary>
		public void ToggleAutoPreview()
		{
			MenuCommand mcmd = MainMenu.MenuCommands["&View"].MenuCommands["&AutoPreview"];
			mcmd.Checked = !mcmd.Checked;
			App.UserViewSettings.AutoPreview = mcmd.Checked;

			for (int i=0; i < this.DocList.TabPages.Count;i++)
			{
				if (this.DocList.TabPages[i].Control.GetType() == typeof(Controls.BlogBrowser))
				{
					((Controls.BlogBrowser) this.DocList.TabPages[i].Control).ResetArticleList();
				}
			}
		} // method ToggleAutoPreview
		
		public void ToggleTitlePanelVisibility()
		{
			// The new state comes from the panel's actual visibility, and the menu check is then
			// set from that value rather than flipped on its own. This keeps the two in step even
			// if they had drifted apart.
			bool vis = (!this.BlogTitleArea.Visible);
            
			this.BlogTitleArea.Visible = vis;
			MenuCommand vismcmd = MainMenu.MenuCommands["&View"].MenuCommands["&Title Panel"];
			vismcmd.Checked = vis;
			App.UserViewSettings.DisplayTitlePanel = vismcmd.Checked;
		} // method ToggleTitlePanelVisibility
		
		/// <summary>
		/// The Small and Large menu items are always checked opposite to each other. The toolbar
		/// switches between Images32 and Images16, and the choice is saved as an IconSize.
		/// </summary>
		public void SetMainToolbarIconSize(bool large)
		{
			MenuCommand mcmdsmall = MainMenu.MenuCommands["&View"].MenuCommands["T&oolbar"].MenuCommands["Icon &Size"].MenuCommands["Small"];
			MenuCommand mcmdlarge = MainMenu.MenuCommands["&View"].MenuCommands["T&oolbar"].MenuCommands["Icon &Size"].MenuCommands["Large"];
			mcmdlarge.Checked = large;
			mcmdsmall.Checked = !large;

			if (large)
			{
				this.MainToolbar.ImageList = this.Images32;
				App.UserViewSettings.MainToolbarIconSize = IconSize.Large;
			}
			else
			{
				this.MainToolbar.ImageList = this.Images16;
				App.UserViewSettings.MainToolbarIconSize = IconSize.Small;
			}

			// Runs after the image list changes so the toolbar is resized for the new icon size.
			SizeMainToolbar();
		} // method SetMainToolbarIconSize
		
		public void ToggleStatusBarVisibility()
		{
			// As with the title panel, the menu check below is taken from the bar's resulting
			// visibility, not flipped separately.
			this.sbStatusBar.Visible = !this.sbStatusBar.Visible;

			if (this.sbStatusBar.Visible)
				this.sbStatusBar.SendToBack();
			
			MenuCommand vismcmd = MainMenu.MenuCommands["&View"].MenuCommands["&Status Bar"];
			vismcmd.Checked = this.sbStatusBar.Visible;
			App.UserViewSettings.DisplayStatusBar = vismcmd.Checked;
		} // method ToggleStatusBarVisibility
		
		public void ToggleToolbarCaptions()
		{
			// Captions are copied from each button's ToolTipText when turned on and set to an
			// empty string when turned off. The toolbar is then resized because button widths
			// change with the text.
			MenuCommand vismcmd = MainMenu.MenuCommands["&View"].MenuCommands["T&oolbar"].MenuCommands["Show &Captions"];
			vismcmd.Checked = !vismcmd.Checked;
			for (int i=0; i < this.MainToolbar.Buttons.Count;i++)
			{
				if (vismcmd.Checked)
					this.MainToolbar.Buttons[i].Text = this.MainToolbar.Buttons[i].ToolTipText;
				else
					this.MainToolbar.Buttons[i].Text = "";
			}
			SizeMainToolbar();
			App.UserViewSettings.DisplayMainToolbarCaptions = vismcmd.Checked;
		} // method ToggleToolbarCaptions
		
		public void ToggleShowToolbar()
		{
			// The toolbar's visibility drives the menu check and the saved setting, and the
			// toolbar is resized after each change.
			this.MainToolbar.Visible = !this.MainToolbar.Visible;
			
			MenuCommand vismcmd = MainMenu.MenuCommands["&View"].MenuCommands["T&oolbar"].MenuCommands["Show &Toolbar"];
			vismcmd.Checked = this.MainToolbar.Visible;
			SizeMainToolbar();
			App.UserViewSettings.DisplayMainToolbar = vismcmd.Checked;
		} // method ToggleShowToolbar
	
		#endregion
		
		#region File / Blog management commands

		/// <summary>
		/// Opens the selected blog only when a blog is selected but no blog browser is, and returns
		/// what OpenBlog returns. In every other case it returns null without showing anything.
		/// </summary>
		public Galvirel.Applications.PowerBlog.BlogObjects.Blog ShowSelectLoadedBlogs()
		{
			if (this.SelectedBlog != null && this.SelectedBlogBrowser == null)
				return OpenBlog(this.SelectedBlog);
			return null;
		} // method ShowSelectLoadedBlogs

		#endregion
		
		#region Navigation

		/// <summary>
		/// Does nothing when no blog browser is selected. Otherwise it moves that browser's
		/// selection to the next article.
		/// </summary>
		public void NavDown()
		{
			if (SelectedBlogBrowser != null)
			{
				SelectedBlogBrowser.SelectNextArticle();
			}
		} // method NavDown
		
		/// <summary>
		/// Counterpart of NavDown: it moves to the previous article, and also does nothing when no
		/// blog browser is selected.
		/// </summary>
		public void NavUp()
		{
			if (SelectedBlogBrowser != null)
			{
				SelectedBlogBrowser.SelectPreviousArticle();
			}
		} // method NavUp

		#endregion
	} // class MainForm
} // namespace Galvirel.Applications.PowerBlog.PersonalClient2
