using System.Xml;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Rss
{
	/// <summary>An RSS 2.0 document: a feed read from text, or a blog's export.</summary>
	public class RssDocument
	{
		private XmlDocument xmlDocument;
		private RssChannel channel = new RssChannel();

		public RssDocument(string xmlText)
		{
			xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlText);
		}

		public RssDocument(XmlDocument doc)
		{
			xmlDocument = doc;
		}

		public XmlDocument XmlDocument
		{
			get { return xmlDocument; }
		}

		public RssChannel Channel
		{
			get { return channel; }
		}

		/// <summary>The feed as a blog: channel data, the items as articles, and an RssSubscription on Channel.Source.</summary>
		public Blog ToBlog()
		{
			Blog blog = new Blog();
			XmlNode ch = xmlDocument.SelectSingleNode("/rss/channel");
			blog.Name = Text(ch, "title");
			blog.Description = Text(ch, "description");
			blog.Url = Text(ch, "link");
			blog.CreatePlop("RssSubscription").Url = channel.Source;
			UpdateArticles(blog);
			return blog;
		}

		/// <summary>Adds the items the blog lacks and updates the changed ones (matched by guid, else link); returns how many were added.</summary>
		internal int UpdateArticles(Blog blog)
		{
			int added = 0;
			foreach (XmlNode item in xmlDocument.SelectNodes("/rss/channel/item"))
			{
				string key = Text(item, "guid");
				if (key == "")
					key = Text(item, "link");
				string id = Util.CreateId(key == "" ? Text(item, "title") : key);
				string title = Text(item, "title"), body = Text(item, "description"), url = Text(item, "link");
				string date = Text(item, "pubDate"), author = Text(item, "author"), category = Text(item, "category");
				Article art = blog.Articles[id];
				if (art == null)
				{
					art = blog.CreateArticle(id);
					added++;
				}
				else if (art.Title == title && art.Body == body && art.Url == url && art.CreateDate == date && art.Author == author && art.Category == category)
					continue;
				art.Title = title;
				art.Body = body;
				art.Url = url;
				art.CreateDate = date;
				art.Author = author;
				art.Category = category;
			}
			return added;
		}

		private static string Text(XmlNode parent, string name)
		{
			XmlNode node = parent == null ? null : parent.SelectSingleNode(name);
			return node == null ? "" : node.InnerText.Trim();
		}
	}

	/// <summary>The channel of an RssDocument.</summary>
	public class RssChannel
	{
		private string source = "";

		/// <summary>The feed URL; "" if unknown.</summary>
		public string Source
		{
			get { return source; }
			set { source = value == null ? "" : value; }
		}
	}
}
