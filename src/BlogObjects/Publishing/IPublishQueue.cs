/*
 * Contract for a publish queue that accepts items, takes progress, counts unfinished items, raises
 * events around each item, and can ask to exit when empty.
 */
namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	using System;

	public interface IPublishQueue
	{
		event EventHandler RequestExit;
		event PublishQueue.QueueEventHandler StartingQueueItem;
		event PublishQueue.QueueEventHandler StoppedQueueItem;

		void AddQueueItem(PublishQueueItem item);
		short Progress { set; }
		int UnfinishedCount { get; }
		bool RaiseRequestExitOnZeroCount { get; set; }
		void Close();
	}
}
