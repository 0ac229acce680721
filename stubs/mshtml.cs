// Stand-in for the MSHTML interop assembly (the Internet Explorer DOM): the document and body interfaces the program uses,
// over the HTML text kept by the AxSHDocVw stand-in.
using System.Text.RegularExpressions;

namespace mshtml
{
	public interface IHTMLElement
	{
		string innerHTML { get; set; }
	}

	public interface HTMLBody : IHTMLElement
	{
	}

	public interface IHTMLWindow2
	{
		object execScript(string code, string language);
	}

	public interface IHTMLEventObj
	{
	}

	public interface DispHTMLDocument
	{
		IHTMLElement body { get; }
		IHTMLWindow2 parentWindow { get; }
	}

	public interface HTMLDocument : DispHTMLDocument
	{
	}

	/// <summary>The loaded page; Changed runs when the body is rewritten.</summary>
	internal class HtmlDocumentImpl : HTMLDocument, IHTMLWindow2
	{
		internal string Html;
		internal System.Action Changed;

		internal HtmlDocumentImpl(string html)
		{
			Html = html;
		}

		public IHTMLElement body
		{
			get { return new HtmlBodyImpl(this); }
		}

		public IHTMLWindow2 parentWindow
		{
			get { return this; }
		}

		public object execScript(string code, string language)
		{
			return null;
		}
	}

	internal class HtmlBodyImpl : HTMLBody
	{
		private static readonly Regex BodyRx = new Regex(@"(?is)(<body[^>]*>)(.*)(</body>)");
		private HtmlDocumentImpl doc;

		internal HtmlBodyImpl(HtmlDocumentImpl doc)
		{
			this.doc = doc;
		}

		public string innerHTML
		{
			get
			{
				Match m = BodyRx.Match(doc.Html);
				return m.Success ? m.Groups[2].Value : doc.Html;
			}
			set
			{
				Match m = BodyRx.Match(doc.Html);
				if (m.Success)
					doc.Html = doc.Html.Substring(0, m.Groups[2].Index) + value + doc.Html.Substring(m.Groups[3].Index);
				else
					doc.Html = "<html><body>" + value + "</body></html>";
				if (doc.Changed != null)
					doc.Changed();
			}
		}
	}
}
