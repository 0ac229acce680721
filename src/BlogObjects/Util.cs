/*
 * Static helpers shared by the blog objects. They build and parse file: URLs, turn titles into
 * ids, HTML-encode plain text, and wrap an article as a standalone HTML page. They also read text
 * from http(s) URLs or local paths and marshal calls onto a SynchronizationContext. Both log enums
 * give several names the same number, so Warning and Error in LogLevel are the same value at
 * runtime.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>Text, URL and id helpers, and the logging enums.</summary>
	public class Util
	{
		private Util()
		{
		}

		public enum LogLevel
		{
			NONE = 0,
			BASIC = 1, Error = 1, Severe = 1, Warning = 1, Normal = 1, LogNormal = 1, MajorEvents = 1,
			DETAILED = 2, UserDetail = 2, Info = 2, SubStep = 2, LogVerbose = 2,
			DEBUG = 3, Debug = 3, Details = 3, Aggressive = 3, Low = 3
		}

		public enum LogEventSeverity
		{
			Normal = 0, Information = 0, Informational = 0,
			Error = 1, ERROR = 1,
			MajorError = 2,
			CriticalError = 3, Critical = 3
		}

		private static object sharedHtmlDocument;

		public static object SharedHtmlDocument
		{
			get { return sharedHtmlDocument; }
			set { sharedHtmlDocument = value; }
		}

		public static string FileUrlEncode(string path)
		{
			string full = Path.GetFullPath(path).Replace('\\', '/');
			if (!full.StartsWith("/")) full = "/" + full;
			StringBuilder sb = new StringBuilder("file://");
			// Works on UTF-8 bytes, so each non-ASCII character becomes several %XX escapes; only
			// ASCII letters, digits and /-_.~: pass through.
			foreach (byte b in Encoding.UTF8.GetBytes(full))
			{
				char c = (char)b;
				if (b < 128 && (char.IsLetterOrDigit(c) || "/-_.~:".IndexOf(c) >= 0))
					sb.Append(c);
				else
					sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		public static string FileUrlDecode(string url)
		{
			string s = url;
			if (s.StartsWith("file:")) s = s.Substring(5);
			while (s.StartsWith("//")) s = s.Substring(1);
			// A literal + is protected as %2B first, because UrlDecode would otherwise turn it
			// into a space.
			s = HttpUtility.UrlDecode(s.Replace("+", "%2B"), Encoding.UTF8);
			if (s.Length > 2 && s[0] == '/' && s[2] == ':') s = s.Substring(1);
			return s;
		}

		public static string CreateId(string title)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in (title == null ? "" : title.Trim()))
			{
				// Keeps ASCII letters and digits and collapses each run of other characters into
				// one underscore; " Hello, World! " gives Hello_World_, which is then trimmed to
				// Hello_World.
				if (c < 128 && char.IsLetterOrDigit(c))
					sb.Append(c);
				else if (sb.Length > 0 && sb[sb.Length - 1] != '_')
					sb.Append('_');
			}
			string id = sb.ToString().Trim('_');
			// A title with no usable characters gets a random id from the other overload.
			return id == "" ? CreateId("ARTICLE", 20) : id;
		}

		public static string CreateId(string prefix, int length)
		{
			string p = prefix == null ? "" : prefix;
			// Requests at least 8 random characters after the prefix: ("ARTICLE", 20) asks for 20
			// - 7 = 13, while a prefix longer than length minus 8 still gets 8.
			return p + Galvirel.MiscUtil.RandomString(Math.Max(length - p.Length, 8), false).ToUpper();
		}

		public static string UrlEncode(string value)
		{
			return HttpUtility.UrlEncode(value == null ? "" : value);
		}

		public static string TextToHtml(string plain)
		{
			return HttpUtility.HtmlEncode(plain == null ? "" : plain).Replace("\r\n", "\n").Replace("\n", "<br>\r\n");
		}

		public static string GenerateArticleHtml(Article article)
		{
			// Plain bodies are escaped as in Template.FillItem; the base href is GetFileDir of the
			// article URL, so relative links in the body resolve against it.
			string body = article.BodyEncoding == Article.BodyTextEncoding.Plain ? TextToHtml(article.Body) : article.Body;
			return "<html>\r\n<head>\r\n\t<title>" + HttpUtility.HtmlEncode(article.Title) +
				"</title>\r\n\t<base href=\"" + Galvirel.MiscUtil.GetFileDir(article.Url) +
				"\">\r\n</head>\r\n<body>" + body + "</body>\r\n</html>";
		}

		public static string StringFromURL(string url)
		{
			string u = url.Trim();
			// http and https are downloaded as UTF-8; anything else is treated as a file path,
			// after a file: URL is decoded into one.
			if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				using (WebClient wc = new WebClient())
				{
					wc.Encoding = Encoding.UTF8;
					return wc.DownloadString(u);
				}
			}
			if (u.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				u = FileUrlDecode(u);
			// detectEncodingFromByteOrderMarks is true, so a byte order mark overrides the UTF-8
			// default.
			using (StreamReader sr = new StreamReader(u, Encoding.UTF8, true))
				return sr.ReadToEnd();
		}

		/// <summary>The script engine is a stand-in that runs nothing (no script host under Mono).</summary>
		public static void ResetScriptControl()
		{
		}

		/// <summary>Runs a call on the UI thread of the context (synchronously), or directly if there is none.</summary>
		internal static void Invoke(SynchronizationContext context, ThreadStart call)
		{
			// When there is no context, or the code is already running on it, the call runs
			// inline; otherwise Send blocks until the call has run on the context.
			if (context == null || SynchronizationContext.Current == context)
				call();
			else
				context.Send(delegate { call(); }, null);
		}
	}
}
