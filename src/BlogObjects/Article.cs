/*
 * Wraps one article element of a Blog's document. Text fields live in child elements and are read
 * and written through Get and Set. Flags and options are attributes handled by a
 * SettingsCollection, and per-plop publish records are handled by a PlopReferenceList. Every
 * change marks the owner blog dirty, then raises the article's own event followed by the matching
 * blog-wide event, both through Blog.Invoke. BodyText, PublishDate and Modified are recomputed
 * from the stored strings on each read. Post walks the blog's posting plops in order, raising
 * start, progress and stop events around each plop's RunPost and stamping a publish date on
 * success.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// One weblog entry, an &lt;article&gt; element: settings are attributes (id, significance, deleted, read,
	/// new, lockId, ...), text fields child elements (title, body, ...), one &lt;plopRef&gt; per plop posted to.
	/// </summary>
	public class Article
	{
		#region Nested types

		public enum BodyTextEncoding
		{
			Html,
			Plain
		}

		public delegate void ArticleEventHandler(object sender, ArticleEventArgs e);

		public class ArticleEventArgs : EventArgs
		{
			private Article article;
			private bool handled;

			public ArticleEventArgs(Article article) : this(article, false)
			{
			}

			public ArticleEventArgs(Article article, bool handled)
			{
				this.article = article;
				this.handled = handled;
			}

			public Article Article { get { return article; } }
			public bool Handled { get { return handled; } set { handled = value; } }
		}

		#endregion

		/// <summary>
		/// Every change goes through this blog: it supplies the dirty flag, Invoke, the blog-level
		/// article events and the Articles lookup used by the Id setter.
		/// </summary>
		private Blog ownerBlog;
		/// <summary>
		/// The backing article element that all properties read and write directly, so there is no
		/// cached copy to keep in step with the XML.
		/// </summary>
		private XmlElement node;
		private SettingsCollection settings;
		private PlopReferenceList plopReferences;
		/// <summary>
		/// Set at the start of Post and cleared after its plop loop, so BusyPublishing reports a
		/// post in progress.
		/// </summary>
		private bool busyPublishing;

		/// <summary>A detached article with an empty owner blog it does not belong to.</summary>
		public Article() : this(new Blog(), null)
		{
		}

		/// <summary>
		/// When node is null, a new element is created in the owner's document but not appended;
		/// CreateArticle appends it. Setting changes go to OnSettingChanged. Plop reference changes
		/// only dirty the blog and, for the publishDate key, raise the published-state events.
		/// </summary>
		internal Article(Blog owner, XmlElement node)
		{
			ownerBlog = owner;
			this.node = node != null ? node : owner.CreateArticleElement();
			settings = new SettingsCollection(this.node, OnSettingChanged);
			plopReferences = new PlopReferenceList(this.node, delegate(string key, string oldValue, string newValue)
			{
				ownerBlog.Dirty = true;
				// A new publish date changes both PublishDate and Modified, so listeners are told
				// the published state moved.
				if (key == "publishDate") OnPublishedStateChanged();
			});
		}

		#region Properties

		public Blog OwnerBlog { get { return ownerBlog; } }
		public XmlNode ArticleNode { get { return node; } }
		public SettingsCollection Settings { get { return settings; } }
		public PlopReferenceList PlopReferences { get { return plopReferences; } }
		public bool BusyPublishing { get { return busyPublishing; } }

		public string Id
		{
			get { return node.GetAttribute("id"); }
			set
			{
				string v = value == null ? "" : value;
				string b = v;
				// A null value becomes "", then _2, _3, ... is appended until no other article
				// holds the id. For example, setting "post" while other articles hold "post" and
				// "post_2" stores "post_3". The != this test lets an article keep the id it
				// already has.
				for (int n = 2; ownerBlog.Articles[v] != null && ownerBlog.Articles[v] != this; n++)
					v = b + "_" + n;
				settings["id"] = v;
			}
		}

		public string Title { get { return Get("title"); } set { Set("title", value); } }
		public string Body { get { return Get("body"); } set { Set("body", value); } }
		public string Description { get { return Get("description"); } set { Set("description", value); } }
		public string Url { get { return Get("url"); } set { Set("url", value); } }
		public string Category { get { return Get("category"); } set { Set("category", value); } }
		public string Author { get { return Get("author"); } set { Set("author", value); } }
		public string AuthorEmail { get { return Get("authorEmail"); } set { Set("authorEmail", value); } }
		public string AuthorNickname { get { return Get("authorNickname"); } set { Set("authorNickname", value); } }
		public string AuthorUrl { get { return Get("authorUrl"); } set { Set("authorUrl", value); } }
		public string CreateDate { get { return Get("createdate"); } set { Set("createdate", value); } }
		public string ModifyDate { get { return Get("modifydate"); } set { Set("modifydate", value); } }
		public string Language { get { return settings["language"]; } set { settings["language"] = value; } }

		/// <summary>
		/// An empty setting reads as Normal, so the default never has to be stored.
		/// </summary>
		public string Significance
		{
			get { return settings["significance"] == "" ? "Normal" : settings["significance"]; }
			set { settings["significance"] = value; }
		}

		/// <summary>
		/// Booleans are stored as bool.ToString() text ("True"/"False") and read back with
		/// MiscUtil.CBln; the same pattern is used by ReadState and LockId.
		/// </summary>
		public bool UseSummaryDescription
		{
			get { return MiscUtil.CBln(settings["useSummaryDescription"]); }
			set { settings["useSummaryDescription"] = value.ToString(); }
		}

		public bool ReadState
		{
			get { return MiscUtil.CBln(settings["read"]); }
			set { settings["read"] = value.ToString(); }
		}

		public bool LockId
		{
			get { return MiscUtil.CBln(settings["lockId"]); }
			set { settings["lockId"] = value.ToString(); }
		}

		public BodyTextEncoding BodyEncoding
		{
			// Any stored value other than exactly "Plain", including an empty one, is treated as
			// Html.
			get { return settings["bodyEncoding"] == "Plain" ? BodyTextEncoding.Plain : BodyTextEncoding.Html; }
			set { settings["bodyEncoding"] = value.ToString(); }
		}

		public bool Deleted
		{
			get { return MiscUtil.CBln(settings["deleted"]); }
			set
			{
				// Returns early when the value is unchanged, so the blog-wide deleted-state event
				// fires only on a real transition.
				if (Deleted == value) return;
				settings["deleted"] = value.ToString();
				ownerBlog.RaiseArticleDeletedStateChanged(this);
			}
		}

		/// <summary>The body as plain text, tags stripped.</summary>
		public string BodyText
		{
			get
			{
				if (BodyEncoding == BodyTextEncoding.Plain) return Body;
				// Line breaks and paragraph ends become newlines, then every remaining tag is
				// removed and entities are decoded. For example, "<p>a &amp; b</p><p>c</p>" gives
				// "a & b\nc\n".
				string s = Regex.Replace(Body, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
				return HttpUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", ""));
			}
		}

		/// <summary>The latest publish date over all plop references, "" if never published.</summary>
		public string PublishDate
		{
			get
			{
				string latest = "";
				DateTime max = DateTime.MinValue;
				for (int i = 0; i < plopReferences.Count; i++)
				{
					string d = plopReferences[i].Settings["publishDate"];
					DateTime t;
					// Empty dates are skipped. An unparseable date parses to MinValue, so it is
					// returned only when no reference holds a parseable one. With equal dates, the
					// later reference's string wins because of >=. The stored string is returned
					// as written, not reformatted.
					if (d != "" && (t = ParseDate(d)) >= max)
					{
						max = t;
						latest = d;
					}
				}
				return latest;
			}
		}

		/// <summary>True when the article was modified after its last publish.</summary>
		public bool Modified
		{
			get
			{
				string p = PublishDate;
				// Articles that were never published, or that have no modify date, are not
				// Modified; an unparseable date takes part as MinValue.
				return p != "" && ModifyDate != "" && ParseDate(ModifyDate) > ParseDate(p);
			}
		}

		/// <summary>
		/// Maps a FormatException from MiscUtil.ParseDateTime to DateTime.MinValue, so badly
		/// formatted stored text compares as the earliest possible date instead of throwing.
		/// </summary>
		private static DateTime ParseDate(string s)
		{
			try
			{
				return MiscUtil.ParseDateTime(s);
			}
			catch (FormatException)
			{
				return DateTime.MinValue;
			}
		}

		private string Get(string name)
		{
			return XmlUtil.GetChildText(node, name);
		}

		private void Set(string name, string value)
		{
			// Skips the write and the events when the text is unchanged and the child element
			// already exists. A null value compares as "". The existence check lets a first
			// assignment of "" still create the element.
			if (Get(name) == (value == null ? "" : value) && node.SelectSingleNode(name) != null) return;
			XmlUtil.SetChildText(node, name, value);
			ownerBlog.Dirty = true;
			ElementModifiedEventArgs e = new ElementModifiedEventArgs(name);
			// Both the article's Changed and the blog's ArticleChanged run inside Invoke, so
			// handlers run on the blog's captured context even when Set is called from another
			// thread.
			ownerBlog.Invoke(delegate
			{
				if (Changed != null) Changed(this, e);
				ownerBlog.RaiseArticleChanged(this, e);
			});
		}

		#endregion

		#region Events

		public event StringModifiedEventHandler SettingChanged;
		public event ElementModifiedEventHandler Changed;
		public event EventHandler PublishStarted;
		public event StatusUpdateEventHandler PublishProgress;
		public event Plop.PublishResultsEventHandler PublishStopped;
		public event Plop.PublishEventHandler PlopPublishStarted;
		public event StatusUpdateEventHandler PlopPublishProgress;
		public event Plop.PlopLogEventHandler PlopLogEvent;
		public event Plop.PublishResultsEventHandler PlopPublishStopped;
		public event CredentialsRequestedEventHandler PlopCredentialsRequested;
		public event EventHandler PublishedStateChanged;

		private void OnSettingChanged(string key, string oldValue, string newValue)
		{
			ownerBlog.Dirty = true;
			StringModifiedEventArgs e = new StringModifiedEventArgs(key, oldValue, newValue);
			ownerBlog.Invoke(delegate
			{
				if (SettingChanged != null) SettingChanged(this, e);
				ownerBlog.RaiseArticleSettingChanged(this, e);
			});
		}

		/// <summary>
		/// Fans out in this order: PublishedStateChanged, Changed with the element name
		/// "publishdate", the blog's ArticleChanged, then the blog's
		/// PlopArticlePublishedStateChanged.
		/// </summary>
		private void OnPublishedStateChanged()
		{
			ElementModifiedEventArgs e = new ElementModifiedEventArgs("publishdate");
			ownerBlog.Invoke(delegate
			{
				if (PublishedStateChanged != null) PublishedStateChanged(this, EventArgs.Empty);
				if (Changed != null) Changed(this, e);
				ownerBlog.RaiseArticleChanged(this, e);
				ownerBlog.RaisePlopArticlePublishedStateChanged(this);
			});
		}

		internal void RaisePlopPublishProgress(StatusUpdateEventArgs e)
		{
			if (PlopPublishProgress != null) PlopPublishProgress(this, e);
		}

		internal void RaisePlopLogEvent(Plop.PlopLogEventArgs e)
		{
			if (PlopLogEvent != null) PlopLogEvent(this, e);
		}

		/// <summary>
		/// Returns whether any handler was attached, so the caller can tell that nobody was asked
		/// for credentials.
		/// </summary>
		internal bool RaisePlopCredentialsRequested(CredentialsRequestedEventArgs e)
		{
			if (PlopCredentialsRequested == null) return false;
			PlopCredentialsRequested(this, e);
			return true;
		}

		#endregion

		/// <summary>
		/// Posts the article through every enabled plop that supports PostArticle and records the publish
		/// date of each successful post. publish: post it for publishing (the only use passes true).
		/// </summary>
		public PublishResult Post(bool publish)
		{
			// Also raises PublishStarted before any plop runs, so listeners see BusyPublishing
			// already true.
			busyPublishing = true;
			ownerBlog.Invoke(delegate { if (PublishStarted != null) PublishStarted(this, EventArgs.Empty); });
			// pub and post are combined with &=, so one failing plop fails the whole result; any
			// records whether at least one plop was tried.
			bool pub = true, post = true, any = false;
			string details = "";
			Plop[] plops = ownerBlog.PostingPlops();
			// The blog's CancelPublish is checked before each plop, so a cancel takes effect after
			// the current plop finishes.
			for (int i = 0; i < plops.Length && !ownerBlog.CancelPublish; i++)
			{
				Plop plop = plops[i];
				any = true;
				// The percentage is taken before the plop runs; for example, with 4 plops the
				// third reports 100*2/4 = 50.
				StatusUpdateEventArgs pe = new StatusUpdateEventArgs("Posting to " + plop.Name, (short)(100 * i / plops.Length), new object[] { this, plop });
				ownerBlog.Invoke(delegate
				{
					if (PlopPublishStarted != null) PlopPublishStarted(this, new Plop.PublishEventArgs(plop));
					if (PublishProgress != null) PublishProgress(this, pe);
				});
				PlopReference pr = plopReferences.GetOrCreate(plop);
				string before = pr.Settings["publishDate"];
				PublishResult r = plop.RunPost(this);
				// Stamps the current date only when the post succeeded and RunPost did not change
				// publishDate itself, so a date written by the plop is kept. The write also
				// triggers the published-state events through the reference list callback.
				if (r.PostSuccess && pr.Settings["publishDate"] == before)
					pr.Settings["publishDate"] = MiscUtil.GetCurrentDateString();
				pub &= r.PublishSuccess;
				post &= r.PostSuccess;
				if (r.Details != "") details += (details == "" ? "" : "\r\n") + plop.Name + ": " + r.Details;
				ownerBlog.Invoke(delegate { if (PlopPublishStopped != null) PlopPublishStopped(this, new Plop.PublishResultsEventArgs(plop, r)); });
			}
			// With no plop tried, both flags below come out false and this message is the only
			// detail.
			if (!any) details = "No enabled plop can post articles.";
			// A cancel turns the publish flag false but leaves the post flag as accumulated.
			PublishResult result = new PublishResult(any && pub && !ownerBlog.CancelPublish, any && post, details);
			busyPublishing = false;
			ownerBlog.Invoke(delegate { if (PublishStopped != null) PublishStopped(this, new Plop.PublishResultsEventArgs(null, result)); });
			return result;
		}
	}
}
