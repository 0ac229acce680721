/*
 * Models one publishing or subscription target bound to a blog's plop XML element. Text fields are
 * kept as child elements, and flags are kept in a SettingsCollection over that element. Attach
 * must run before any property is used; it also creates the templates and scripts children. The
 * virtual operations either log that they are unsupported or throw NotSupportedException, and
 * subclasses override them and report through the protected On... methods. Each On... method
 * raises the plop's own event and forwards to the owner blog and, where set, the current article,
 * all through Raise on the captured SynchronizationContext. RunPublish and RunPost wrap the
 * overridable calls so that a thrown exception becomes a failed PublishResult.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms;
using Galvirel.Threading;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// One publishing or subscription target of a blog, stored as a &lt;plop plopId="..." type="..."&gt; element.
	/// Flags and Settings are attributes of that element; descriptive data are child elements.
	/// </summary>
	public abstract class Plop
	{
		#region Nested types

		/// <summary>
		/// NEW and Normal are the same value 0, so they compare equal and a switch cannot tell them
		/// apart.
		/// </summary>
		public enum PublishMode
		{
			NEW = 0,
			Normal = 0,
			ALL = 1,
			NEW_ARTICLES = 2,
			REMOTE_ONLY = 3,
			System = 4
		}

		public delegate void PlopEventHandler(object sender, PlopEventArgs e);
		public delegate void PublishEventHandler(object sender, PublishEventArgs e);
		public delegate void PublishResultsEventHandler(object sender, PublishResultsEventArgs e);
		public delegate void PlopLogEventHandler(object sender, PlopLogEventArgs e);

		public class PlopEventArgs : EventArgs
		{
			private Plop plop;
			public PlopEventArgs(Plop plop) { this.plop = plop; }
			public Plop Plop { get { return plop; } }
		}

		public class PublishEventArgs : EventArgs
		{
			private Plop plop;
			public PublishEventArgs(Plop plop) { this.plop = plop; }
			public Plop Plop { get { return plop; } }
		}

		public class PublishResultsEventArgs : EventArgs
		{
			private Plop plop;
			private PublishResult result;
			public PublishResultsEventArgs(Plop plop, PublishResult result) { this.plop = plop; this.result = result; }
			public Plop Plop { get { return plop; } }
			public PublishResult Result { get { return result; } }
		}

		public class PlopLogEventArgs : EventArgs
		{
			private Plop plop;
			private string message;
			private Util.LogLevel logLevel;
			private Util.LogEventSeverity severity;

			public PlopLogEventArgs(Plop plop, string message, Util.LogLevel logLevel, Util.LogEventSeverity severity)
			{
				this.plop = plop;
				// A null message becomes an empty string, so handlers can read Message without a
				// null check.
				this.message = message == null ? "" : message;
				this.logLevel = logLevel;
				this.severity = severity;
			}

			public Plop Plop { get { return plop; } }
			public string Message { get { return message; } }
			public Util.LogLevel LogLevel { get { return logLevel; } }
			public Util.LogEventSeverity LogEventSeverity { get { return severity; } }
		}

		#endregion

		/// <summary>
		/// Null until Attach; every forwarding to the blog checks for null first.
		/// </summary>
		private Blog ownerBlog;
		private XmlElement plopNode;
		private SettingsCollection settings;
		private PlopTemplateList templates;
		private PlopScriptList scripts;
		private PlopPassword password;
		private PlopSupportList supportList = new PlopSupportList();
		/// <summary>
		/// Captured in the constructor, or in Attach if none was current then; Raise sends every
		/// event through it.
		/// </summary>
		private SynchronizationContext context;
		/// <summary>
		/// A login entered through RequestCredentials that differs from the saved one; it overrides
		/// settings["loginId"] until LoginId is assigned.
		/// </summary>
		private string sessionLoginId;
		/// <summary>
		/// Set by RunPost while PostArticle runs, so log, progress and credential requests also
		/// reach that article.
		/// </summary>
		internal Article CurrentArticle;
		/// <summary>
		/// Written by OnPublishBlogStopped and read by RunPublish after PublishBlog returns.
		/// </summary>
		internal PublishResult LastResult;

		protected Plop()
		{
			context = SynchronizationContext.Current;
		}

		/// <summary>Binds a plop to its blog and &lt;plop&gt; element (creating the templates/scripts children).</summary>
		internal void Attach(Blog owner, XmlElement node)
		{
			ownerBlog = owner;
			plopNode = node;
			// Keeps the constructor's context if there was one; otherwise takes the context of the
			// thread that attaches.
			if (context == null) context = SynchronizationContext.Current;
			// The type attribute is overwritten with the runtime class name on every attach;
			// PlopTypeDescriptor.FindType matches on that same simple name.
			XmlUtil.SetXmlAttribute(node, "type", GetType().Name);
			// An existing plopId is kept, so reattaching a saved element does not change its
			// identity.
			if (node.Attributes["plopId"] == null) XmlUtil.SetXmlAttribute(node, "plopId", Util.CreateId("PLOP", 20));
			// Every setting change marks the blog dirty and raises SettingChanged through
			// OnSettingChanged.
			settings = new SettingsCollection(node, delegate(string key, string oldValue, string newValue)
			{
				OnSettingChanged(key, oldValue, newValue);
			});
			// Created after settings because the password is read from and written to that
			// collection.
			password = new PlopPassword(settings);
			// ChildElement creates the element if absent, so a freshly attached node gains empty
			// templates and scripts children.
			templates = new PlopTemplateList(ChildElement("templates"));
			scripts = new PlopScriptList(ChildElement("scripts"));
		}

		/// <summary>
		/// Needs Attach first: the Name setter writes into plopNode and PublishEnabled into
		/// settings, both null before that. InitializeDefaults runs last, so a subclass can
		/// override these two values.
		/// </summary>
		internal void CreateDefaults()
		{
			Name = GetType().Name;
			PublishEnabled = true;
			InitializeDefaults();
		}

		private XmlElement ChildElement(string name)
		{
			// Finds the first child of that name, so repeated calls return the same element
			// instead of adding another.
			XmlElement e = (XmlElement)plopNode.SelectSingleNode(name);
			if (e == null)
			{
				e = plopNode.OwnerDocument.CreateElement(name);
				plopNode.AppendChild(e);
			}
			return e;
		}

		private string GetText(string name)
		{
			return XmlUtil.GetChildText(plopNode, name);
		}

		private void SetText(string name, string value, string eventName)
		{
			string old = GetText(name);
			// A null value counts as empty, so assigning null to an empty field changes nothing
			// and raises no event.
			if (old == (value == null ? "" : value)) return;
			XmlUtil.SetChildText(plopNode, name, value);
			// The event name may differ from the element name: Name is stored in name but reported
			// as plopName.
			OnSettingChanged(eventName, old, value);
		}

		private void OnSettingChanged(string name, string oldValue, string newValue)
		{
			// Marks the blog for saving before listeners run, even when no one is subscribed.
			if (ownerBlog != null) ownerBlog.Dirty = true;
			StringModifiedEventArgs e = new StringModifiedEventArgs(name, oldValue, newValue);
			Raise(delegate { if (SettingChanged != null) SettingChanged(this, e); });
		}

		/// <summary>Called once when a new plop is created (not when loaded).</summary>
		protected virtual void InitializeDefaults()
		{
		}

		#region Properties

		public string Id { get { return XmlUtil.GetAttribute(plopNode, "plopId"); } }
		public string Type { get { return GetType().Name; } }
		public string Name { get { return GetText("name"); } set { SetText("name", value, "plopName"); } }
		public string Description { get { return GetText("description"); } set { SetText("description", value, "description"); } }
		public string Url { get { return GetText("url"); } set { SetText("url", value, "url"); } }
		public string Author { get { return GetText("author"); } set { SetText("author", value, "author"); } }
		public string AuthorEmail { get { return GetText("authorEmail"); } set { SetText("authorEmail", value, "authorEmail"); } }
		public string AuthorNickname { get { return GetText("authorNickname"); } set { SetText("authorNickname", value, "authorNickname"); } }
		public string AuthorUrl { get { return GetText("authorUrl"); } set { SetText("authorUrl", value, "authorUrl"); } }
		public Blog OwnerBlog { get { return ownerBlog; } }
		public XmlNode PlopNode { get { return plopNode; } }
		public SettingsCollection Settings { get { return settings; } }
		public PlopSupportList SupportList { get { return supportList; } }
		public PlopTemplateList Templates { get { return templates; } }
		public PlopScriptList Scripts { get { return scripts; } }
		public PlopPassword Password { get { return password; } }

		public bool PublishEnabled
		{
			get { return MiscUtil.CBln(settings["publishEnabled"]); }
			set { settings["publishEnabled"] = value.ToString(); }
		}

		public bool SynchronizeOnLoad
		{
			get { return MiscUtil.CBln(settings["synchronizeOnLoad"]); }
			set { settings["synchronizeOnLoad"] = value.ToString(); }
		}

		public DateTime LastSynchronized
		{
			// An empty setting reads as DateTime.MinValue; otherwise the stored text, written in
			// RFC 822 form by the setter, is parsed.
			get { return settings["lastSynchronized"] == "" ? DateTime.MinValue : MiscUtil.ParseDateTime(settings["lastSynchronized"]); }
			protected set { settings["lastSynchronized"] = MiscUtil.DateToRFC822String(value, true); }
		}

		/// <summary>The login; a value supplied through RequestCredentials but not saved is kept for this session only.</summary>
		public string LoginId
		{
			get { return sessionLoginId != null ? sessionLoginId : settings["loginId"]; }
			// Assigning the login drops any session override, so the saved value is what LoginId
			// returns afterwards.
			set { sessionLoginId = null; settings["loginId"] = value; }
		}

		public virtual Icon Icon16 { get { return SystemIcons.Application; } }
		public virtual IPlopConfigForm ConfigForm { get { return null; } }
		public virtual string[] SupportedTemplateLanguages { get { return new string[0]; } }
		public virtual string[] SupportedScriptLanguages { get { return new string[] { "vbscript", "jscript" }; } }
		public virtual int MaxRecentPosts { get { return 20; } }
		public virtual bool UsesConfigUI { get { return false; } }

		#endregion

		#region Events

		public event StringModifiedEventHandler SettingChanged;
		public event DescribedEventHandler ShowScriptEditor;
		public event DescribedEventHandler ShowTemplateEditor;
		public event DescribedEventHandler ImportStarted;
		public event StatusUpdateEventHandler ImportProgress;
		public event DescribedEventHandler ImportStopped;
		public event PlopEventHandler SynchronizeStarted;
		public event StatusUpdateEventHandler SynchronizeProgress;
		public event PlopEventHandler SynchronizeStopped;
		public event PublishEventHandler PublishBlogStarted;
		public event StatusUpdateEventHandler PublishBlogProgress;
		public event PlopLogEventHandler LogEvent;
		public event PublishResultsEventHandler PublishBlogStopped;
		public event CredentialsRequestedEventHandler CredentialsRequested;

		#endregion

		#region Operations

		public virtual DialogResult ShowConfigUI(bool modal, IWin32Window owner)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The default still raises the start and stop pair, so listeners waiting for
		/// PublishBlogStopped receive a failed result and RunPublish finds LastResult set.
		/// </summary>
		public virtual void PublishBlog(PublishMode mode)
		{
			OnPublishBlogStarted();
			OnLog("Publishing is not supported by this plop.", Util.LogLevel.Normal, Util.LogEventSeverity.Error);
			OnPublishBlogStopped(new PublishResult(false, false, "Publishing is not supported by this plop."));
		}

		/// <summary>
		/// Returns a failure instead of throwing; RunPost passes it on unchanged.
		/// </summary>
		public virtual PublishResult PostArticle(Article article)
		{
			OnLog("Posting articles is not supported by this plop.", Util.LogLevel.Normal, Util.LogEventSeverity.Error);
			return new PublishResult(false, false, "Posting articles is not supported by this plop.");
		}

		public virtual void RemovePost(Article article)
		{
			OnLog("Removing posts is not supported by this plop.", Util.LogLevel.Normal, Util.LogEventSeverity.Error);
		}

		public virtual void ImportRecentPosts(int count)
		{
			OnLog("Importing posts is not supported by this plop.", Util.LogLevel.Normal, Util.LogEventSeverity.Error);
		}

		public virtual void ImportAllPosts()
		{
			OnLog("Importing posts is not supported by this plop.", Util.LogLevel.Normal, Util.LogEventSeverity.Error);
		}

		public virtual void ImportRemoteTemplates()
		{
			OnLog("Importing templates is not supported by this plop.", Util.LogLevel.Normal, Util.LogEventSeverity.Error);
		}

		/// <summary>
		/// The remote template and script accessors throw NotSupportedException unless a subclass
		/// overrides them.
		/// </summary>
		public virtual Template GetRemoteTemplate(string id)
		{
			throw new NotSupportedException();
		}

		public virtual void SetRemoteTemplate(Template template)
		{
			throw new NotSupportedException();
		}

		public virtual Script GetRemoteScript(string id)
		{
			throw new NotSupportedException();
		}

		public virtual void SetRemoteScript(Script script)
		{
			throw new NotSupportedException();
		}

		public virtual void Synchronize()
		{
			OnLog("Synchronizing is not supported by this plop.", Util.LogLevel.Normal, Util.LogEventSeverity.Error);
		}

		public AsyncCaller Async_Synchronize()
		{
			// Wraps SafeSynchronize rather than Synchronize, so an exception inside is caught and
			// logged there.
			return new AsyncCaller(new ThreadStart(SafeSynchronize));
		}

		internal void SafeSynchronize()
		{
			try
			{
				Synchronize();
			}
			catch (Exception x)
			{
				OnLog("Synchronize failed: " + x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error);
				// Raises SynchronizeStopped after a failure so listeners that saw
				// SynchronizeStarted still get the matching stop.
				OnSynchronizeStopped();
			}
		}

		/// <summary>PublishBlog with its result; an exception ends the publish as a failure.</summary>
		internal PublishResult RunPublish(PublishMode mode)
		{
			// Cleared first so a result from an earlier publish is never returned for this one.
			LastResult = null;
			try
			{
				PublishBlog(mode);
			}
			catch (Exception x)
			{
				OnLog(x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error);
				// Reports the failure through OnPublishBlogStopped, which also sets LastResult to
				// it.
				OnPublishBlogStopped(new PublishResult(false, false, x.Message));
			}
			// If PublishBlog returned without calling OnPublishBlogStopped, a failed result is
			// made up here.
			return LastResult != null ? LastResult : new PublishResult(false, false, "The plop gave no publish result.");
		}

		internal PublishResult RunPost(Article article)
		{
			// Lets OnLog, OnPublishBlogProgress and RequestCredentials route to this article while
			// it is being posted.
			CurrentArticle = article;
			try
			{
				PublishResult r = PostArticle(article);
				// A null result from an override becomes a failure with empty details.
				return r != null ? r : new PublishResult(false, false, "");
			}
			catch (Exception x)
			{
				OnLog(x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error);
				return new PublishResult(false, false, x.Message);
			}
			finally
			{
				// Cleared even when PostArticle throws, so later events do not reach this article.
				CurrentArticle = null;
			}
		}

		#endregion

		#region Raising events

		/// <summary>Runs a call on the UI thread the plop was created on (synchronously).</summary>
		protected void Raise(ThreadStart call)
		{
			Util.Invoke(context, call);
		}

		/// <summary>
		/// Returns given with extra appended, unless extra is already in it, in which case the same
		/// array comes back. For example, [status] with the plop gives [status, plop], and [plop]
		/// with the plop gives [plop]. given must not be null, since Array.IndexOf throws on a null
		/// array.
		/// </summary>
		private object[] Context(object[] given, object extra)
		{
			if (Array.IndexOf(given, extra) >= 0) return given;
			object[] all = new object[given.Length + 1];
			given.CopyTo(all, 0);
			all[given.Length] = extra;
			return all;
		}

		protected void OnShowScriptEditor(string scriptId)
		{
			Raise(delegate { if (ShowScriptEditor != null) ShowScriptEditor(this, new DescribedEventArgs(scriptId)); });
		}

		protected void OnShowTemplateEditor(string templateId)
		{
			Raise(delegate { if (ShowTemplateEditor != null) ShowTemplateEditor(this, new DescribedEventArgs(templateId)); });
		}

		protected void OnPublishBlogStarted()
		{
			PublishEventArgs e = new PublishEventArgs(this);
			Raise(delegate
			{
				if (PublishBlogStarted != null) PublishBlogStarted(this, e);
				if (ownerBlog != null) ownerBlog.RaisePlopPublishStarted(e);
			});
		}

		protected void OnPublishBlogProgress(StatusUpdateEventArgs e)
		{
			// Forwards a copy with this plop added to ContextObjects, so blog-level listeners can
			// tell which plop reported.
			StatusUpdateEventArgs be = new StatusUpdateEventArgs(e.Status, e.Progress, Context(e.ContextObjects, this));
			// Read before Raise so the delegate uses the article that was current when the
			// progress was reported.
			Article a = CurrentArticle;
			Raise(delegate
			{
				if (PublishBlogProgress != null) PublishBlogProgress(this, be);
				if (ownerBlog != null) ownerBlog.RaisePlopPublishBlogProgress(be);
				if (a != null) a.RaisePlopPublishProgress(be);
			});
		}

		protected void OnPublishArticleProgress(Article article, StatusUpdateEventArgs e)
		{
			// Adds the article and then the plop, so empty ContextObjects become [article, plop].
			// Unlike blog progress, the plop's own PublishBlogProgress event is not raised.
			StatusUpdateEventArgs ae = new StatusUpdateEventArgs(e.Status, e.Progress, Context(Context(e.ContextObjects, article), this));
			Raise(delegate
			{
				if (ownerBlog != null) ownerBlog.RaisePlopPublishArticleProgress(ae);
				if (article != null) article.RaisePlopPublishProgress(ae);
			});
		}

		protected void OnPublishBlogStopped(PublishResult result)
		{
			// Set before listeners run; RunPublish returns this value.
			LastResult = result;
			PublishResultsEventArgs e = new PublishResultsEventArgs(this, result);
			Raise(delegate
			{
				if (PublishBlogStopped != null) PublishBlogStopped(this, e);
				if (ownerBlog != null) ownerBlog.RaisePlopPublishStopped(e);
			});
		}

		protected void OnLog(string message, Util.LogLevel level, Util.LogEventSeverity severity)
		{
			PlopLogEventArgs e = new PlopLogEventArgs(this, message, level, severity);
			Article a = CurrentArticle;
			Raise(delegate
			{
				if (LogEvent != null) LogEvent(this, e);
				if (ownerBlog != null) ownerBlog.RaisePlopLogEvent(e);
				if (a != null) a.RaisePlopLogEvent(e);
			});
		}

		protected void OnImportStarted(string description)
		{
			Raise(delegate { if (ImportStarted != null) ImportStarted(this, new DescribedEventArgs(description)); });
		}

		protected void OnImportProgress(StatusUpdateEventArgs e)
		{
			// Import progress goes only to the plop's own ImportProgress, unchanged, with no
			// forwarding to the blog or an article.
			Raise(delegate { if (ImportProgress != null) ImportProgress(this, e); });
		}

		protected void OnImportStopped(string description)
		{
			Raise(delegate { if (ImportStopped != null) ImportStopped(this, new DescribedEventArgs(description)); });
		}

		protected void OnSynchronizeStarted()
		{
			PlopEventArgs e = new PlopEventArgs(this);
			Raise(delegate
			{
				if (SynchronizeStarted != null) SynchronizeStarted(this, e);
				if (ownerBlog != null) ownerBlog.RaisePlopSynchronizeStarted(e);
			});
		}

		protected void OnSynchronizeProgress(StatusUpdateEventArgs e)
		{
			StatusUpdateEventArgs pe = new StatusUpdateEventArgs(e.Status, e.Progress, Context(e.ContextObjects, this));
			Raise(delegate
			{
				if (SynchronizeProgress != null) SynchronizeProgress(this, pe);
				if (ownerBlog != null) ownerBlog.RaisePlopSynchronizeProgress(pe);
			});
		}

		protected void OnSynchronizeStopped()
		{
			PlopEventArgs e = new PlopEventArgs(this);
			Raise(delegate
			{
				if (SynchronizeStopped != null) SynchronizeStopped(this, e);
				if (ownerBlog != null) ownerBlog.RaisePlopSynchronizeStopped(e);
			});
		}

		/// <summary>
		/// Asks for a login through CredentialsRequested, the current article's or the blog's
		/// PlopCredentialsRequested (the first that has a handler). Returns false if cancelled or unanswered.
		/// </summary>
		protected bool RequestCredentials(string message)
		{
			// The handler starts with the current login and password, which may already be session
			// values from an earlier request.
			CredentialsRequestedEventArgs e = new CredentialsRequestedEventArgs(this, message, LoginId, password.DecodedValue);
			Article a = CurrentArticle;
			// Records whether any handler took the request; it is set inside the delegate, which
			// Raise runs before returning.
			bool asked = false;
			Raise(delegate
			{
				// Stops at the first of plop, article and blog that answers; the article and blog
				// methods report through their return value whether they had a handler.
				if (CredentialsRequested != null) { CredentialsRequested(this, e); asked = true; }
				else if (a != null && a.RaisePlopCredentialsRequested(e)) asked = true;
				else if (ownerBlog != null && ownerBlog.RaisePlopCredentialsRequested(e)) asked = true;
			});
			// With no handler or a cancel, stored credentials and session values stay unchanged.
			if (!asked || e.Cancel) return false;
			// Answers are kept for this session only and never written to settings; a login equal
			// to the saved one sets no override.
			if (settings["loginId"] != e.LoginId) sessionLoginId = e.LoginId;
			// The comparison uses DecodedValue, which already returns any session password, so
			// entering the same one again changes nothing.
			if (password.DecodedValue != e.Password) password.SessionValue = e.Password;
			return true;
		}

		#endregion
	}
}
