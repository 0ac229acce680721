/*
 * A plop that copies up to the last 100 messages of a newsgroup into the owning blog as plain-text
 * articles. Synchronize parses the URL and opens an NntpClient. It then reads overview lines and
 * fetches a body only for messages whose derived article id is not yet in the blog. Finally it
 * records LastSynchronized.
 */
using System;
using System.Text.RegularExpressions;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>A subscription to a newsgroup, Url = news://host[:port]/group; Synchronize copies its recent messages into the blog.</summary>
	public class NntpSubscription : Plop
	{
		private const int MaxMessages = 100;

		public NntpSubscription()
		{
			SupportList["Synchronize"] = true;
		}

		public override void Synchronize()
		{
			OnSynchronizeStarted();
			Match m = Regex.Match(Url, @"^\w+://([^/:]+)(:(\d+))?/([^/]+)");
			// This throws after the started event, so no stopped event follows; errors from the
			// connection propagate the same way.
			if (!m.Success)
				throw new FormatException("An NNTP URL should look like this: news://news.host.com/news.group");
			int added = 0;
			// Disposing sends QUIT and closes the socket, even when reading fails.
			using (NntpClient nntp = new NntpClient(m.Groups[1].Value, m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 119))
			{
				OnSynchronizeProgress(new StatusUpdateEventArgs("Reading " + m.Groups[4].Value, 0));
				int[] group = nntp.Group(m.Groups[4].Value);
				if (group[0] > 0)
				{
					// Asks for at most MaxMessages. With first 1 and last 500, the range is
					// 401-500; a smaller group starts at its first number.
					foreach (string[] f in nntp.Xover(Math.Max(group[1], group[2] - MaxMessages + 1), group[2]))
					{
						// f[4] is the message-id field. The article id derived from it makes later
						// runs skip messages already copied.
						string id = Util.CreateId(f[4]);
						if (OwnerBlog.Articles[id] != null)
							continue;
						string body = nntp.Body(int.Parse(f[0]));
						string date = MiscUtil.DateToRFC822String(MiscUtil.ParseDateTime(Regex.Replace(f[3], @"\s*\(.*\)\s*$", "")), true);
						// The body and date are fetched before this point, so only article
						// creation runs inside Raise.
						Raise(delegate
						{
							Article art = OwnerBlog.CreateArticle(id);
							art.Title = f[1];
							art.Author = f[2];
							art.CreateDate = date;
							art.BodyEncoding = Article.BodyTextEncoding.Plain;
							art.Body = body;
						});
						added++;
					}
				}
			}
			// Only a run that completes without an exception sets LastSynchronized.
			LastSynchronized = DateTime.Now;
			OnSynchronizeProgress(new StatusUpdateEventArgs(added + " new message(s) in " + m.Groups[4].Value, 100));
			OnSynchronizeStopped();
		}
	}
}
