/*
 * Plop template and script records whose data lives in an XmlElement, plus a renderer for
 * Blogger-style markup. Every property reads or writes an attribute or the inner text of that
 * element, so changes land directly in the document that owns it. ExecTemplate chooses which
 * articles to render and expands each <Blogger> block once per article. It then fills item tags
 * left outside blocks from the first article and finally fills the blog tags. ArticleSelection
 * keeps its own copy of an array, which Sort orders newest first.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// One named template of a plop: &lt;template id language remote locked src&gt;text&lt;/template&gt;.
	/// ExecTemplate renders Blogger-classic markup: a &lt;Blogger&gt;...&lt;/Blogger&gt; block per article and
	/// &lt;$BlogItemTitle$&gt;-style tags.
	/// </summary>
	public class Template
	{
		public enum TemplateContext
		{
			Standard,
			List
		}

		private XmlElement node;

		/// <summary>
		/// Uses a detached element of its own new document, so this template is not part of any
		/// plop's XML.
		/// </summary>
		public Template()
		{
			node = new XmlDocument().CreateElement("template");
		}

		internal Template(XmlElement node)
		{
			this.node = node;
		}

		internal XmlElement Node { get { return node; } set { node = value; } }

		public string Id { get { return node.GetAttribute("id"); } set { node.SetAttribute("id", value == null ? "" : value); } }
		public string Language { get { return node.GetAttribute("language"); } set { node.SetAttribute("language", value == null ? "" : value); } }
		public string SourceFile { get { return node.GetAttribute("src"); } set { node.SetAttribute("src", value == null ? "" : value); } }
		public bool Remote { get { return MiscUtil.CBln(node.GetAttribute("remote")); } set { node.SetAttribute("remote", value.ToString()); } }
		public bool Locked { get { return MiscUtil.CBln(node.GetAttribute("locked")); } set { node.SetAttribute("locked", value.ToString()); } }
		public string Value { get { return node.InnerText; } set { node.InnerText = value == null ? "" : value; } }

		public string ExecTemplate(object variables, Blog blog, Plop plop, Article article, TemplateContext context, ArticleSelection articles, Plop.PublishMode mode)
		{
			return ExecTemplate(Value, variables, blog, plop, article, context, articles, mode);
		}

		/// <summary>Renders source; render only, it never touches a server.</summary>
		public string ExecTemplate(string source, object variables, Blog blog, Plop plop, Article article, TemplateContext context, ArticleSelection articles, Plop.PublishMode mode)
		{
			// In List context with a selection, every selected article is rendered; otherwise only
			// the single article, or none when it is null.
			Article[] list;
			if (context == TemplateContext.List && articles != null)
				list = articles.Articles;
			else
				list = article == null ? new Article[0] : new Article[] { article };
			// The lazy .*? with Singleline lets a block span lines yet stop at the first closing
			// tag, so two blocks stay separate; tag case is ignored.
			Regex block = new Regex(@"<Blogger>(.*?)</Blogger>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			string s = block.Replace(source == null ? "" : source, delegate(Match m)
			{
				StringBuilder sb = new StringBuilder();
				// Block contents repeat once per article in list order; with an empty list the
				// whole block is removed.
				foreach (Article a in list) sb.Append(FillItem(m.Groups[1].Value, a));
				return sb.ToString();
			});
			// Item tags outside any block take the first article's values; with no articles they
			// remain in the output as literal tags.
			s = FillItem(s, list.Length > 0 ? list[0] : null);
			// Without a blog the blog tags stay unreplaced; BlogURL is inserted as is, while name
			// and description are HTML-encoded.
			if (blog != null)
			{
				s = Replace(s, "BlogTitle", HttpUtility.HtmlEncode(blog.Name));
				s = Replace(s, "BlogURL", blog.Url);
				s = Replace(s, "BlogDescription", HttpUtility.HtmlEncode(blog.Description));
			}
			return s;
		}

		private static string FillItem(string s, Article a)
		{
			if (a == null) return s;
			// Plain-text bodies are escaped and get <br> line breaks; bodies in any other encoding
			// are inserted raw.
			string body = a.BodyEncoding == Article.BodyTextEncoding.Plain ? Util.TextToHtml(a.Body) : a.Body;
			s = Replace(s, "BlogItemTitle", HttpUtility.HtmlEncode(a.Title));
			s = Replace(s, "BlogItemDateTime", a.CreateDate);
			s = Replace(s, "BlogItemAuthor", HttpUtility.HtmlEncode(a.Author));
			s = Replace(s, "BlogItemUrl", a.Url);
			// The item number is the article's Id, not its position in the list.
			s = Replace(s, "BlogItemNumber", a.Id);
			return Replace(s, "BlogItemBody", body);
		}

		private static string Replace(string s, string tag, string value)
		{
			// Matches <$Tag$> in any case. Each '$' in the value is doubled because Regex.Replace
			// treats '$' as a substitution marker; a value "$0" would otherwise insert the matched
			// tag itself.
			return Regex.Replace(s, @"<\$" + tag + @"\$>", (value == null ? "" : value).Replace("$", "$$"), RegexOptions.IgnoreCase);
		}
	}

	/// <summary>One named script of a plop: &lt;script id language remote locked resetScriptControl src&gt;text&lt;/script&gt;.</summary>
	public class Script
	{
		private XmlElement node;

		public Script()
		{
			node = new XmlDocument().CreateElement("script");
		}

		internal Script(XmlElement node)
		{
			this.node = node;
		}

		internal XmlElement Node { get { return node; } set { node = value; } }

		public string Id { get { return node.GetAttribute("id"); } set { node.SetAttribute("id", value == null ? "" : value); } }
		public string Language { get { return node.GetAttribute("language"); } set { node.SetAttribute("language", value == null ? "" : value); } }
		public string SourceFile { get { return node.GetAttribute("src"); } set { node.SetAttribute("src", value == null ? "" : value); } }
		public bool Remote { get { return MiscUtil.CBln(node.GetAttribute("remote")); } set { node.SetAttribute("remote", value.ToString()); } }
		public bool Locked { get { return MiscUtil.CBln(node.GetAttribute("locked")); } set { node.SetAttribute("locked", value.ToString()); } }
		public bool ResetScriptControl { get { return MiscUtil.CBln(node.GetAttribute("resetScriptControl")); } set { node.SetAttribute("resetScriptControl", value.ToString()); } }
		public string Value { get { return node.InnerText; } set { node.InnerText = value == null ? "" : value; } }
	}

	/// <summary>A script held in a plop's script list.</summary>
	public class PlopScript : Script
	{
		public PlopScript()
		{
		}

		internal PlopScript(XmlElement node) : base(node)
		{
		}
	}

	/// <summary>An ordered set of articles for list rendering.</summary>
	public class ArticleSelection
	{
		private Article[] articles;

		public ArticleSelection(Article[] articles)
		{
			// A null array becomes empty; otherwise the array is cloned, so Sort reorders this
			// copy and not the caller's.
			this.articles = articles == null ? new Article[0] : (Article[])articles.Clone();
		}

		public Article[] Articles { get { return articles; } }

		/// <summary>Sorts by create date, newest first.</summary>
		public void Sort()
		{
			// Comparing b with a gives descending order, so 1 May and 3 May sort as 3 May, 1 May.
			// Array.Sort is not stable, so articles with equal dates may swap.
			Array.Sort(articles, (a, b) => Date(b).CompareTo(Date(a)));
		}

		private static DateTime Date(Article a)
		{
			try
			{
				return MiscUtil.ParseDateTime(a.CreateDate);
			}
			catch
			{
				// An unparseable date counts as the earliest possible, so such articles sort to
				// the end.
				return DateTime.MinValue;
			}
		}
	}
}
