/*
 * Checks that File > Exit during an unfinished publish keeps the publish queue window open until
 * the publish ends. The stub server is frozen with SIGSTOP before publishing, so the request
 * cannot finish. After Exit, the test runs through Post the steps that follow Application.Run. It
 * then resumes the server with SIGCONT and waits for the queue to clear and close itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using static PowerBlog.Tests.ProgramDriver;

namespace PowerBlog.Tests
{
	/// <summary>J70: a publish still running at File &gt; Exit keeps the queue window open until it is done.</summary>
	public class QueueExitJobTests
	{
		[Fact]
		public void J70_QueueWindowWaitsForThePublishThenEnds()
		{
			MainForm form = Start();
			Errors.Clear();
			int port;
			Process server = StartScript("blogserver.py", "user secret", out port);
			string path = Path.Combine(ProgramDriver.Dir, "j70-" + Guid.NewGuid().ToString("N") + ".blog");
			try
			{
				Ui(() =>
				{
					Blog b = new Blog();
					b.Name = "J70";
					Plop p = b.CreatePlop("BloggerXmlRpc");
					p.Url = "http://127.0.0.1:" + port + "/";
					p.LoginId = "user";
					p.Password.DecodedValue = "secret";
					b.CreateArticle().Title = "Late";
					b.SaveAs(path);
					form.OpenBlog(path);
				});
				// the stopped server holds its answer until the test lets it go
				Process.Start("kill", "-STOP " + server.Id).WaitForExit();
				Click("&Blog", "Publish New && Updated (default)");
				Assert.Equal(1, Ui(() => App.PublishQueue.UnfinishedCount));
				Click("&File", "E&xit");
				Assert.True(Ui(() => form.IsDisposed));
				// App.Main after Application.Run returns
				Post(() =>
				{
					if (App.PublishQueue != null && App.PublishQueue.UnfinishedCount > 0)
					{
						// The App handler is private and static, so it is attached by reflection
						// before the queue is shown.
						App.PublishQueue.RequestExit += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), typeof(App).GetMethod("PublishQueue_RequestExit", BindingFlags.NonPublic | BindingFlags.Static));
						App.PublishQueue.RaiseRequestExitOnZeroCount = true;
						((PublishQueue)App.PublishQueue).Show();
						((PublishQueue)App.PublishQueue).Focus();
						// DoEvents keeps the queue window processing messages; the loop ends only
						// once App.PublishQueue becomes null.
						while (App.PublishQueue != null)
						{
							Thread.Sleep(0);
							Application.DoEvents();
						}
					}
				});
				PublishQueue queue = Dialog<PublishQueue>();
				Process.Start("kill", "-CONT " + server.Id).WaitForExit();
				// Polls up to 300 times at 100 ms, about 30 seconds, for the queue to be cleared.
				for (int i = 0; i < 300 && Ui(() => App.PublishQueue) != null; i++)
					Thread.Sleep(100);
				Assert.Null(Ui(() => App.PublishQueue));
				Assert.True(Ui(() => queue.IsDisposed));
				Assert.Contains("Late", new WebClient().DownloadString("http://127.0.0.1:" + port + "/"));
				Assert.Empty(Errors);
			}
			finally
			{
				// Resumes the server even if the test failed while it was stopped, then ends it;
				// Start is called again because Exit disposed the main form.
				Process.Start("kill", "-CONT " + server.Id).WaitForExit();
				server.Kill();
				server.WaitForExit();
				Start();
			}
		}
	}
}
