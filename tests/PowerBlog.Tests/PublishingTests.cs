/*
 * Runs the BloggerXmlRpc plop against a local Python stub server, with one server per test. The
 * constructor picks a free loopback port and starts the script with that port and the user name
 * and password it accepts; Dispose kills the script. NewBlog builds a blog whose only plop points
 * at that server. The tests call Publish, RemoveRemotePost, ImportRecentPosts and the template
 * calls, then check the outcome by fetching the server's root page.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Galvirel;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Xunit;

namespace PowerBlog.Tests
{
	/// <summary>
	/// Publishing through the Blogger XML-RPC plop against stubs/blogserver.py on a free 127.0.0.1 port.
	/// </summary>
	public class PublishingTests : IDisposable
	{
		private Process server;
		private string url;

		public PublishingTests()
		{
			// Binding port 0 lets the system pick a free loopback port; the listener is stopped at
			// once so the stub server can bind that same port.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			// The search starts above the build output folder and falls back to above this source
			// file's compile-time path.
			string script = FindUp(AppDomain.CurrentDomain.BaseDirectory) ?? FindUp(SourceFile());
			ProcessStartInfo psi = new ProcessStartInfo("python3", "\"" + script + "\" " + port + " user secret");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			server = Process.Start(psi);
			// Blocks until the script writes its first line of output, so no test request is sent
			// before then.
			server.StandardOutput.ReadLine();
			url = "http://127.0.0.1:" + port + "/";
		}

		/// <summary>
		/// stubs/blogserver.py in the first folder above dir that has it (the test assembly may be built outside the repository).
		/// </summary>
		private static string FindUp(string dir)
		{
			// GetDirectoryName returns null above the root, which ends the walk; from a file path
			// the first pass finds nothing and the walk goes on from the file's folder.
			for (; dir != null; dir = Path.GetDirectoryName(dir))
			{
				if (File.Exists(Path.Combine(dir, "stubs/blogserver.py")))
					return Path.Combine(dir, "stubs/blogserver.py");
			}
			return null;
		}

		/// <summary>
		/// CallerFilePath fills path with this source file's path as recorded at compile time.
		/// </summary>
		private static string SourceFile([CallerFilePath] string path = "")
		{
			return path;
		}

		/// <summary>
		/// xUnit creates a new instance for each test, so each test's server is killed here and
		/// waited for.
		/// </summary>
		public void Dispose()
		{
			server.Kill();
			server.WaitForExit();
		}

		private Blog NewBlog(string password, params string[] titles)
		{
			Blog blog = new Blog();
			Plop plop = blog.CreatePlop("BloggerXmlRpc");
			plop.Url = url;
			plop.LoginId = "user";
			// Any password other than the one passed to the script makes the server refuse the
			// login, as the last test relies on.
			plop.Password.DecodedValue = password;
			foreach (string title in titles)
			{
				Article a = blog.CreateArticle();
				a.Title = title;
				a.Body = "<p>Text of " + title + "</p>";
			}
			return blog;
		}

		private string Page()
		{
			return new WebClient().DownloadString(url);
		}

		private int PostCount()
		{
			// Each post on the page is counted by its class="post" marker.
			return Regex.Matches(Page(), "class=\"post\"").Count;
		}

		[Fact]
		public void PublishCreatesPostsAndRepublishEditsThem()
		{
			Blog blog = NewBlog("secret", "First", "Second");
			blog.Publish(Plop.PublishMode.NEW);
			Assert.Equal(2, PostCount());

			// Waits over a second so the new ModifyDate string can differ from the one at the
			// first publish; the count staying at 2 shows the edit replaced a post rather than
			// adding one.
			Thread.Sleep(1100);
			Article a = blog.Articles[0];
			a.Title = "First, edited";
			a.ModifyDate = MiscUtil.GetCurrentDateString();
			blog.Publish(Plop.PublishMode.NEW);
			Assert.Equal(2, PostCount());
			Assert.Contains("First, edited", Page());
		}

		[Fact]
		public void RemoveRemotePostDeletesIt()
		{
			Blog blog = NewBlog("secret", "Only");
			blog.Publish(Plop.PublishMode.NEW);
			blog.RemoveRemotePost(blog.Articles[0], false, false);
			Assert.Equal(0, PostCount());
		}

		[Fact]
		public void ImportRecentPostsFillsAnEmptyBlog()
		{
			// A separate blog publishes One and then Two, so the empty blog imports posts it never
			// created, and Two comes first in its list.
			NewBlog("secret", "One", "Two").Publish(Plop.PublishMode.NEW);
			Blog empty = NewBlog("secret");
			Plop plop = empty.Plops[0];
			plop.ImportRecentPosts(plop.MaxRecentPosts);
			Assert.Equal(2, empty.Articles.Count);
			Assert.Equal("Two", empty.Articles[0].Title);
			Assert.Equal("<p>Text of One</p>", empty.Articles[1].Body);
		}

		[Fact]
		public void RemoteTemplateRoundTrips()
		{
			Plop plop = NewBlog("secret").Plops[0];
			Template t = plop.Templates["main"];
			t.Value = "<html><Blogger><$BlogItemBody$></Blogger></html>";
			plop.SetRemoteTemplate(t);
			Assert.Equal(t.Value, plop.GetRemoteTemplate("main").Value);
		}

		[Fact]
		public void WrongPasswordAsksForCredentialsAndFails()
		{
			Blog blog = NewBlog("wrong", "Article");
			string asked = null;
			PublishResult result = null;
			// The handler records the prompt's message and cancels it, so the publish stops and
			// PublishStopped reports a failure.
			blog.PlopCredentialsRequested += delegate(object sender, CredentialsRequestedEventArgs e)
			{
				asked = e.Message;
				e.Cancel = true;
			};
			blog.PublishStopped += delegate(object sender, Plop.PublishResultsEventArgs e) { result = e.Result; };
			blog.Publish(Plop.PublishMode.NEW);
			Assert.Equal("Wrong user name or password.", asked);
			Assert.False(result.PublishSuccess);
			Assert.Equal(0, PostCount());
		}
	}
}
