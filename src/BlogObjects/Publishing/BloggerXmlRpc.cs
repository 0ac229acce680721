/*
 * A plop that publishes a blog's articles and templates to a server speaking the Blogger XML-RPC
 * methods, and imports posts and templates back. Every remote call goes through Call. Call
 * prepends the license key, a blog or post id and the login, and re-prompts for credentials while
 * the server answers with the login fault code. An article is linked to its remote post through a
 * PlopReference for this plop, which holds the post id and a GMT publish date. PostId reads that
 * link, and Post and ImportPost write it. Publishing, posting, removal and import catch failures
 * and report them through log and stopped events.
 */
namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	using System;
	using System.Collections;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Windows.Forms;
	using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
	using Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms;

	/// <summary>
	/// Publishes to a weblog server through the Blogger API 1.0 over XML-RPC (Url = endpoint, Settings["blogId"]).
	/// The article title travels in the content as &lt;title&gt;...&lt;/title&gt;; remote scripts are stored as
	/// templates named "script:&lt;id&gt;".
	/// </summary>
	public class BloggerXmlRpc : Plop
	{
		/// <summary>
		/// Call treats this fault code as a refused login and rethrows any other fault.
		/// </summary>
		private const int LoginFault = 3;
		/// <summary>
		/// ImportRemoteTemplates fetches these ids, making one getTemplate call each.
		/// </summary>
		private static readonly string[] RemoteTemplateIds = { "main", "archiveIndex" };

		public BloggerXmlRpc()
		{
			SupportList["PostArticle"] = true;
			SupportList["ImportRecentPosts"] = true;
			SupportList["ImportAllPosts"] = true;
			SupportList["ImportTemplates"] = true;
			SupportList["CustomTemplates"] = true;
			SupportList["CustomScripts"] = true;
		}

		public override string[] SupportedTemplateLanguages
		{
			get { return new string[] { "blogger" }; }
		}

		public override bool UsesConfigUI
		{
			get { return true; }
		}

		public override IPlopConfigForm ConfigForm
		{
			get { return new BloggerXmlRpcConfig(this); }
		}

		public override DialogResult ShowConfigUI(bool modal, IWin32Window owner)
		{
			return BloggerXmlRpcConfig.ShowDialog(this, owner);
		}

		protected override void InitializeDefaults()
		{
			Name = "Blogger XML-RPC";
			// Main and archiveIndex are remote, so REMOTE_ONLY publishing uploads them; article
			// stays local. All three are locked and use the blogger language.
			AddTemplate("main", true, "<html>\r\n<head><title><$BlogTitle$></title></head>\r\n<body>\r\n<h1><a href=\"<$BlogURL$>\"><$BlogTitle$></a></h1>\r\n<p><$BlogDescription$></p>\r\n<Blogger>\r\n<h2><a href=\"<$BlogItemUrl$>\"><$BlogItemTitle$></a></h2>\r\n<$BlogItemBody$>\r\n<p><$BlogItemAuthor$> - <$BlogItemDateTime$></p>\r\n</Blogger>\r\n</body>\r\n</html>");
			AddTemplate("archiveIndex", true, "<html>\r\n<head><title><$BlogTitle$> archive</title></head>\r\n<body>\r\n<Blogger>\r\n<a href=\"<$BlogItemUrl$>\"><$BlogItemTitle$></a> <$BlogItemDateTime$><br>\r\n</Blogger>\r\n</body>\r\n</html>");
			AddTemplate("article", false, "<html>\r\n<head><title><$BlogItemTitle$> - <$BlogTitle$></title></head>\r\n<body>\r\n<h1><$BlogItemTitle$></h1>\r\n<$BlogItemBody$>\r\n<p><$BlogItemAuthor$> - <$BlogItemDateTime$></p>\r\n</body>\r\n</html>");
		}

		private void AddTemplate(string id, bool remote, string value)
		{
			Template t = Templates.Create(id);
			t.Language = "blogger";
			t.Remote = remote;
			t.Locked = true;
			t.Value = value;
		}

		#region XML-RPC

		/// <summary>
		/// Calls blogger.method(appkey, id, user, password, rest...), asking for a login when there is none or the server refuses it.
		/// </summary>
		private object Call(string method, string id, params object[] rest)
		{
			// Prompts once up front if the login or password is empty. Cancelling throws before
			// any request is sent.
			if ((LoginId == "" || Password.DecodedValue == "") && !RequestCredentials("Please enter your login for " + Url))
				throw new OperationCanceledException("Login cancelled.");
			while (true)
			{
				// Rebuilds the arguments on each pass, so a retry uses the credentials just
				// entered. The layout is license key, id, login, password, then rest; for newPost
				// that makes six values.
				object[] args = new object[4 + rest.Length];
				args[0] = Globals.LicenseKey;
				args[1] = id;
				args[2] = LoginId;
				args[3] = Password.DecodedValue;
				rest.CopyTo(args, 4);
				try
				{
					return new XmlRpcClient(Url).Call("blogger." + method, args);
				}
				catch (XmlRpcFault f)
				{
					if (f.FaultCode != LoginFault)
						throw;
					// Loops until success, a non-login fault, or a cancelled prompt. The fault
					// message becomes the prompt text.
					if (!RequestCredentials(f.Message))
						throw new OperationCanceledException("Login cancelled.");
				}
			}
		}

		private string BlogId
		{
			get { return Settings["blogId"]; }
		}

		#endregion

		#region Posting

		public override void PublishBlog(PublishMode mode)
		{
			OnPublishBlogStarted();
			// Counts completed posts so a failure can report whether anything went out.
			int posted = 0;
			try
			{
				// REMOTE_ONLY uploads each template marked Remote and posts no articles. System
				// mode sends nothing but still ends with the stopped event.
				if (mode == PublishMode.REMOTE_ONLY)
				{
					for (int i = 0; i < Templates.Count; i++)
					{
						if (Templates[i].Remote)
						{
							// Progress is i over all templates, local ones included: with two
							// remote templates it reads 0 and 50.
							OnPublishBlogProgress(new StatusUpdateEventArgs("Uploading template " + Templates[i].Id, (short)(100 * i / Templates.Count)));
							SetRemoteTemplate(Templates[i]);
						}
					}
				}
				else if (mode != PublishMode.System)
				{
					ArrayList todo = new ArrayList();
					for (int i = 0; i < OwnerBlog.Articles.Count; i++)
					{
						Article a = OwnerBlog.Articles[i];
						string postId = PostId(a);
						// Skips deleted articles. ALL takes the rest, every mode takes articles
						// never posted here, and NEW also takes modified ones. Other modes repost
						// nothing already posted.
						if (!a.Deleted && (mode == PublishMode.ALL || postId == "" || (mode == PublishMode.NEW && a.Modified)))
							todo.Add(a);
					}
					foreach (Article a in todo)
					{
						// CancelPublish is checked between posts, so a post in progress finishes.
						// A cancelled run then ends through the same stopped call as a complete
						// one.
						if (OwnerBlog.CancelPublish)
							break;
						// Progress is reported before each post: with 4 articles it reads 0, 25,
						// 50, 75.
						OnPublishBlogProgress(new StatusUpdateEventArgs("Posting \"" + a.Title + "\"", (short)(100 * posted / todo.Count)));
						Post(a);
						posted++;
					}
				}
				OnLog("Published " + posted + " article(s).", Util.LogLevel.SubStep, Util.LogEventSeverity.Information);
				OnPublishBlogStopped(new PublishResult(true, true, ""));
			}
			catch (Exception x)
			{
				OnLog(x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error);
				// The second argument is true when at least one article went out before the
				// failure.
				OnPublishBlogStopped(new PublishResult(false, posted > 0, x.Message));
			}
		}

		public override PublishResult PostArticle(Article article)
		{
			try
			{
				Post(article);
				return new PublishResult(true, true, "");
			}
			catch (Exception x)
			{
				OnLog(x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error);
				return new PublishResult(false, false, x.Message);
			}
		}

		/// <summary>
		/// Sends the article as a new post, or as an edit of the post it already has here; records postId and publishDate.
		/// </summary>
		private void Post(Article article)
		{
			// Creates the reference on the first post, so PostId finds this plop afterwards.
			PlopReference r = article.PlopReferences.GetOrCreate(this);
			// The title is HTML-encoded inside a leading <title> element; ImportPost strips and
			// decodes it on the way back.
			string content = "<title>" + HttpUtility.HtmlEncode(article.Title) + "</title>" + article.Body;
			if (r.Settings["postId"] == "")
				r.Settings["postId"] = Convert.ToString(Call("newPost", BlogId, content, true));
			else
				Call("editPost", r.Settings["postId"], content, true);
			r.Settings["publishDate"] = MiscUtil.DateToRFC822String(DateTime.Now, true);
			OnPublishArticleProgress(article, new StatusUpdateEventArgs("Posted \"" + article.Title + "\"", 100));
		}

		public override void RemovePost(Article article)
		{
			// Makes no call for an article never posted here.
			if (PostId(article) == "")
				return;
			try
			{
				PlopReference r = article.PlopReferences.GetOrCreate(this);
				Call("deletePost", r.Settings["postId"], true);
				// Clearing postId makes the next Post create a fresh post.
				r.Settings["postId"] = "";
				r.Settings["publishDate"] = "";
				OnLog("Removed the post of \"" + article.Title + "\".", Util.LogLevel.SubStep, Util.LogEventSeverity.Information);
			}
			catch (Exception x)
			{
				OnLog(x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error);
			}
		}

		#endregion

		#region Importing

		public override void ImportRecentPosts(int count)
		{
			OnImportStarted("Importing posts.");
			try
			{
				// Passes count to getRecentPosts unchanged; ImportAllPosts uses int.MaxValue. Each
				// returned post is read as a Hashtable.
				object[] posts = (object[])Call("getRecentPosts", BlogId, count);
				for (int i = 0; i < posts.Length; i++)
				{
					Article a = ImportPost((Hashtable)posts[i]);
					// Progress is reported after each post: 3 posts give 33, 66, 100.
					OnImportProgress(new StatusUpdateEventArgs("Imported \"" + a.Title + "\"", (short)(100 * (i + 1) / posts.Length)));
				}
				OnImportStopped(posts.Length + " post(s) imported.");
			}
			catch (Exception x)
			{
				OnLog(x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error);
				OnImportStopped("Import failed: " + x.Message);
			}
		}

		public override void ImportAllPosts()
		{
			ImportRecentPosts(int.MaxValue);
		}

		/// <summary>
		/// The id of the article's post here, or "".
		/// </summary>
		private string PostId(Article article)
		{
			PlopReference r = article.PlopReferences[Id];
			return r == null ? "" : r.Settings["postId"];
		}

		/// <summary>
		/// The article holding this post (created if none), updated from the post.
		/// </summary>
		private Article ImportPost(Hashtable post)
		{
			string postId = Convert.ToString(post["postid"]);
			string content = Convert.ToString(post["content"]);
			Article a = null;
			// Searches linearly for an article already linked to this post id, stopping at the
			// first match.
			for (int i = 0; i < OwnerBlog.Articles.Count && a == null; i++)
			{
				if (PostId(OwnerBlog.Articles[i]) == postId)
					a = OwnerBlog.Articles[i];
			}
			if (a == null)
				a = OwnerBlog.CreateArticle("");
			// Allows whitespace before the title. Without a title element, the title is "" and
			// m.Length is 0, so the whole content becomes the body.
			Match m = Regex.Match(content, "^\\s*<title>(.*?)</title>", RegexOptions.Singleline);
			a.Title = m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : "";
			a.Body = content.Substring(m.Length);
			if (post["dateCreated"] is DateTime)
				a.CreateDate = MiscUtil.DateToRFC822String(DateTime.SpecifyKind((DateTime)post["dateCreated"], DateTimeKind.Utc), true);
			PlopReference r = a.PlopReferences.GetOrCreate(this);
			r.Settings["postId"] = postId;
			r.Settings["publishDate"] = MiscUtil.DateToRFC822String(DateTime.Now, true);
			return a;
		}

		#endregion

		#region Templates and scripts

		public override void ImportRemoteTemplates()
		{
			OnImportStarted("Importing remote templates.");
			try
			{
				for (int i = 0; i < RemoteTemplateIds.Length; i++)
				{
					Template remote = GetRemoteTemplate(RemoteTemplateIds[i]);
					// Updates an existing template with the same id in place, keeping flags such
					// as Locked. A missing one is created.
					Template t = Templates[remote.Id];
					if (t == null)
						t = Templates.Create(remote.Id);
					t.Language = remote.Language;
					t.Remote = true;
					t.Value = remote.Value;
					OnImportProgress(new StatusUpdateEventArgs("Imported template " + remote.Id, (short)(100 * (i + 1) / RemoteTemplateIds.Length)));
				}
				OnImportStopped(RemoteTemplateIds.Length + " template(s) imported.");
			}
			catch (Exception x)
			{
				OnLog(x.Message, Util.LogLevel.Normal, Util.LogEventSeverity.Error);
				OnImportStopped("Import failed: " + x.Message);
			}
		}

		public override Template GetRemoteTemplate(string id)
		{
			Template t = new Template();
			t.Id = id;
			t.Language = "blogger";
			t.Remote = true;
			// Convert.ToString turns a null result into "".
			t.Value = Convert.ToString(Call("getTemplate", BlogId, id));
			return t;
		}

		public override void SetRemoteTemplate(Template template)
		{
			// setTemplate takes the template text before its id, after the usual four leading
			// arguments.
			Call("setTemplate", BlogId, template.Value, template.Id);
		}

		public override Script GetRemoteScript(string id)
		{
			Script s = new Script();
			s.Id = id;
			// Uses the first script language the base class reports as supported.
			s.Language = SupportedScriptLanguages[0];
			s.Remote = true;
			s.Value = Convert.ToString(Call("getTemplate", BlogId, "script:" + id));
			return s;
		}

		public override void SetRemoteScript(Script script)
		{
			Call("setTemplate", BlogId, script.Value, "script:" + script.Id);
		}

		#endregion
	}
}
