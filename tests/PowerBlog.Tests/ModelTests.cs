/*
 * Exercises the blog object model without the UI, using a two-article sample blog. The blog is
 * saved and reopened, rendered through templates, matched by article filters, exported as RSS, and
 * rebuilt by importing one article node. Files go to uniquely named temp paths and are deleted in
 * finally blocks.
 */
using System;
using System.IO;
using System.Xml;
using Galvirel;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Xunit;

namespace PowerBlog.Tests
{
	public class ModelTests
	{
		private static string TempFile(string ext)
		{
			// A GUID in N format gives every call its own file name, so repeated runs never share
			// a file.
			return Path.Combine(Path.GetTempPath(), "pbtest_" + Guid.NewGuid().ToString("N") + ext);
		}

		private static Blog SampleBlog()
		{
			Blog b = new Blog();
			b.Name = "My Blog";
			b.Url = "http://127.0.0.1/blog/";
			Article a1 = b.CreateArticle();
			a1.Title = "First";
			a1.Body = "<p>Hello <b>world</b></p>";
			a1.CreateDate = "Mon, 12 Jan 2004 10:00:00 GMT";
			Article a2 = b.CreateArticle();
			a2.Title = "Second";
			a2.Body = "Bye";
			a2.Category = "News";
			// The second article is created a day after the first; the sorted list and the date
			// filter below depend on that gap.
			a2.CreateDate = "Tue, 13 Jan 2004 10:00:00 GMT";
			return b;
		}

		[Fact]
		public void BlogSurvivesSaveAndReopen()
		{
			Blog b = SampleBlog();
			Plop p = b.CreatePlop("BloggerXmlRpc");
			p.Name = "Server";
			// The password is set through DecodedValue, and the reopened plop must decode to the
			// same text after the file round trip.
			p.Password.DecodedValue = "secret";
			p.Templates.Create("mine").Value = "<html><$BlogTitle$></html>";
			p.Scripts.Create("mine").Value = "x = 1";
			string path = TempFile(".blog");
			try
			{
				Assert.True(b.SaveAs(path));
				Assert.False(b.Dirty);
				Blog r = new Blog(path);
				Assert.Equal(b.Id, r.Id);
				Assert.Equal("My Blog", r.Name);
				Assert.Equal(2, r.Articles.Count);
				Assert.Equal("<p>Hello <b>world</b></p>", r.Articles[0].Body);
				// The category is looked up through the article's id rather than its index, so the
				// reopened blog must keep the ids.
				Assert.Equal("News", r.Articles[b.Articles[1].Id].Category);
				Plop rp = r.Plops[p.Id];
				Assert.Equal("BloggerXmlRpc", rp.Type);
				Assert.Equal("Server", rp.Name);
				Assert.Equal("secret", rp.Password.DecodedValue);
				Assert.Equal("<html><$BlogTitle$></html>", rp.Templates["mine"].Value);
				Assert.Equal("x = 1", rp.Scripts["mine"].Value);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void ExecTemplateRendersArticleAndList()
		{
			Blog b = SampleBlog();
			Template t = new Template();
			t.Value = "<h1><$BlogTitle$></h1><Blogger><h2><$BlogItemTitle$></h2><$BlogItemBody$></Blogger>";
			// In Standard context with one article, the <Blogger> block is filled once with that
			// article's title and body.
			string page = t.ExecTemplate(null, b, null, b.Articles[1], Template.TemplateContext.Standard, null, Plop.PublishMode.System);
			Assert.Equal("<h1>My Blog</h1><h2>Second</h2>Bye", page);
			ArticleSelection sel = new ArticleSelection(b.Articles.ToTruncatedArray(10));
			sel.Sort();
			// This overload takes the template text as its first argument. In List context the
			// <Blogger> block repeats once per selected article, and the earlier sort puts the
			// later article first.
			string list = t.ExecTemplate("<Blogger>[<$BlogItemTitle$>]</Blogger>", null, b, null, null, Template.TemplateContext.List, sel, Plop.PublishMode.Normal);
			Assert.Equal("[Second][First]", list);
		}

		[Fact]
		public void ArticleFilterRules()
		{
			Blog b = SampleBlog();
			Article first = b.Articles[0], second = b.Articles[1];
			Assert.True(new ArticleFilter().Match(first));
			ArticleFilter contains = new ArticleFilter();
			// The raw body has tags between the two words and a different case, so the match is
			// expected on text without markup and without regard to case.
			contains.RequireContains.Add("BodyText", "HELLO WORLD");
			Assert.True(contains.Match(first));
			Assert.False(contains.Match(second));
			ArticleFilter day = new ArticleFilter();
			// The filter time differs from the article's time but falls on the same day, so
			// CreateDate is expected to match by day.
			day.RequireMatch.Add("CreateDate", "Tue, 13 Jan 2004 18:00:00 GMT");
			Assert.True(day.Match(second));
			Assert.False(day.Match(first));
			ArticleFilter any = new ArticleFilter();
			any.SubFilters.Add(contains);
			any.SubFilters.Add(day);
			any.SubFiltersMatchQuality = ArticleFilter.MatchQuality.Any;
			Assert.True(any.Match(first) && any.Match(second));
			ArticleFilter all = any.Clone();
			all.SubFiltersMatchQuality = ArticleFilter.MatchQuality.All;
			Assert.False(all.Match(first) || all.Match(second));
			first.Deleted = true;
			// A default filter hides deleted articles; ShowDeleted with ShowUndeleted off turns
			// that around.
			Assert.False(new ArticleFilter().Match(first));
			ArticleFilter deleted = new ArticleFilter();
			deleted.ShowDeleted = true;
			deleted.ShowUndeleted = false;
			Assert.True(deleted.Match(first));
			Assert.False(deleted.Match(second));
		}

		[Fact]
		public void ToRssGivesOneItemPerArticle()
		{
			XmlDocument x = SampleBlog().ToRss().XmlDocument;
			Assert.Equal("2.0", x.DocumentElement.GetAttribute("version"));
			Assert.Equal("My Blog", x.SelectSingleNode("/rss/channel/title").InnerText);
			XmlNodeList items = x.SelectNodes("/rss/channel/item");
			Assert.Equal(2, items.Count);
			Assert.Equal("Second", items[1].SelectSingleNode("title").InnerText);
		}

		[Fact]
		public void ImportingBaFileAddsItsArticle()
		{
			string path = TempFile(".ba");
			try
			{
				// The .ba file holds only the article element's outer XML, so the import starts
				// from a root <article> node.
				File.WriteAllText(path, SampleBlog().Articles[1].ArticleNode.OuterXml);
				XmlDocument x = new XmlDocument();
				x.Load(path);
				Blog b = new Blog();
				b.ImportArticles(true, Blog.ImportDuplicateIdOption.GenerateNewArticleId, new XmlNode[] { x.SelectSingleNode("/article") });
				Assert.Equal(1, b.Articles.Count);
				Assert.Equal("Second", b.Articles[0].Title);
				Assert.Equal("Bye", b.Articles[0].Body);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
