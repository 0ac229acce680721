/*
 * Downloads an RSS feed from Url and merges its items into the owner blog, reporting start,
 * progress and stop through the plop events.
 */
using System;
using Galvirel.Applications.PowerBlog.BlogObjects.Rss;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>A subscription to an RSS 2.0 feed at Url; Synchronize copies its items into the blog.</summary>
	public class RssSubscription : Plop
	{
		public RssSubscription()
		{
			SupportList["Synchronize"] = true;
		}

		protected override void InitializeDefaults()
		{
			Settings["syncInterval"] = "60";
		}

		public override void Synchronize()
		{
			OnSynchronizeStarted();
			OnSynchronizeProgress(new StatusUpdateEventArgs("Downloading " + Url, 0));
			// The download runs on the calling thread; if it throws, SynchronizeStopped is skipped
			// here, and SafeSynchronize raises it instead.
			RssDocument rss = new RssDocument(Util.StringFromURL(Url));
			int added = 0;
			// UpdateArticles goes through Raise, so the blog is changed on the plop's captured
			// context.
			Raise(delegate { added = rss.UpdateArticles(OwnerBlog); });
			LastSynchronized = DateTime.Now;
			OnSynchronizeProgress(new StatusUpdateEventArgs(added + " new item(s) from " + Url, 100));
			OnSynchronizeStopped();
		}
	}
}
