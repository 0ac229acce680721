/*
 * Holds a whole weblog as one XmlDocument, with Plop and Article objects that edit its plop and
 * article elements in place, so saving writes the document as it stands. Construction either
 * builds an empty blog element or loads one from a file or node, attaching plops of recognised
 * types and all articles, then clears the dirty flag. Blog settings and article changes set the
 * dirty flag and raise events through Invoke on the synchronization context captured at
 * construction. Publish and Article.Post run plops one by one and fold their results into one
 * PublishResult. Save writes indented UTF-8 XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Rss;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// One weblog, saved as a .blog file: &lt;blog id publishEnabled defaultPlop&gt; with child elements name,
	/// description, url, author, authorEmail, authorNickname, authorUrl, then &lt;plop&gt; and &lt;article&gt; elements.
	/// </summary>
	public class Blog
	{
		#region Nested types

		public enum ImportDuplicateIdOption
		{
			UseOldId,
			GenerateNewArticleId
		}

		public delegate void ArticleEventHandler(object sender, ArticleEventArgs e);

		public class ArticleEventArgs : EventArgs
		{
			private Article article;
			public ArticleEventArgs(Article article) { this.article = article; }
			public Article Article { get { return article; } }
		}

		#endregion

		/// <summary>
		/// Every article and plop element is created in or imported into this document, so it can
		/// be appended under root.
		/// </summary>
		private XmlDocument doc;
		private XmlElement root;
		/// <summary>
		/// Article objects in load or creation order; Init builds the public ArticleCollection from
		/// this list.
		/// </summary>
		private List<Article> articles = new List<Article>();
		private ArticleCollection articleCollection;
		private PlopList plops;
		private string sourceFile = "";
		/// <summary>
		/// Set by blog settings and article changes, and cleared at the end of Load and by SaveAs;
		/// the public setter lets articles set it too.
		/// </summary>
		private bool dirty;
		/// <summary>
		/// Reset at the start of Publish and read between plops by Publish and Article.Post.
		/// </summary>
		private bool cancelPublish;
		/// <summary>
		/// SynchronizationContext.Current of the constructing thread, which is null on threads that
		/// have none; Invoke passes it to Util.Invoke.
		/// </summary>
		private SynchronizationContext context;

		#region Constructors

		/// <summary>
		/// A fresh blog with a generated id and publishing enabled; it has no source file, so the
		/// first Save asks for a path.
		/// </summary>
		public Blog()
		{
			Init();
			doc = new XmlDocument();
			root = doc.CreateElement("blog");
			doc.AppendChild(root);
			root.SetAttribute("id", Util.CreateId("BLOG", 20));
			root.SetAttribute("publishEnabled", true.ToString());
		}

		public Blog(string path)
		{
			Init();
			doc = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities.
			doc.XmlResolver = null;
			doc.Load(path);
			Load(doc.DocumentElement);
			sourceFile = path;
		}

		public Blog(XmlNode blogElement)
		{
			Init();
			doc = new XmlDocument();
			// An XmlDocument is unwrapped to its root element because a whole document node cannot
			// be imported. The deep copy means later edits never touch the caller's node.
			XmlNode e = blogElement is XmlDocument ? ((XmlDocument)blogElement).DocumentElement : blogElement;
			doc.AppendChild(doc.ImportNode(e, true));
			Load(doc.DocumentElement);
		}

		/// <summary>
		/// Must run before Load, because attaching plops and building articles uses plops,
		/// articleCollection and, through the Id setter, Articles.
		/// </summary>
		private void Init()
		{
			context = SynchronizationContext.Current;
			articleCollection = new ArticleCollection(articles);
			plops = new PlopList(this);
		}

		private void Load(XmlElement blogElement)
		{
			if (blogElement == null || blogElement.Name != "blog")
				throw new FormatException("The document is not a blog (no <blog> root element).");
			root = blogElement;
			// Ids generated while loading do not count as changes, since dirty is cleared at the
			// end of Load.
			if (root.GetAttribute("id") == "") root.SetAttribute("id", Util.CreateId("BLOG", 20));
			foreach (XmlElement e in root.SelectNodes("plop"))
			{
				Type t = PlopTypeDescriptor.FindType(e.GetAttribute("type"));
				// Plop elements of an unrecognised type stay in the document and are saved back,
				// but get no Plop object.
				if (t != null) AttachPlop((Plop)Activator.CreateInstance(t), e, false);
			}
			foreach (XmlElement e in root.SelectNodes("article"))
			{
				Article a = new Article(this, e);
				articles.Add(a);
				// Only empty ids are replaced; duplicate ids already present in the file are left
				// as they are, because the Id setter is not called for them.
				if (a.Id == "") a.Id = Util.CreateId("ARTICLE", 20);
			}
			dirty = false;
		}

		#endregion

		#region Properties

		public string Id { get { return root.GetAttribute("id"); } }
		public string Name { get { return Get("name"); } set { Set("name", value, "Name"); } }
		public string Description { get { return Get("description"); } set { Set("description", value, "Description"); } }
		public string Url { get { return Get("url"); } set { Set("url", value, "Url"); } }
		public string Author { get { return Get("author"); } set { Set("author", value, "Author"); } }
		public string AuthorEmail { get { return Get("authorEmail"); } set { Set("authorEmail", value, "AuthorEmail"); } }
		public string AuthorNickname { get { return Get("authorNickname"); } set { Set("authorNickname", value, "AuthorNickname"); } }
		public string AuthorUrl { get { return Get("authorUrl"); } set { Set("authorUrl", value, "AuthorUrl"); } }
		public ArticleCollection Articles { get { return articleCollection; } }
		public PlopList Plops { get { return plops; } }
		public bool Dirty { get { return dirty; } set { dirty = value; } }
		public bool CancelPublish { get { return cancelPublish; } set { cancelPublish = value; } }

		public string SourceFile
		{
			get { return sourceFile; }
			set { sourceFile = value == null ? "" : value; }
		}

		public bool PublishEnabled
		{
			get { return MiscUtil.CBln(root.GetAttribute("publishEnabled")); }
			set { SetAttr("publishEnabled", value.ToString(), "PublishEnabled"); }
		}

		public Plop DefaultPlop
		{
			get
			{
				// A missing or unknown defaultPlop id falls back to plops[0].
				Plop p = plops[root.GetAttribute("defaultPlop")];
				return p != null ? p : plops[0];
			}
			set { SetAttr("defaultPlop", value == null ? "" : value.Id, "DefaultPlop"); }
		}

		private string Get(string name)
		{
			return XmlUtil.GetChildText(root, name);
		}

		/// <summary>
		/// Null is stored as "". The write and SettingChanged are skipped when the text is
		/// unchanged, and the event carries the property name rather than the element name.
		/// </summary>
		private void Set(string name, string value, string eventName)
		{
			string old = Get(name);
			string v = value == null ? "" : value;
			if (old == v) return;
			XmlUtil.SetChildText(root, name, v);
			OnSettingChanged(eventName, old, v);
		}

		/// <summary>
		/// The attribute counterpart of Set: no write and no event when the value is unchanged.
		/// </summary>
		private void SetAttr(string name, string value, string eventName)
		{
			string old = root.GetAttribute(name);
			if (old == value) return;
			root.SetAttribute(name, value);
			OnSettingChanged(eventName, old, value);
		}

		private void OnSettingChanged(string name, string oldValue, string newValue)
		{
			dirty = true;
			StringModifiedEventArgs e = new StringModifiedEventArgs(name, oldValue, newValue);
			Invoke(delegate { if (SettingChanged != null) SettingChanged(this, e); });
		}

		#endregion

		#region Events

		public event StringModifiedEventHandler SettingChanged;
		public event StringModifiedEventHandler ArticleSettingChanged;
		public event ElementModifiedEventHandler ArticleChanged;
		public event ArticleEventHandler ArticleRemoved;
		public event ArticleEventHandler ArticleDeletedStateChanged;
		public event Article.ArticleEventHandler PlopArticlePublishedStateChanged;
		public event DescribedEventHandler Saved;
		public event EventHandler PublishStarted;
		public event StatusUpdateEventHandler PublishProgress;
		public event Plop.PublishResultsEventHandler PublishStopped;
		public event Plop.PublishEventHandler PlopPublishStarted;
		public event StatusUpdateEventHandler PlopPublishBlogProgress;
		public event StatusUpdateEventHandler PlopPublishArticleProgress;
		public event Plop.PlopLogEventHandler PlopLogEvent;
		public event Plop.PublishResultsEventHandler PlopPublishStopped;
		public event CredentialsRequestedEventHandler PlopCredentialsRequested;
		public event Plop.PlopEventHandler PlopSynchronizeStarted;
		public event StatusUpdateEventHandler PlopSynchronizeProgress;
		public event Plop.PlopEventHandler PlopSynchronizeStopped;

		/// <summary>The same event as Plops.PlopListChanged.</summary>
		public event EventHandler PlopListChanged
		{
			add { plops.PlopListChanged += value; }
			remove { plops.PlopListChanged -= value; }
		}

		/// <summary>Runs a call on the UI thread the blog was created on (synchronously).</summary>
		internal void Invoke(ThreadStart call)
		{
			Util.Invoke(context, call);
		}

		internal void RaiseArticleChanged(Article a, ElementModifiedEventArgs e) { if (ArticleChanged != null) ArticleChanged(a, e); }
		internal void RaiseArticleSettingChanged(Article a, StringModifiedEventArgs e) { if (ArticleSettingChanged != null) ArticleSettingChanged(a, e); }
		internal void RaisePlopArticlePublishedStateChanged(Article a) { if (PlopArticlePublishedStateChanged != null) PlopArticlePublishedStateChanged(this, new Article.ArticleEventArgs(a)); }
		internal void RaisePlopPublishStarted(Plop.PublishEventArgs e) { if (PlopPublishStarted != null) PlopPublishStarted(this, e); }
		internal void RaisePlopPublishBlogProgress(StatusUpdateEventArgs e) { if (PlopPublishBlogProgress != null) PlopPublishBlogProgress(this, e); }
		internal void RaisePlopPublishArticleProgress(StatusUpdateEventArgs e) { if (PlopPublishArticleProgress != null) PlopPublishArticleProgress(this, e); }
		internal void RaisePlopLogEvent(Plop.PlopLogEventArgs e) { if (PlopLogEvent != null) PlopLogEvent(this, e); }
		internal void RaisePlopPublishStopped(Plop.PublishResultsEventArgs e) { if (PlopPublishStopped != null) PlopPublishStopped(this, e); }
		internal void RaisePlopSynchronizeStarted(Plop.PlopEventArgs e) { if (PlopSynchronizeStarted != null) PlopSynchronizeStarted(this, e); }
		internal void RaisePlopSynchronizeProgress(StatusUpdateEventArgs e) { if (PlopSynchronizeProgress != null) PlopSynchronizeProgress(this, e); }
		internal void RaisePlopSynchronizeStopped(Plop.PlopEventArgs e) { if (PlopSynchronizeStopped != null) PlopSynchronizeStopped(this, e); }

		internal bool RaisePlopCredentialsRequested(CredentialsRequestedEventArgs e)
		{
			if (PlopCredentialsRequested == null) return false;
			PlopCredentialsRequested(this, e);
			return true;
		}

		/// <summary>
		/// Unlike the other Raise methods, this one marshals through Invoke itself, since
		/// Article.Deleted calls it outside Invoke.
		/// </summary>
		internal void RaiseArticleDeletedStateChanged(Article a)
		{
			Invoke(delegate { if (ArticleDeletedStateChanged != null) ArticleDeletedStateChanged(this, new ArticleEventArgs(a)); });
		}

		#endregion

		#region Saving

		/// <summary>Saves to SourceFile, asking for a path first when the blog was never saved to a file.</summary>
		public bool Save()
		{
			string path = sourceFile;
			// A source containing "://" is a URL rather than a local file, so it is handled like
			// an unsaved blog and the user picks a file.
			if (path == "" || path.IndexOf("://") >= 0)
			{
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.Filter = "Blog files (*.blog)|*.blog|All files (*.*)|*.*";
				sfd.DefaultExt = "blog";
				// Suggests the trimmed blog name, or Untitled.blog when the name is blank.
				sfd.FileName = Name.Trim() == "" ? "Untitled.blog" : Name.Trim() + ".blog";
				sfd.OverwritePrompt = true;
				// Cancelling the dialog returns false and leaves SourceFile and the dirty flag
				// unchanged.
				if (sfd.ShowDialog() != DialogResult.OK) return false;
				path = sfd.FileName;
			}
			return SaveAs(path);
		}

		public bool SaveAs(string path)
		{
			XmlWriterSettings ws = new XmlWriterSettings();
			ws.Indent = true;
			ws.IndentChars = "\t";
			// UTF8Encoding(false) writes no byte-order mark.
			ws.Encoding = new UTF8Encoding(false);
			using (XmlWriter w = XmlWriter.Create(path, ws))
				doc.Save(w);
			// These are reached only after the write finished; an exception from the writer
			// propagates and leaves SourceFile and the dirty flag as they were.
			sourceFile = path;
			dirty = false;
			Invoke(delegate { if (Saved != null) Saved(this, new DescribedEventArgs(path)); });
			return true;
		}

		#endregion

		#region Articles

		/// <summary>
		/// Creates an element owned by this document without attaching it; Article's constructor
		/// uses it when given no node.
		/// </summary>
		internal XmlElement CreateArticleElement()
		{
			return doc.CreateElement("article");
		}

		public Article CreateArticle()
		{
			return CreateArticle("");
		}

		public Article CreateArticle(string id)
		{
			// The id is set before the article is listed, so a supplied id that is taken gets a
			// suffix; for example, CreateArticle("x") while "x" exists yields "x_2". New articles
			// start with equal create and modify dates, so Modified stays false until a later
			// edit.
			Article a = new Article(this, null);
			a.Id = id == null || id == "" ? Util.CreateId("ARTICLE", 20) : id;
			a.CreateDate = MiscUtil.GetCurrentDateString();
			a.ModifyDate = a.CreateDate;
			root.AppendChild(a.ArticleNode);
			articles.Add(a);
			dirty = true;
			return a;
		}

		public bool ArticleExists(Article article)
		{
			return articles.Contains(article);
		}

		public void RemoveArticle(Article article)
		{
			// Articles that are not in this blog are ignored, so removing twice raises
			// ArticleRemoved only once.
			if (!articles.Remove(article)) return;
			// A detached node has no parent, so the XML removal is skipped for it.
			if (article.ArticleNode.ParentNode != null) article.ArticleNode.ParentNode.RemoveChild(article.ArticleNode);
			dirty = true;
			Invoke(delegate { if (ArticleRemoved != null) ArticleRemoved(this, new ArticleEventArgs(article)); });
		}

		/// <summary>
		/// Deletes the post on every plop that published the article; republish publishes those plops
		/// again afterwards (remote only), delete also removes the article here.
		/// </summary>
		public void RemoveRemotePost(Article article, bool republish, bool delete)
		{
			// Only references whose plop still exists in this blog and that carry a publish date
			// are processed. A failure on one plop is logged through PlopLogEvent and the loop
			// goes on to the next.
			for (int i = 0; i < article.PlopReferences.Count; i++)
			{
				PlopReference r = article.PlopReferences[i];
				Plop plop = plops[r.PlopId];
				if (plop == null || r.Settings["publishDate"] == "") continue;
				try
				{
					plop.RemovePost(article);
					// Republishing reruns the plop's whole remote publish, not only this article.
					if (republish) plop.RunPublish(Plop.PublishMode.REMOTE_ONLY);
				}
				catch (Exception x)
				{
					Invoke(delegate { RaisePlopLogEvent(new Plop.PlopLogEventArgs(plop, "Could not remove the post: " + x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error)); });
				}
			}
			// The local removal happens even when some remote removals failed.
			if (delete) RemoveArticle(article);
		}

		/// <summary>Copies every article of source; markUnpublished drops their plop references.</summary>
		public void ImportArticles(bool markUnpublished, ImportDuplicateIdOption option, Blog source)
		{
			List<XmlNode> nodes = new List<XmlNode>();
			// Passes the source's own nodes; the overload imports deep copies, so the source blog
			// is not modified.
			foreach (Article a in source.Articles) nodes.Add(a.ArticleNode);
			ImportArticles(markUnpublished, option, nodes.ToArray());
		}

		public void ImportArticles(bool markUnpublished, ImportDuplicateIdOption option, XmlNode[] articleElements)
		{
			foreach (XmlNode n in articleElements)
			{
				if (n == null) continue;
				XmlElement e = (XmlElement)doc.ImportNode(n, true);
				string id = e.GetAttribute("id");
				// The old id is taken off and given back through the Id setter below, which
				// appends a suffix when that id is already used here.
				e.RemoveAttribute("id");
				if (markUnpublished)
				{
					// Drops each plopRef child and the new attribute, so the copy carries no
					// publish record.
					foreach (XmlNode r in e.SelectNodes("plopRef")) e.RemoveChild(r);
					e.RemoveAttribute("new");
				}
				Article a = new Article(this, e);
				// For example, importing an article with id "a1" twice under UseOldId yields "a1"
				// and then "a1_2"; an empty old id always gets a generated one.
				a.Id = option == ImportDuplicateIdOption.GenerateNewArticleId || id == "" ? Util.CreateId("ARTICLE", 20) : id;
				root.AppendChild(e);
				articles.Add(a);
				dirty = true;
			}
		}

		/// <summary>The blog as an RSS 2.0 document, one item per undeleted article.</summary>
		public RssDocument ToRss()
		{
			XmlDocument x = new XmlDocument();
			x.AppendChild(x.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement rss = x.CreateElement("rss");
			rss.SetAttribute("version", "2.0");
			x.AppendChild(rss);
			XmlElement ch = x.CreateElement("channel");
			rss.AppendChild(ch);
			Add(ch, "title", Name);
			Add(ch, "link", Url);
			Add(ch, "description", Description);
			Add(ch, "generator", "PowerBlog");
			foreach (Article a in articles)
			{
				if (a.Deleted) continue;
				XmlElement item = x.CreateElement("item");
				ch.AppendChild(item);
				Add(item, "title", a.Title);
				if (a.Url != "") Add(item, "link", a.Url);
				// The summary is used only when UseSummaryDescription is set and a description
				// exists; otherwise the raw body, markup included, becomes the description.
				Add(item, "description", a.UseSummaryDescription && a.Description != "" ? a.Description : a.Body);
				// The author element is written only when an email exists, with the author name
				// appended in parentheses when one is set.
				if (a.AuthorEmail != "") Add(item, "author", a.AuthorEmail + (a.Author != "" ? " (" + a.Author + ")" : ""));
				if (a.Category != "") Add(item, "category", a.Category);
				// The guid is the article id, flagged as not a permalink.
				Add(item, "guid", a.Id).SetAttribute("isPermaLink", "false");
				// The stored create date string is copied as is, not reformatted.
				if (a.CreateDate != "") Add(item, "pubDate", a.CreateDate);
			}
			return new RssDocument(x);
		}

		/// <summary>
		/// Returns the new element so a caller can add attributes to it, as the guid line does.
		/// </summary>
		private static XmlElement Add(XmlElement parent, string name, string text)
		{
			XmlElement e = parent.OwnerDocument.CreateElement(name);
			e.InnerText = text;
			parent.AppendChild(e);
			return e;
		}

		#endregion

		#region Plops

		/// <summary>
		/// isNew is true only from CreatePlop, so defaults fill a fresh element, while loaded or
		/// imported elements keep their stored settings. Attach runs before the plop is listed.
		/// </summary>
		private void AttachPlop(Plop plop, XmlElement e, bool isNew)
		{
			plop.Attach(this, e);
			if (isNew) plop.CreateDefaults();
			plops.Add(plop);
		}

		/// <summary>Creates and adds a plop of the Plop subclass with that short name.</summary>
		public Plop CreatePlop(string plopTypeName)
		{
			Type t = PlopTypeDescriptor.FindType(plopTypeName);
			if (t == null) throw new ArgumentException("Unknown plop type: " + plopTypeName);
			Plop plop = (Plop)Activator.CreateInstance(t);
			XmlElement e = doc.CreateElement("plop");
			root.AppendChild(e);
			AttachPlop(plop, e, true);
			return plop;
		}

		/// <summary>Adds a plop from &lt;plop&gt; XML (a .plop file), with a fresh id if its id is taken.</summary>
		public Plop ImportPlop(XmlNode plopElement)
		{
			XmlElement e = (XmlElement)doc.ImportNode(plopElement, true);
			Type t = PlopTypeDescriptor.FindType(e.GetAttribute("type"));
			if (t == null) throw new ArgumentException("Unknown plop type: " + e.GetAttribute("type"));
			// A missing or already used plopId is replaced, so importing the same .plop file twice
			// yields two separate plops.
			if (e.GetAttribute("plopId") == "" || plops[e.GetAttribute("plopId")] != null)
				e.SetAttribute("plopId", Util.CreateId("PLOP", 20));
			root.AppendChild(e);
			Plop plop = (Plop)Activator.CreateInstance(t);
			AttachPlop(plop, e, false);
			return plop;
		}

		public void RemovePlop(Plop plop)
		{
			plops.Remove(plop);
		}

		/// <summary>
		/// Clears the default only when it named the removed plop, so DefaultPlop then falls back
		/// to plops[0].
		/// </summary>
		internal void PlopRemoved(Plop plop)
		{
			if (root.GetAttribute("defaultPlop") == plop.Id) root.RemoveAttribute("defaultPlop");
		}

		/// <summary>
		/// Keeps plops that have PublishEnabled and support PostArticle, in list order; the blog's
		/// own PublishEnabled is not consulted here.
		/// </summary>
		internal Plop[] PostingPlops()
		{
			List<Plop> list = new List<Plop>();
			foreach (Plop p in plops)
			{
				if (p.PublishEnabled && p.SupportList["PostArticle"]) list.Add(p);
			}
			return list.ToArray();
		}

		/// <summary>Runs Synchronize on every plop that supports it, in this thread.</summary>
		public void Synchronize()
		{
			foreach (Plop p in plops)
			{
				// Plops run one after another on the calling thread.
				if (p.SupportList["Synchronize"]) p.SafeSynchronize();
			}
		}

		/// <summary>Publishes through every plop with PublishEnabled.</summary>
		public void Publish(Plop.PublishMode mode)
		{
			// Cleared on entry so a cancel from an earlier run does not stop this one; setting
			// CancelPublish during the run stops it before the next plop.
			cancelPublish = false;
			Invoke(delegate { if (PublishStarted != null) PublishStarted(this, EventArgs.Empty); });
			List<Plop> list = new List<Plop>();
			foreach (Plop p in plops)
			{
				if (p.PublishEnabled) list.Add(p);
			}
			bool pub = true, post = true;
			string details = "";
			// Only one reason is reported: a disabled blog takes precedence over an empty plop
			// list.
			if (!PublishEnabled) details = "Publishing is disabled for this blog.";
			else if (list.Count == 0) details = "No plop of this blog is enabled for publishing.";
			// PublishEnabled is read again on each pass, so disabling the blog mid-run stops
			// before the next plop.
			for (int i = 0; i < list.Count && PublishEnabled && !cancelPublish; i++)
			{
				// For example, with 3 plops the progress values are 0, 33 and 66.
				StatusUpdateEventArgs pe = new StatusUpdateEventArgs("Publishing to plop " + list[i].Name, (short)(100 * i / list.Count), new object[] { list[i] });
				Invoke(delegate { if (PublishProgress != null) PublishProgress(this, pe); });
				PublishResult r = list[i].RunPublish(mode);
				pub &= r.PublishSuccess;
				post &= r.PostSuccess;
				if (r.Details != "") details += (details == "" ? "" : "\r\n") + list[i].Name + ": " + r.Details;
			}
			// ok is false when publishing is disabled, no plop is enabled or the run was
			// cancelled, and then both flags are false; for example, a cancel after one successful
			// plop still reports failure.
			bool ok = PublishEnabled && list.Count > 0 && !cancelPublish;
			PublishResult result = new PublishResult(ok && pub, ok && post, details);
			// Publish returns nothing, so this event is the only place its combined result is
			// delivered.
			Invoke(delegate { if (PublishStopped != null) PublishStopped(this, new Plop.PublishResultsEventArgs(null, result)); });
		}

		#endregion
	}
}
