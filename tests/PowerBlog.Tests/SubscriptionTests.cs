/*
 * Checks that subscription plops turn an RSS file and an NNTP newsgroup into blog articles. The
 * RSS test rewrites a temporary feed between two Synchronize calls to show that only the new item
 * is added. The NNTP test creates a fresh group with the stub news server script, posts two
 * messages to it over raw NNTP, then synchronizes once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Xunit;

namespace PowerBlog.Tests
{
	/// <summary>RSS (file: feed written here) and NNTP (the local INN2 of stubs/newsserver.sh) subscriptions.</summary>
	public class SubscriptionTests
	{
		[Fact]
		public void RssSynchronizeAddsNewItemsOnce()
		{
			string file = Path.GetTempFileName();
			try
			{
				// Feed(2) writes items 2 then 1, newest first, with guids urn:item:2 and
				// urn:item:1.
				File.WriteAllText(file, Feed(2));
				Blog blog = new Blog();
				Plop sub = blog.CreatePlop("RssSubscription");
				sub.Url = Util.FileUrlEncode(file);
				sub.Synchronize();
				Assert.Equal(2, blog.Articles.Count);
				// Feed(3) repeats items 2 and 1 with the same guids and adds item 3 at the top, so
				// a count of 3 rather than 5 means seen items are skipped, and the new one lands
				// last, at index 2.
				File.WriteAllText(file, Feed(3));
				sub.Synchronize();
				Assert.Equal(3, blog.Articles.Count);
				Assert.Equal("Item 3", blog.Articles[2].Title);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void NntpSynchronizeReadsPostedMessages()
		{
			// Ticks make the group name unique per run, so messages left by earlier runs are not
			// counted.
			string group = "local.subs.t" + DateTime.Now.Ticks;
			// The script path is built from this source file's compile-time location; a non-zero
			// exit fails the test before anything is posted.
			Process p = Process.Start("bash", "\"" + Path.Combine(Path.GetDirectoryName(SourceFile()), "../../stubs/newsserver.sh") + "\" " + group);
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
			Post(group, "First", "Alice <alice@example.com>");
			Post(group, "Second", "Bob <bob@example.com>");
			Blog blog = new Blog();
			Plop sub = blog.CreatePlop("NntpSubscription");
			sub.Url = "news://127.0.0.1/" + group;
			sub.Synchronize();
			Assert.Equal(2, blog.Articles.Count);
			Assert.Equal("First", blog.Articles[0].Title);
			Assert.Equal("Bob <bob@example.com>", blog.Articles[1].Author);
		}

		/// <summary>An RSS 2.0 feed of n items, newest first.</summary>
		private static string Feed(int n)
		{
			string items = "";
			for (int i = n; i > 0; i--)
				items += "<item><title>Item " + i + "</title><link>http://127.0.0.1/" + i + "</link><guid>urn:item:" + i + "</guid><description>Text " + i + "</description></item>";
			return "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Feed</title><link>http://127.0.0.1/</link><description>Test</description>" + items + "</channel></rss>";
		}

		private static void Post(string group, string subject, string from)
		{
			using (TcpClient tcp = new TcpClient("127.0.0.1", 119))
			{
				StreamReader r = new StreamReader(tcp.GetStream());
				StreamWriter w = new StreamWriter(tcp.GetStream());
				w.NewLine = "\r\n";
				w.AutoFlush = true;
				// Discards the greeting and the MODE READER reply; in NNTP a 340 reply invites the
				// article and a 240 reply confirms it was accepted.
				r.ReadLine();
				w.WriteLine("MODE READER");
				r.ReadLine();
				w.WriteLine("POST");
				Assert.StartsWith("340", r.ReadLine());
				// Headers, a blank line, the body and a lone dot ending the article, each line
				// ending in CRLF because of NewLine.
				w.WriteLine("From: " + from + "\r\nNewsgroups: " + group + "\r\nSubject: " + subject + "\r\n\r\nHello.\r\n.");
				Assert.StartsWith("240", r.ReadLine());
			}
		}

		/// <summary>
		/// CallerFilePath makes the compiler pass the full path of the calling source file, which
		/// here is this file.
		/// </summary>
		private static string SourceFile([CallerFilePath] string path = "")
		{
			return path;
		}
	}
}
